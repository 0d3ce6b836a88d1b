// Stand-in for the FFImageLoading package (not served here): where a loaded image is cached.
namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory,
        Disk,
        All,
        None
    }
}
