/*
 * Shows the signed-in user's details. Values come from the cached AppSettings.UserRegister and the
 * URL in App.Settings. The constructor fills the fields from the cache when one exists.
 * InitializeAsync fetches fresh data, replaces the cache and reloads. Cancel writes the possibly
 * edited Url back to settings before closing the modal page.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Places.Services.Authentication;
using Xamarin.Forms;

namespace Places.ViewModels
{
    class UserInfoViewModel : ViewModelBase
    {
        string _email;
        string _userName;
        string _phone;
        string _url;
        IAuthenticationService _authenticationService;

        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
                OnPropertyChanged("Email");
            }
        }
        public string UserName
        {
            get
            {
                return _userName;
            }
            set
            {
                _userName = value;
                OnPropertyChanged("UserName");
            }
        }
        public string Phone
        {
            get
            {
                return _phone;
            }
            set
            {
                _phone = value;
                OnPropertyChanged("Phone");
            }
        }
        public string Url
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
                OnPropertyChanged("Url");
            }
        }
        public UserInfoViewModel()
        {
            _authenticationService = ViewModels.Base.Locator.Instance.Resolve<IAuthenticationService>();
            if (AppSettings.UserRegister != null)
            {
                LoadData();
            }
        }
        public ICommand CancelCommand { get => new Command(CancelAsync); }
        private async void CancelAsync()
        {
            // Url is saved on the way out, so edits to it persist even though the command is named
            // Cancel.
            App.Settings.URL = Url;
            await Page.Navigation.PopModalAsync();
        }
        private void LoadData()
        {
            // The constructor already checks for null, but InitializeAsync can store a null
            // result, so this guard is still reached.
            if (AppSettings.UserRegister == null)
            {
                return;
            }
            Email = AppSettings.UserRegister.login;
            // Example: FirstName "A" and LastName "B" give "A B". A null LastName gives "A "
            // because concatenation treats null as empty.
            UserName = AppSettings.UserRegister.FirstName + " " + AppSettings.UserRegister.LastName;
            Phone = AppSettings.UserRegister.Phone;
            Url = App.Settings.URL;
        }
        public async override Task InitializeAsync(object navigationData)
        {
            try
            {
                IsBusy = true;
                // The method waits on Result, so it runs to completion synchronously. A failing
                // fetch leaves the cache unchanged, and the empty catch hides the error.
                AppSettings.UserRegister = _authenticationService.GetUserInfoAsync().Result;
                LoadData();
            }
            catch (Exception)
            {
            }
            finally
            {
                // The finally block resets IsBusy whether the fetch succeeded or threw.
                IsBusy = false;
            }

        }
    }
}
