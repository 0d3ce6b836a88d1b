using System.Collections.Generic;
using System.ComponentModel;

using Android.Content;
using Android.Gms.Maps;

using Places.Controls;
using Places.Models;

using Xamarin.Forms;
using Xamarin.Forms.Maps.Android;

[assembly: ExportRenderer(typeof(Places.Controls.CustomMap), typeof(Places.Droid.Renderers.CustomMapRenderer))]
namespace Places.Droid.Renderers
{
    /// <summary>
    /// Draws one marker per place of the element's CustomPins when the map is ready and each time
    /// CustomPins changes; the stock renderer draws only Map.Pins.
    /// </summary>
    public class CustomMapRenderer : MapRenderer
    {
        public CustomMapRenderer(Context context) : base(context)
        {
        }

        protected override void OnMapReady(GoogleMap map)
        {
            base.OnMapReady(map);
            AddPushPins(((CustomMap)Element).CustomPins);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // NativeMap is null until the map is ready; OnMapReady draws the pins then.
            if (e.PropertyName.Equals("CustomPins") && NativeMap != null)
            {
                AddPushPins(((CustomMap)sender).CustomPins);
            }
        }

        private void AddPushPins(IEnumerable<Place> places)
        {
            NativeMap.Clear();
            // CustomPins stays null until the view model has loaded the places.
            if (places == null)
            {
                return;
            }

            foreach (var place in places)
            {
                NativeMap.AddMarker(CustomMapPolygonRenderer.PlaceMarker(place));
            }
        }
    }
}
