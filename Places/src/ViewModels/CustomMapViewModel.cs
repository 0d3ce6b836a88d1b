/*
 * Loads places for a map screen. It gets the device position, then uses the cached
 * AppSettings.Places, or asks the suggestion service for places near that position when that list
 * is null or empty. All loaded places become CustomPins. Those whose end date falls today go to
 * PlacesToday, where each gets a countdown timer, a distance label and an OnFinish handler that
 * raises an alert. Selecting a place opens its detail page modally.
 */
using Places.Models;
using Places.Services.Location;
using Places.ViewModels.Base;
using Places.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Places.ViewModels
{
    public class CustomMapViewModel : ViewModelBase
    {
        private List<Models.Place> _customPins;
        private List<Models.Place> _suggestions;
        private List<Models.Place> _placesToday;
        private readonly Services.Suggestion.ISuggestionService _suggestionService;
        private readonly ILocationService _locationService;
        private readonly Services.Dialog.IDialogService _dialogService;

        public CustomMapViewModel()
        {
            _locationService = Locator.Instance.Resolve<ILocationService>();
            _suggestionService = Locator.Instance.Resolve<Services.Suggestion.ISuggestionService>();
            _dialogService = Locator.Instance.Resolve<Services.Dialog.IDialogService>();
        }

        public List<Models.Place> CustomPins
        {
            get { return _customPins; }
            set { _customPins = value; OnPropertyChanged(); }
        }

        public List<Models.Place> Suggestions
        {
            get { return _suggestions; }
            set { _suggestions = value; OnPropertyChanged(); }
        }

        public List<Models.Place> PlacesToday
        {
            get { return _placesToday; }
            set { _placesToday = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// A new Command is built on each read of this property; it passes the tapped place to
        /// OnSelectPlace.
        /// </summary>
        public ICommand PlacesSelectedCommand => new Command<Models.Place>(OnSelectPlace);

        public override async Task InitializeAsync(object navigationData)
        {
            try
            {
                // Both lists are reset first, so the view shows empty lists rather than the last
                // results while the position and places load.
                Suggestions = new List<Models.Place>();
                PlacesToday = new List<Models.Place>();
                IsBusy = true;
                var location = await _locationService.GetPositionAsync();
                if (AppSettings.Places == null || AppSettings.Places.Count == 0)
                {
                    Suggestions = await _suggestionService.GetSuggestionsAsync(location.Latitude, location.Longitude);
                }
                else
                {
                    Suggestions = AppSettings.Places;
                }
                CustomPins = Suggestions.ToList();
                // EndDate.Value throws on a place with no end date; that exception lands in the
                // general catch below and is shown as an alert.
                PlacesToday = Suggestions.Where(x => x.EndDate.Value.Date == DateTime.Today).ToList();
                Parallel.ForEach<Models.Place>(PlacesToday, (item) =>
                {
                    // Only the hour, minute and second parts of the remaining span reach
                    // StartTimer. Days are dropped, which the today-only filter above keeps at
                    // zero.
                    var diff = item.EndDate.Value - DateTime.Now;
                    item.StartTimer(diff.Hours, diff.Minutes, diff.Seconds);
                    // The distance is cast to int and then integer-divided by 1000, so 12,345
                    // becomes 12 and the label reads Distancia: 12Km.
                    item.Distance = @"Distancia: " + ((int)Utils.GEOTools.distance(location.Latitude, item.Latitude, location.Longitude, item.Longitude) / 1000).ToString() + "Km";
                    item.OnFinish += (object sender, string e) =>
                    {
                        ShowAlert(e);
                    };
                });
            }
            catch (HttpRequestException exception)
            {
                await _dialogService.ShowAlertAsync(exception.Message, "Error", "ok");
            }
            catch (Exception exception)
            {
                await _dialogService.ShowAlertAsync(exception.Message, "Error", "ok");
            }
            finally
            {
                IsBusy = false;
            }
        }

        void ShowAlert(string data)
        {
            // The alert task is not awaited, so ShowAlert returns at once and the event raiser
            // does not wait for the dialog.
            _dialogService.ShowAlertAsync("Quedan 30 minutos para que finalice " + data, "Favorito", "Ok");
        }

        async void OnSelectPlace(Place item)
        {
            if (item != null)
            {
                await Page.Navigation.PushModalAsync(new PlaceView(item));
            }
        }
    }
}
