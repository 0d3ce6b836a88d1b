/*
 * Shows the places marked Favorite in AppSettings.Places, with IsEmpty telling the view when there
 * are none. Deleting asks for confirmation, clears the place's Favorite flag and reloads, which
 * filters the list again from AppSettings.Places. Selecting a place opens its detail page, and
 * cancel closes this modal page.
 */
using Places.Models;
using Places.Services.Authentication;
using Places.Services.Dialog;
using Places.ViewModels.Base;
using Places.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Places.ViewModels
{
    class FavoritesViewModel : ViewModelBase
    {
        private List<Models.Place> _suggestions;
        private List<Models.Place> _favorites;
        private IAuthenticationService _authenticationService;
        private readonly IDialogService _dialogService;
        private bool _isEmpty = false;

        public bool IsEmpty
        {
            get { return _isEmpty; }
            set { _isEmpty = value; OnPropertyChanged(); }
        }

        public List<Models.Place> Suggestions
        {
            get { return _suggestions; }
            set { _suggestions = value; OnPropertyChanged(); }
        }

        public List<Models.Place> Favorites
        {
            get { return _favorites; }
            set { _favorites = value; OnPropertyChanged(); }
        }

        public FavoritesViewModel()
        {
            _authenticationService = Locator.Instance.Resolve<IAuthenticationService>();
            _dialogService = Locator.Instance.Resolve<IDialogService>();
        }

        public ICommand CancelCommand => new Command(CancelAsync);
        public ICommand PlacesSelectedCommand => new Command<Models.Place>(OnSelectPlace);
        public ICommand DeleteCommand => new Command<Models.Place>(OnDeletePlace);

        async void CancelAsync()
        {
            await Page.Navigation.PopModalAsync();
        }

        public override async Task InitializeAsync(object navigationData)
        {
            // Exceptions from the load are caught and ignored, and the finally block still clears
            // IsBusy.
            try
            {
                Suggestions = new List<Models.Place>();
                Favorites = new List<Models.Place>();
                IsBusy = true;
                // A null AppSettings.Places falls back to an empty list, which leaves Favorites
                // empty and IsEmpty true.
                Suggestions = AppSettings.Places ?? new List<Models.Place>();
                Favorites = Suggestions.Where(x => x.Favorite).ToList();
                IsEmpty = Favorites.Count <= 0;
            }
            catch (Exception)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        async void OnChangeFavorite(Models.Place place)
        {
            ReloadData();
        }

        /// <summary>
        /// Wraps InitializeAsync in an async void method, so commands can start a reload without
        /// awaiting it.
        /// </summary>
        async void ReloadData()
        {
            await InitializeAsync(null);
        }

        async void OnSelectPlace(Place item)
        {
            if (item != null)
            {
                await Page.Navigation.PushModalAsync(new PlaceView(item));
            }
        }
        async void OnDeletePlace(Place item)
        {
            if (await _dialogService.ShowConfirmAsync("Desea eliminar este favorito?", "Favorito", "Si", "No"))
            {
                // The place is looked up by Id in the current Favorites rather than used as
                // passed. Its flag is then cleared before the reload filters the list again.
                var place = Favorites.FirstOrDefault(x => x.Id == item.Id);
                place.Favorite = false;
                ReloadData();
            }
        }
    }
}
