// Stand-in for the Splat package (not served here): bitmaps loaded by resource name, as Acr.UserDialogs takes them.
using System;
using System.Threading.Tasks;

namespace Splat
{
    public interface IBitmap : IDisposable
    {
    }

    public interface IBitmapLoader
    {
        Task<IBitmap> LoadFromResource(string source, float? desiredWidth, float? desiredHeight);
    }

    public static class BitmapLoader
    {
        public static IBitmapLoader Current { get; } = new ResourceBitmapLoader();
    }

    /// <summary>
    /// A bitmap named by a platform resource (a drawable on the phone); nothing here draws it.
    /// </summary>
    public sealed class ResourceBitmap : IBitmap
    {
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Loads a bitmap by resource name.
    /// </summary>
    public sealed class ResourceBitmapLoader : IBitmapLoader
    {
        public Task<IBitmap> LoadFromResource(string source, float? desiredWidth, float? desiredHeight)
        {
            IBitmap bitmap = new ResourceBitmap();
            return Task.FromResult(bitmap);
        }
    }
}
