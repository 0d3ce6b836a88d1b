/*
 * The app's package name, version name and version code, as strings.
 */
namespace Places.Services.Info
{
    public interface IInfoService
    {
        string PackageName { get; }
        string AppVersionName { get; }
        string AppVersionCode { get; }
    }
}
