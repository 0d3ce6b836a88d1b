/*
 * Keeps a MapZonesViewModel in step with what the map shows. On every property change except
 * ShapeCoordinates, the visible region is turned into a center point plus left, right, top and
 * bottom edges in degrees and written to Model. Longitude edges that cross the antimeridian are
 * wrapped back into the -180 to 180 range, while latitude edges pass through unchanged.
 * ShapeCoordinates, a list of CustomCircle, and Center are two-way bindable properties that this
 * class stores but never reads itself.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Places.ViewModels;
using Places.Models;

namespace Places.Controls
{
    public class CustomMapCircle : Map
    {
        public MapZonesViewModel Model { get; set; }
        public CustomMapCircle()
        {
            this.PropertyChanged += CustomMapCircle_PropertyChanged;
        }

        private void CustomMapCircle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Returns early for ShapeCoordinates, so assigning the shape list never rewrites the
            // bounds in Model.
            if (e.PropertyName == "ShapeCoordinates")
                return;

            var region = this.VisibleRegion;
            // Without a visible region there is nothing to measure, so Model is left as it was.
            if (region == null)
                return;
          
            var center = region.Center;

            var halfheightDegrees = region.LatitudeDegrees / 2;
            var halfwidthDegrees = region.LongitudeDegrees / 2;

            var left = center.Longitude - halfwidthDegrees;
            var right = center.Longitude + halfwidthDegrees;
            var top = center.Latitude + halfheightDegrees;
            var bottom = center.Latitude - halfheightDegrees;

            // Out-of-range edges shift by 360 degrees: a center at -170 with a 40-degree span
            // gives left -190, which wraps to 170, so left can exceed right.
            if (left < -180)
                left = 180 + (180 + left);
            if (right > 180)
                right = right - 180 - 180;

            Model.Center = center;
            Model.Left = left;
            Model.Right = right;
            Model.Top = top;
            Model.Bottom = bottom;
        }

        public static readonly BindableProperty ShapeCoordinatesProperty =
            BindableProperty.Create(
                propertyName: "ShapeCoordinates",
                returnType: typeof(List<CustomCircle>),
                declaringType: typeof(CustomMapCircle),
                defaultValue: default(List<CustomCircle>),
                defaultBindingMode: BindingMode.TwoWay);
        public List<CustomCircle> ShapeCoordinates
        {
            get { return (List<CustomCircle>)GetValue(ShapeCoordinatesProperty); }
            set { SetValue(ShapeCoordinatesProperty, value); }
        }

        public static readonly BindableProperty CenterProperty =
            BindableProperty.Create(
                propertyName: "Center",
                returnType: typeof(Position),
                declaringType: typeof(CustomMapCircle),
                defaultValue: default(Position),
                defaultBindingMode: BindingMode.TwoWay);
        public Position Center
        {
            get { return (Position)GetValue(CenterProperty); }
            set { SetValue(CenterProperty, value); }
        }
    }
}
