/*
 * Draws a circle and a marker on the Google map for each CustomCircle in the Forms map's
 * ShapeCoordinates. OnElementChanged captures the initial list and asks the MapView for its
 * GoogleMap, which arrives in OnMapReady. Each later ShapeCoordinates property change clears the
 * native map and redraws every shape from the new list. Circles share one fixed color with no
 * outline, and markers share a fixed title and the EventMarker drawable.
 */
using System.Collections.Generic;
using System.ComponentModel;

using Android.Content;
using Android.Gms.Maps;

using Places.Controls;
using Places.Models;

using Xamarin.Forms;
using Xamarin.Forms.Maps.Android;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Places.Controls.CustomMapCircle), typeof(Places.Droid.Renderers.CustomMapCircleRenderer))]
namespace Places.Droid.Renderers
{
    public class CustomMapCircleRenderer : MapRenderer
    {
        /// <summary>
        /// Replaced whole with the element's list on each change, never merged.
        /// </summary>
        private List<CustomCircle> shapeCoordinates;

        public CustomMapCircleRenderer(Context context) : base(context)
        {
            shapeCoordinates = new List<CustomCircle>();
        }

        /// <summary>
        /// Kept once the map is ready, though drawing goes through the base NativeMap.
        /// </summary>
        GoogleMap _googleMap;

        protected override void OnMapReady(GoogleMap map)
        {
            base.OnMapReady(map);
            _googleMap = map;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            var mapView = Control;
            var formsMap = (CustomMapCircle)sender;

            if (e.PropertyName.Equals("ShapeCoordinates"))
            {
                NativeMap.MyLocationEnabled = formsMap.IsShowingUser;
                // Clear removes every circle and marker, so the redraw shows only the new list
                // with nothing left from the previous one.
                NativeMap.Clear();
                AddCircles(mapView, formsMap.ShapeCoordinates);
                shapeCoordinates = formsMap.ShapeCoordinates;
            }
        }

        public void AddCircles(MapView mapView, List<CustomCircle> shapes)
        {
            foreach (var shape in shapes)
            {

                // The center comes from the place position, and the radius from shape.Radius,
                // which Google Maps reads in meters.
                var circleOptions = new Android.Gms.Maps.Model.CircleOptions();
                circleOptions.InvokeCenter(new Android.Gms.Maps.Model.LatLng(shape.PlaceData.Position.Latitude, shape.PlaceData.Position.Longitude));
                circleOptions.InvokeRadius(shape.Radius);
                circleOptions.InvokeFillColor(0x66FF0000);
                circleOptions.InvokeStrokeColor(0x66FF0000);
                circleOptions.InvokeStrokeWidth(0);

                NativeMap.AddCircle(circleOptions);

                var markerOptions = new Android.Gms.Maps.Model.MarkerOptions();
                markerOptions.SetPosition(new Android.Gms.Maps.Model.LatLng(shape.PlaceData.Position.Latitude, shape.PlaceData.Position.Longitude));
                markerOptions.SetTitle("Test");
                Android.Gms.Maps.Model.BitmapDescriptor pinicon = Android.Gms.Maps.Model.BitmapDescriptorFactory.FromResource(Resource.Drawable.EventMarker);
                markerOptions.SetIcon(pinicon);
                NativeMap.AddMarker(markerOptions);
            }
        }

        /// <summary>
        /// Packs 0–255 channels into opaque ARGB, so (18, 52, 86) gives 0xFF123456. The masks drop
        /// bits past 8 per channel, so a red of 256 gives 0. An OR of uint and int widens to long,
        /// which keeps the value positive.
        /// </summary>
        public long getIntFromColor(int Red, int Green, int Blue)
        {
            Red = (Red << 16) & 0x00FF0000; //Shift red 16-bits and mask out other stuff
            Green = (Green << 8) & 0x0000FF00; //Shift Green 8-bits and mask out other stuff
            Blue = Blue & 0x000000FF; //Mask out anything not blue.

            return 0xFF000000 | Red | Green | Blue; //0xFF000000 for 100% Alpha. Bitwise OR everything together.
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Maps.Map> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                CustomMapCircle formsMap = (CustomMapCircle)e.NewElement;
                shapeCoordinates = formsMap.ShapeCoordinates;
                // The GoogleMap comes back asynchronously through OnMapReady.
                Control.GetMapAsync(this);
            }
        }
    }
}
