// Stand-in for the Splat package (not served here): bitmaps loaded by resource name, as Acr.UserDialogs takes them.
using System;
using System.Threading.Tasks;

namespace Splat
{
    public interface IBitmap : IDisposable
    {
        float Width { get; }

        float Height { get; }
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
    /// A bitmap named by a platform resource (a drawable on the phone); it knows its name and size.
    /// </summary>
    public sealed class ResourceBitmap : IBitmap
    {
        public ResourceBitmap(string source, float width, float height)
        {
            Source = source;
            Width = width;
            Height = height;
        }

        public string Source { get; }

        public float Width { get; }

        public float Height { get; }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    /// <summary>
    /// Loads a bitmap by resource name; with no desired size the size is left at zero for the
    /// platform to fill when it draws.
    /// </summary>
    public sealed class ResourceBitmapLoader : IBitmapLoader
    {
        public Task<IBitmap> LoadFromResource(string source, float? desiredWidth, float? desiredHeight)
        {
            if (string.IsNullOrWhiteSpace(source))
            {
                throw new ArgumentException("A resource name is required.", nameof(source));
            }
            IBitmap bitmap = new ResourceBitmap(source.Trim(), desiredWidth ?? 0f, desiredHeight ?? 0f);
            return Task.FromResult(bitmap);
        }
    }
}
