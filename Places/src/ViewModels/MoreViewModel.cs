/*
 * Shows the app version and the signed-in user's email and full name. The constructor fills these
 * from the cached AppSettings.UserRegister when it is present. InitializeAsync fetches fresh user
 * info from the authentication service, stores it there and refreshes both fields.
 */
using Places.Services.Authentication;
using Places.Services.Info;
using System;
using Xamarin.Forms;
using Places.ViewModels.Base;
using System.Threading.Tasks;

namespace Places.ViewModels
{
    class MoreViewModel : ViewModelBase
    {
        private string _version;
        private string _email;
        private string _userName;
        private IAuthenticationService _authenticationService;

        public string Version
        {
            get { return _version; }
            set
            {
                _version = value;
                OnPropertyChanged();
            }
        }
        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                OnPropertyChanged();
            }
        }
        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                OnPropertyChanged();
            }
        }

        public MoreViewModel()
        {
            var infoService = DependencyService.Get<IInfoService>();
            _authenticationService = Locator.Instance.Resolve<IAuthenticationService>();
            // The version text comes from the platform IInfoService obtained through
            // DependencyService, prefixed with Version:.
            Version = "Version: " + infoService.AppVersionName;
            if (AppSettings.UserRegister != null)
            {
                LoadData();
            }
        }

        void LoadData()
        {
            // A missing user leaves Email and UserName as they were.
            if (AppSettings.UserRegister == null)
            {
                return;
            }
            Email = AppSettings.UserRegister.login;
            // The name is the first and last name joined by one space, so First and Last give
            // First Last.
            UserName = AppSettings.UserRegister.FirstName + " " + AppSettings.UserRegister.LastName;
        }

        public override async Task InitializeAsync(object navigationData)
        {
            AppSettings.UserRegister = await _authenticationService.GetUserInfoAsync();
            LoadData();
        }
    }
}
