/*
 * Map subclass that exposes a bindable collection of Place items and one selected Place so that
 * pages can bind place data to the map. The class only stores these values and draws no pins
 * itself.
 */
using System.Collections.Generic;
using Places.Models;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Places.Controls
{
    public class CustomMap : Map
    {
        /// <summary>
        /// Two-way by default, so a value set on the map flows back to the bound source.
        /// </summary>
        public static readonly BindableProperty CustomPinsProperty = BindableProperty.Create("CustomPins", typeof(IEnumerable<Place>), typeof(CustomMap), null, BindingMode.TwoWay);

        public IEnumerable<Place> CustomPins
        {
            get { return (IEnumerable<Place>)GetValue(CustomPinsProperty); }
            set { SetValue(CustomPinsProperty, value); }
        }

        public static readonly BindableProperty SelectedPinProperty = BindableProperty.Create("SelectedPin", typeof(Place), typeof(CustomMap), null);

        public Place SelectedPin
        {
            get { return (Place)GetValue(SelectedPinProperty); }
            set { SetValue(SelectedPinProperty, value); }
        }
    }
}
