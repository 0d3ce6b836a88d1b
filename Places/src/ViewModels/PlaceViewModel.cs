/*
 * Backs a detail page for a single Place, held in a field the constructor sets without raising a
 * change notification. Its three commands close the modal page through the base class's Page, open
 * a directions link to the place's coordinates, and share the place as text; each reads the
 * current Place when it runs.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using Acr.UserDialogs;
using Places.Models;
using Places.ViewModels.Base;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Places.ViewModels
{
    public class PlaceViewModel : ViewModelBase
    {
        private Place _place;

        public Place Place
        {
            get => _place;
            set
            {
                _place = value;
                OnPropertyChanged(nameof(Place));
            }
        }

        public ICommand ViewEventsCommand => new Command(OnBack);

        public ICommand GoCommand => new Command(OnGo);

        public ICommand ShareCommand => new Command(OnShare);

        public PlaceViewModel(Place place)
        {
            _place = place;
        }

        /// <summary>
        /// Pops the modal stack, so this page must have been pushed modally.
        /// </summary>
        private async void OnBack()
        {
            await Page.Navigation.PopModalAsync();
        }

        private void OnGo()
        {
            // Builds a directions URL with coordinates written with a dot whatever the culture,
            // for example "-33.43,-70.62".
            Device.OpenUri(new Uri("http://maps.apple.com/?daddr=" + Place.Latitude.ToString(CultureInfo.InvariantCulture) + "," + Place.Longitude.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Title labels the share sheet, while Text carries the content.
        /// </summary>
        private async void OnShare()
        {
            // The address is shared as text.
            await DataTransfer.RequestAsync(new ShareTextRequest
            {
                Text = Place.Address,
                Title = "Share Web Link"
            });
        }
    }
}
