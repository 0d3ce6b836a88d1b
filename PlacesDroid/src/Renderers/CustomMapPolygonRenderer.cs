/*
 * Renders a CustomMapPolygon on Google Maps as filled squares from ShapeCoordinates, plus a
 * colored circle and a marker for each CustomPins entry. OnElementChanged requests the GoogleMap,
 * and OnMapReady then registers this class as the info window adapter. Pin changes clear the map,
 * redraw the circles and markers, and refresh the customPins list. GetCustomPin searches that list
 * by marker position, both to fill the info window with address and dates and, when the info
 * window is tapped, to open an external maps view toward the place.
 */
using Android.Content;
using Android.Graphics;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using Java.Net;
using Places.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps.Android;
using Xamarin.Forms.Platform.Android;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Android.Net;
using Places.Models;
using Places.ViewModels;

[assembly: ExportRenderer(typeof(Places.Controls.CustomMapPolygon), typeof(Places.Droid.Renderers.CustomMapPolygonRenderer))]
namespace Places.Droid.Renderers
{
    public class CustomMapPolygonRenderer : MapRenderer, GoogleMap.IInfoWindowAdapter
    {
        /// <summary>
        /// Holds the last ShapeCoordinates list received, replaced on each change.
        /// </summary>
        private List<SquareModel> shapeCoordinates;
        /// <summary>
        /// EventResource is passed to BitmapDescriptorFactory.FromResource as the drawable resource
        /// id for marker icons.
        /// </summary>
        private const int EventResource = 2130837843;
        private const int RestaurantResource = 2130837844;
        private BitmapDescriptor _pinIcon;         

        List<CustomMarkerOptions> _tempMarkers;
        bool _isDrawnDone;
        /// <summary>
        /// Assigned in the same CustomPins branch that adds the markers, and searched by
        /// GetCustomPin.
        /// </summary>
        private List<CustomCircle> customPins;

        public CustomMapPolygonRenderer(Context context) : base(context)
        {
            shapeCoordinates = new List<SquareModel>();
            _tempMarkers = new List<CustomMarkerOptions>();
            _pinIcon = BitmapDescriptorFactory.FromResource(EventResource);
        }

        protected override void OnMapReady(GoogleMap map)
        {
            base.OnMapReady(map);
            // With this adapter registered, Google Maps calls GetInfoWindow and then
            // GetInfoContents for every marker info window on this map.
            NativeMap.SetInfoWindowAdapter(this);
         }

        private void NativeMap_InfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
        {
            // A tap on a marker with no pin at its position does nothing.
            var customPin = GetCustomPin(e.Marker);
            if(customPin == null)
            {
                return;
            }

            // Invariant culture keeps the decimal point a period, so a decimal-comma locale cannot
            // break the comma between the two numbers; 48.85 and 2.35 give daddr=48.85,2.35.
            var uri = Android.Net.Uri.Parse("http://maps.apple.com/?daddr=" + customPin.PlaceData.Position.Latitude.ToString(CultureInfo.InvariantCulture) + "," + customPin.PlaceData.Position.Longitude.ToString(CultureInfo.InvariantCulture));
            var intent = new Intent(Intent.ActionView, uri);
            // NewTask is needed because the activity is started from the application context
            // rather than from an Activity.
            intent.AddFlags(ActivityFlags.NewTask);
            Android.App.Application.Context.StartActivity(intent);
        }

