/*
 * Mirrors the visible map region into a MapZonesViewModel. Whenever a property other than
 * ShapeCoordinates changes, it derives the viewport center and four edges in degrees from
 * VisibleRegion and assigns them to Model. The same antimeridian wrap keeps longitudes inside -180
 * to 180. Otherwise the map only carries bindable data, none of which this class reads: a
 * SquareModel list in ShapeCoordinates, a Center position, a CustomCircle sequence in CustomPins
 * and a SelectedPin.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Places.ViewModels;
using Places.Models;

namespace Places.Controls
{
    public class CustomMapPolygon : Map
    {
        public MapZonesViewModel Model { get; set; }
        public CustomMapPolygon()
        {
            this.PropertyChanged += CustomMapPolygon_PropertyChanged;
        }

        private void CustomMapPolygon_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Skipping ShapeCoordinates means updating the squares does not trigger a bounds
            // recompute.
            if (e.PropertyName == "ShapeCoordinates")
                return;

            var region = this.VisibleRegion;
            if (region == null)
                return;

            var center = region.Center;

            // Half spans are measured from the center: a region centered at latitude 10 with 6
            // degrees of height gives top 13 and bottom 7.
            var halfheightDegrees = region.LatitudeDegrees / 2;
            var halfwidthDegrees = region.LongitudeDegrees / 2;

            var left = center.Longitude - halfwidthDegrees;
            var right = center.Longitude + halfwidthDegrees;
            var top = center.Latitude + halfheightDegrees;
            var bottom = center.Latitude - halfheightDegrees;

            // Adds or subtracts 360 degrees once: a center at 175 with a 20-degree width yields
            // right 185, which wraps to -175 and leaves right smaller than left.
            if (left < -180)
                left = 180 + (180 + left);
            if (right > 180)
                right = right - 180 - 180;

            // Model has no null check here, so it must be assigned before the map raises its first
            // qualifying property change.
            Model.Center = center;
            Model.Left = left;
            Model.Right = right;
            Model.Top = top;
            Model.Bottom = bottom;
        }

        public static readonly BindableProperty ShapeCoordinatesProperty =
            BindableProperty.Create(
                propertyName: "ShapeCoordinates",
                returnType: typeof(List<SquareModel>),
                declaringType: typeof(CustomMapPolygon),
                defaultValue: default(List<SquareModel>),
                defaultBindingMode: BindingMode.TwoWay);
        public List<SquareModel> ShapeCoordinates
        {
            get { return (List<SquareModel>)GetValue(ShapeCoordinatesProperty); }
            set { SetValue(ShapeCoordinatesProperty, value); }
        }

        public static readonly BindableProperty CenterProperty =
            BindableProperty.Create(
                propertyName: "Center",
                returnType: typeof(Position),
                declaringType: typeof(CustomMapPolygon),
                defaultValue: default(Position),
                defaultBindingMode: BindingMode.TwoWay);
        public Position Center
        {
            get { return (Position)GetValue(CenterProperty); }
            set { SetValue(CenterProperty, value); }
        }


        public static readonly BindableProperty CustomPinsProperty =
          BindableProperty.Create(
              propertyName: "CustomPins",
              returnType: typeof(IEnumerable<CustomCircle>),
              declaringType: typeof(CustomMapPolygon),
              defaultValue: default(IEnumerable<CustomCircle>),
              defaultBindingMode: BindingMode.TwoWay);

        public IEnumerable<CustomCircle> CustomPins
        {
            get { return (IEnumerable<CustomCircle>)GetValue(CustomPinsProperty); }
            set { SetValue(CustomPinsProperty, value); }
        }

        /// <summary>
        /// Unlike the other bindable properties, SelectedPin binds one-way by default, so changes
        /// flow from the source into the map only.
        /// </summary>
        public static readonly BindableProperty SelectedPinProperty =
            BindableProperty.Create(
                propertyName: "SelectedPin",
                returnType: typeof(CustomCircle),
                declaringType: typeof(CustomMapPolygon),
                defaultValue: default(CustomCircle),
                defaultBindingMode: BindingMode.OneWay);
        public CustomCircle SelectedPin
        {
            get { return (CustomCircle)GetValue(SelectedPinProperty); }
            set { SetValue(SelectedPinProperty, value); }
        }
    }
}
