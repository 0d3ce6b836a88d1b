// Stand-in for the Xamarin.Forms.Maps package (not served here): the map view; MoveToRegion sets VisibleRegion, which the phone's renderer does there.
using Xamarin.Forms;

namespace Xamarin.Forms.Maps
{
    public class Map : View
    {
        public static readonly BindableProperty MapTypeProperty =
            BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);

        public static readonly BindableProperty IsShowingUserProperty =
            BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);

        MapSpan _visibleRegion;

        public MapType MapType
        {
            get { return (MapType)GetValue(MapTypeProperty); }
            set { SetValue(MapTypeProperty, value); }
        }

        public bool IsShowingUser
        {
            get { return (bool)GetValue(IsShowingUserProperty); }
            set { SetValue(IsShowingUserProperty, value); }
        }

        /// <summary>
        /// The region on screen; null until the map has been moved somewhere. A change raises
        /// PropertyChanged named "VisibleRegion".
        /// </summary>
        public MapSpan VisibleRegion
        {
            get { return _visibleRegion; }
            internal set
            {
                if (Equals(_visibleRegion, value))
                {
                    return;
                }
                OnPropertyChanging();
                _visibleRegion = value;
                OnPropertyChanged();
            }
        }

        public void MoveToRegion(MapSpan mapSpan)
        {
            VisibleRegion = mapSpan;
        }
    }
}