        private CustomCircle GetCustomPin(Marker annotation)
        {
            // Rebuilds a Forms Position to compare with each stored pin. The first pin with an
            // equal position is returned, so with duplicate positions the earlier pin wins, and no
            // match gives null.
            var position = new Xamarin.Forms.Maps.Position(annotation.Position.Latitude, annotation.Position.Longitude);
            foreach (CustomCircle pin in customPins)
            {
                if (pin.PlaceData.Position == position)
                {
                    return pin;
                }
            }
            return null;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            var mapView = Control;
            var formsMap = (CustomMapPolygon)sender;
            // Polygons are added without clearing, so they stack on the shapes already drawn until
            // a CustomPins change clears the map. NativeMap is null until the map is ready; changes
            // before then are skipped, and the view model reloads both once the map reports its
            // region.
            if (e.PropertyName.Equals("ShapeCoordinates") && NativeMap != null)
            {
                NativeMap.MyLocationEnabled = formsMap.IsShowingUser;
                // This sets the Forms IsShowingUser to true after the line above has already
                // copied the earlier value to the native map.
                PositionMap();
                AddSquares(mapView, formsMap.ShapeCoordinates);
                shapeCoordinates = formsMap.ShapeCoordinates;
            }
            if (e.PropertyName.Equals("CustomPins") && NativeMap != null)
            {
                ClearPushPins(mapView);                
                NativeMap.MyLocationEnabled = formsMap.IsShowingUser;                
                AddPushPins(mapView, formsMap.CustomPins);
                _isDrawnDone = true;
                // ToList takes a snapshot, so later changes to the source enumerable do not alter
                // marker lookup.
                customPins = formsMap.CustomPins.ToList();
                // Removing before adding keeps exactly one handler attached, even though this
                // branch runs on every CustomPins change.
                NativeMap.InfoWindowClick -= NativeMap_InfoWindowClick;
                NativeMap.InfoWindowClick += NativeMap_InfoWindowClick;
            }
        }

        private void ClearPushPins(MapView mapView)
        {
            NativeMap.Clear();
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            // The flag is cleared whenever the view's bounds change and set again after the pins
            // are drawn.
            if (changed)
            {
                _isDrawnDone = false;
            }
        }

        private void AddPushPins(MapView mapView, IEnumerable<CustomCircle> pins)
        {
            // Materialised so the enumerable is iterated only once.
            var pinList = pins.ToList();

            foreach (var shape in pinList)
            {
                        var circleOptions = new CircleOptions();
                        circleOptions.InvokeCenter(new LatLng(shape.PlaceData.Position.Latitude, shape.PlaceData.Position.Longitude));
                        circleOptions.InvokeRadius(shape.Radius);
                        // Fill and stroke share one color chosen by shape.Level through ColorMap,
                        // with alpha 200 of 255 so the map shows through; a stroke width of 0
                        // draws no outline.
                        circleOptions.InvokeFillColor(new Android.Graphics.Color(ColorMap.Red(shape.Level), ColorMap.Green(shape.Level), ColorMap.Blue(shape.Level), 200).ToArgb());
                        circleOptions.InvokeStrokeColor(new Android.Graphics.Color(ColorMap.Red(shape.Level), ColorMap.Green(shape.Level), ColorMap.Blue(shape.Level), 200).ToArgb());
                        circleOptions.InvokeStrokeWidth(0);

                        NativeMap.AddCircle(circleOptions);

                        // PlaceMarker supplies position, title and snippet, and only the icon is
                        // set here.
                        var markerOptions = PlaceMarker(shape.PlaceData);
                        Android.Gms.Maps.Model.BitmapDescriptor pinicon = Android.Gms.Maps.Model.BitmapDescriptorFactory.FromResource(EventResource);
                        markerOptions.SetIcon(pinicon);                        
                        NativeMap.AddMarker(markerOptions);
            }
        }

        /// <summary>
        /// A marker at the place with its name as title; the counts appear in the snippet only when
        /// flagged valid, otherwise the snippet is empty.
        /// </summary>
        internal static MarkerOptions PlaceMarker(Place place)
        {
            var markerOptions = new MarkerOptions();
            markerOptions.SetPosition(new LatLng(place.Position.Latitude, place.Position.Longitude));
            markerOptions.SetTitle(place.Label);
            if (place.ValidInvitationNumber)
            {
                // For example, 3 confirmed and 5 interested gives Confirmed:3 / Interested:5.
                markerOptions.SetSnippet("Confirmed:" + place.ConfirmedInvitationNumber + " / Interested:" + place.InterestedInvitationNumber);
            }
            else
            {
                // The empty snippet still reaches GetInfoContents, which copies it into the
                // snippet view.
                markerOptions.SetSnippet("");
            }
            return markerOptions;
        }

