/*
 * Loads a list of places, then lets the user narrow, reorder and search it. InitializeAsync
 * fetches suggestions around the default coordinates in AppSettings and keeps the full result in
 * PlacesOriginal. Places is what the view shows and is replaced wholesale on every change. Filter
 * and FilterPlaces both rebuild Places from PlacesOriginal, while Sort reorders whatever Places
 * currently holds, so each operation replaces the result of the previous one. CountPlaces is
 * refreshed by loading, Filter and FilterPlaces, but not by Sort.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Places.Extension;
using Places.Models;
using Places.Services.Dialog;
using Places.Services.Suggestion;
using Places.Services.Location;
using Places.ViewModels.Base;
using Places.Views;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace Places.ViewModels
{
    public class PlacesSearchViewModel : ViewModelBase
    {
        private ObservableCollection<Place> _places;
        private List<Place> _placesOriginal;
        private DateTime _from;
        private DateTime _until;
        private string _countPlaces;
        private bool _isVisibleSearch;
        private string _filterSearch;

        private readonly ISuggestionService _suggestionService;
        private readonly ILocationService _locationService;
        private readonly IDialogService _dialogService;

        public PlacesSearchViewModel()
        {
            _locationService = Locator.Instance.Resolve<ILocationService>();
            _suggestionService = Locator.Instance.Resolve<ISuggestionService>();
            _dialogService = Locator.Instance.Resolve<IDialogService>();
        }

        public DateTime From
        {
            get { return _from; }
            set
            {
                _from = value;
                OnPropertyChanged(nameof(From));
            }
        }

        public DateTime Until
        {
            get { return _until; }
            set
            {
                _until = value;
                OnPropertyChanged(nameof(Until));
            }
        }

        public ObservableCollection<Place> Places
        {
            get { return _places; }
            set
            {
                _places = value;
                OnPropertyChanged(nameof(Places));
            }
        }

        /// <summary>
        /// The unfiltered list from the last load, used as the source for both the threshold filter
        /// and the text search; it has no change notification.
        /// </summary>
        public List<Place> PlacesOriginal
        {
            get { return _placesOriginal; }
            set { _placesOriginal = value; }
        }

        public string CountPlaces
        {
            get { return _countPlaces; }
            set
            {
                _countPlaces = value;
                OnPropertyChanged(nameof(CountPlaces));
            }
        }

        public bool IsVisibleSearch
        {
            get { return _isVisibleSearch; }
            set
            {
                _isVisibleSearch = value;
                OnPropertyChanged("IsVisibleSearch");
            }
        }

        /// <summary>
        /// Only a changed value runs the search, so setting the same text twice does not rebuild
        /// the list.
        /// </summary>
        public string FilterSearch
        {
            get { return _filterSearch; }
            set
            {
                if (_filterSearch != value)
                {
                    _filterSearch = value;
                    OnPropertyChanged("FilterSearch");
                    FilterPlaces();
                }
            }
        }

        #region Commands

        public ICommand PlacesSelectedCommand
        {
            get { return new Command<Place>(OnSelectPlace); }
        }

        public ICommand RefreshCommand => new Command(OnRefresh);

        public ICommand SortCommand => new Command(OnSort);

        public ICommand FilterCommand => new Command(OnFilter);

        public ICommand SearchCommand => new Command(OnSearch);

        #endregion

        /// <summary>
        /// Also reached through OnRefresh, so each refresh resets the date range and replaces every
        /// list. Any exception is reported in an alert, and finally clears IsBusy on both success
        /// and failure.
        /// </summary>
        public override async Task InitializeAsync(object navigationData)
        {
            try
            {
                Places = new ObservableCollection<Place>();
                IsBusy = true;
                From = DateTime.Now;
                // The default range runs from now to seven days later.
                Until = DateTime.Now.AddDays(7);

                var lastLocation = new GeoLocation
                {
                    Latitude = AppSettings.LatitudeDefault,
                    Longitude = AppSettings.LongitudeDefault
                };

                // The query uses the stored default coordinates rather than a device fix.
                var places = await _suggestionService.GetSuggestionsAsync(lastLocation.Latitude, lastLocation.Longitude);

                this.Places = places.ToObservableCollection();
                // AppSettings.Places and PlacesOriginal refer to the same list instance here,
                // while Places gets a separate collection built from it.
                AppSettings.Places = places;
                PlacesOriginal = places;

                CountPlaces = "Total: " + this.Places.Count + " eventos";

                // Called without runfilter, so saved thresholds are applied only if at least one
                // is non-zero.
                Filter();
            }
            catch (HttpRequestException e)
            {
                await _dialogService.ShowAlertAsync(e.Message, "Error", "ok");
            }
            catch (Exception e)
            {
                await _dialogService.ShowAlertAsync(e.Message, "Error", "ok");
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Each option calls Sort with a fixed key. Icons are loaded synchronously through Result
        /// before the sheet is shown.
        /// </summary>
        private async void OnSort()
        {
            var result = new ActionSheetConfig();
            result.SetTitle("Ordenar por");
            result.SetCancel();
            result.Add("Fecha", () => { Sort("Date"); }, Splat.BitmapLoader.Current.LoadFromResource("sortDate.png", null, null).Result);
            result.Add("Interesados",
                () => { Sort("Invited"); }, Splat.BitmapLoader.Current.LoadFromResource("sortNumber.png", null, null).Result);
            result.Add("Confirmados",
                () => { Sort("Going"); }, Splat.BitmapLoader.Current.LoadFromResource("sortNumber.png", null, null).Result);
            UserDialogs.Instance.ActionSheet(result);
        }

        /// <summary>
        /// The popup receives this view model instance.
        /// </summary>
        private async void OnFilter()
        {
            var popFilter = new FilterPopupPage(this);
            await Page.Navigation.PushPopupAsync(popFilter);
        }

        /// <summary>
        /// Works on the current Places, so a search or filter result keeps its contents and is only
        /// reordered.
        /// </summary>
        private void Sort(string value)
        {
            var sortList = new ObservableCollection<Place>();
            IsBusy = true;
            switch (value)
            {
                case "Date":
                    // Earliest EndDate first; places with the same EndDate put the higher
                    // confirmed count first.
                    sortList = new ObservableCollection<Place>(Places.OrderBy(i => i.EndDate).ThenByDescending(i => i.ConfirmedInvitationNumber));
                    break;
                case "Invited":
                    sortList = new ObservableCollection<Place>(Places.OrderByDescending(i => i.InterestedInvitationNumber));
                    break;
                case "Going":
                    sortList = new ObservableCollection<Place>(Places.OrderByDescending(i => i.ConfirmedInvitationNumber));
                    break;
            }


            // Places is set twice, so listeners get two change notifications, the first with an
            // empty collection.
            this.Places = new ObservableCollection<Place>();
            this.Places = sortList;
            IsBusy = false;
        }

        /// <summary>
        /// With runfilter false and both thresholds at zero it returns without touching the list.
        /// Passing true forces a rebuild even then, which restores the full list because every
        /// place has counts of at least zero.
        /// </summary>
        public void Filter(bool runfilter = false)
        {
            if (AppSettings.Going == 0 && AppSettings.Invited == 0 && !runfilter)
                return;

            var filter = new ObservableCollection<Place>();
            IsBusy = true;

            // Thresholds are inclusive. Confirmed count is compared with AppSettings.Going, and
            // interested count with AppSettings.Invited, as the popup's sliders and the sort
            // name them. For example, Invited = 5 keeps a place with 5 interested.
            filter = new ObservableCollection<Place>(PlacesOriginal.Where(i =>
                i.ConfirmedInvitationNumber >= AppSettings.Going && i.InterestedInvitationNumber >= AppSettings.Invited));
            this.Places = new ObservableCollection<Place>();
            this.Places = filter;
            // The filtered list is copied into AppSettings.Places, replacing the list stored by
            // InitializeAsync.
            AppSettings.Places = Places.ToList();
            CountPlaces = "Total: " + this.Places.Count + " eventos";
            IsBusy = false;
            // IsDirty is raised after each rebuild that gets past the early return.
            AppSettings.IsDirty = true;
        }

        private async void OnRefresh()
        {
            await InitializeAsync(null);
        }

        /// <summary>
        /// A null item is ignored.
        /// </summary>
        private async void OnSelectPlace(Place item)
        {
            if (item != null)
                await Page.Navigation.PushModalAsync(new PlaceView(item));
        }

        /// <summary>
        /// Only toggles the search bar's visibility; the search itself runs from the FilterSearch
        /// setter.
        /// </summary>
        private async void OnSearch()
        {
            IsVisibleSearch = !IsVisibleSearch;
        }

        private void FilterPlaces()
        {
            var searchList = new ObservableCollection<Place>();
            // Until the first load assigns PlacesOriginal, typing has no effect and CountPlaces is
            // left unchanged.
            if (PlacesOriginal != null)
            {
                IsBusy = true;

                // Clearing the text restores every loaded place and drops any sort order or
                // threshold filter.
                if (string.IsNullOrEmpty(_filterSearch))
                {
                    Places = new ObservableCollection<Place>();
                    Places = new ObservableCollection<Place>(PlacesOriginal);
                }
                else
                {
                    Places = new ObservableCollection<Place>();
                    // Matching is case-insensitive on Name, Description or Address. For example,
                    // "park" keeps a place whose Name is "Central Park". Results come from
                    // PlacesOriginal, so they are not narrowed by the Filter thresholds.
                    searchList = new ObservableCollection<Place>(PlacesOriginal.Where(i => i.Name.ToLower().Contains(_filterSearch.ToLower()) || i.Description.ToLower().Contains(_filterSearch.ToLower()) || i.Address.ToLower().Contains(_filterSearch.ToLower())));
                    Places = new ObservableCollection<Place>();
                    Places = searchList;
                }

                CountPlaces = "Total: " + this.Places.Count + " eventos";
                IsBusy = false;
            }
        }
    }
}
