using System.ComponentModel;

using Android.Content;

using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Maps.Android;

using Places.Controls;
using Android.Gms.Maps.Model;

using Android.Text.Method;
using Android.Text;
using Android.Widget;
using Android.Graphics;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Places.Controls.CustomMapTitle), typeof(Places.Droid.Renderers.CustomMapRendererTitle))]
namespace Places.Droid.Renderers
{
    /// <summary>
    /// Adds a URL tile overlay built from the element's MapTileTemplate.
    /// </summary>
    public class CustomMapRendererTitle : MapRenderer
    {
        Android.Gms.Maps.MapView map;
        CustomTileProvider tileProvider;
        CustomMapTitle customMap;

        public CustomMapRendererTitle(Context context) : base(context)
        {
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Runs on every element property change, but only the first run after a map view's map
            // is ready adds the overlay; map remembers the view that has it.
            customMap = (CustomMapTitle)sender;

            // NativeMap is null until the map is ready, so changes before then add no overlay.
            if (NativeMap != null && map != Control)
            {
                map = Control;
                // Generate our custom tile provider and set the settings
                tileProvider = new CustomTileProvider(512, 512, customMap.MapTileTemplate);
                var tileOverlayOption = new TileOverlayOptions().InvokeTileProvider(tileProvider);
                NativeMap.AddTileOverlay(tileOverlayOption);
            }
        }
    }
}