        private void PositionMap()
        {
            CustomMapPolygon formsMap = Element as CustomMapPolygon;
            // Setting the bindable property raises a property change on the element only when the
            // value was false.
            formsMap.IsShowingUser = true;
        }

        public void AddSquares(MapView mapView, List<SquareModel> shapes)
        {
            foreach (var shape in shapes)
            {
                // One polygon is drawn per SquareModel, with vertices in Positions order; Google
                // Maps closes the ring, so the first point need not be repeated.
                var polygon_options = new PolygonOptions();
                polygon_options.InvokeFillColor(new Android.Graphics.Color(ColorMap.Red(shape.Level), ColorMap.Green(shape.Level), ColorMap.Blue(shape.Level), 200).ToArgb());
                polygon_options.InvokeStrokeColor(new Android.Graphics.Color(ColorMap.Red(shape.Level), ColorMap.Green(shape.Level), ColorMap.Blue(shape.Level), 200).ToArgb());
                polygon_options.InvokeStrokeWidth(0);

                foreach (var coordinate in shape.Positions)
                {
                    polygon_options.Add(new Android.Gms.Maps.Model.LatLng(coordinate.Latitude, coordinate.Longitude));
                }

                NativeMap.AddPolygon(polygon_options);
            }
        }

        /// <summary>
        /// Same packing as the circle renderer's helper: (255, 128, 0) gives 0xFFFF8000, held in a
        /// long because an OR of uint and int widens.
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
                CustomMapPolygon formsMap = (CustomMapPolygon)e.NewElement;
                shapeCoordinates = formsMap.ShapeCoordinates;
                // GetMapAsync calls back OnMapReady, which installs the info window adapter.
                Control.GetMapAsync(this);
            }
        }

        public Android.Views.View GetInfoWindow(Marker marker)
        {
            // Returning null keeps the default window frame, and Google Maps then asks
            // GetInfoContents for the inner content.
            return null;
        }

        public Android.Views.View GetInfoContents(Marker marker)
        {
            // If the application context gives no inflater, null is returned and the default
            // contents are used.
            Android.Views.LayoutInflater inflater = Android.App.Application.Context.GetSystemService(Context.LayoutInflaterService) as Android.Views.LayoutInflater;
            if (inflater != null)
            {
                var pinInfo = GetCustomPin(marker);
                if (pinInfo == null)
                {
                    // A marker with no matching pin throws rather than showing a partial window.
                    throw new Exception("Custom pin not found");
                }

                // Each text view is null-checked separately, so the layout can omit any of the
                // four without failing.
                Android.Views.View view = inflater.Inflate(Resource.Layout.MapInfoWindow, null);

                TextView nameTextView = view.FindViewById<TextView>(Resource.Id.mapInfoWindowTitle);
                TextView snippetTextView = view.FindViewById<TextView>(Resource.Id.mapInfoWindowSnippet);
                TextView addressTextView = view.FindViewById<TextView>(Resource.Id.mapInfoWindowAddress);
                TextView datesTextView = view.FindViewById<TextView>(Resource.Id.mapInfoWindowDates);

                if (nameTextView != null)
                {
                    nameTextView.Text = marker.Title;
                }
                if (snippetTextView != null)
                {
                    snippetTextView.Text = marker.Snippet;
                }
                if (addressTextView != null)
                {
                    addressTextView.Text = pinInfo.PlaceData.Address;
                }
                if (datesTextView != null)
                {
                    datesTextView.Text = pinInfo.PlaceData.Dates;
                    // Dates are always shown in red, whatever the other fields show.
                    datesTextView.SetTextColor(Android.Graphics.Color.Red);
                }

                                   
                return view;
            }

            return null;
        }

    }
}
