/*
 * Supplies map tile URLs by putting zoom, x and y into a template; for example, {z}/{x}/{y}.png
 * with x=3, y=5, z=4 gives 4/3/5.png. Each URL is also written to the console.
 */
using Android.Gms.Maps.Model;
using Android.Graphics;
using Java.IO;
using Java.Net;

namespace Places.Droid.Renderers
{
    public class CustomTileProvider : UrlTileProvider
    {
        string urlTemplate;

        public CustomTileProvider(int width, int height, string urlTemplate) : base(width, height)
        {
            this.urlTemplate = urlTemplate;
        }

        public override URL GetTileUrl(int x, int y, int z)
        {
            var url = urlTemplate.Replace("{z}", z.ToString()).Replace("{x}", x.ToString()).Replace("{y}", y.ToString());
            System.Console.WriteLine(url);
            return new URL(url);
        }
    }
}
