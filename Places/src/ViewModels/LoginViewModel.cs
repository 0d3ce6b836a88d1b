/*
 * Drives the sign-in screen. User name and password are ValidatableObject fields, each with a
 * not-empty rule, and Load prefills them from App.Settings. Signing in validates both, calls the
 * authentication service and stores the result as the token of a new AppSettings.User. On a
 * non-empty Id_token it saves the credentials to App.Settings and replaces the main page;
 * otherwise it shows an alert. Separate commands open the register and recovery pages modally.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Places.Validations;
using Places.Services.Authentication;
using Places.Views;
using Places.Models;
using Places.Services.Dialog;
using Places.ViewModels.Base;

namespace Places.ViewModels
{
	public class LoginViewModel : ViewModelBase
	{
        private readonly IAuthenticationService _authenticationService;
        private readonly IDialogService _dialogService;

        private ValidatableObject<string> _userName;
        private ValidatableObject<string> _password;

		public LoginViewModel ()
		{
            _authenticationService = Locator.Instance.Resolve<IAuthenticationService>();
            _dialogService = Locator.Instance.Resolve<IDialogService>();
            _userName = new ValidatableObject<string>();
            _password = new ValidatableObject<string>();    
            // The rules are attached only after both fields exist, since AddValidations adds to
            // their Validations lists.
            AddValidations();
        }

        public ValidatableObject<string> UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                OnPropertyChanged();
            }
        }

        public ValidatableObject<string> Password
        {
            get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged();
            }
        }

        public void Load()
        {
            // Null or empty saved values are skipped, so the fields keep what they already hold.
            if (!string.IsNullOrEmpty(App.Settings.UserName))
            {
                UserName.Value = App.Settings.UserName;
            }
            if (!string.IsNullOrEmpty(App.Settings.Password))
            {
                Password.Value = App.Settings.Password;
            }
        }

        public ICommand SignInCommand => new Command(SignInAsync);
        public ICommand RecoveryCommand => new Command(RecoveryAsync);

        async void SignInAsync()
        {
            IsBusy = true;
            if (Validate())
            {
                var userResult = await _authenticationService.LoginAsync(UserName.Value, Password.Value);
                // AppSettings.User is replaced on every attempt that passes validation, before the
                // token is checked.
                AppSettings.User = new User() { Token = userResult };
                if (!string.IsNullOrEmpty(userResult.Id_token))
                {
                    IsBusy = false;
                    App.Settings.UserName = UserName.Value;
                    App.Settings.Password = Password.Value;
                    Application.Current.MainPage = new MainPage();
                }
                else
                {
                    await _dialogService.ShowAlertAsync("El correo electrónico y la contraseña son incorrectos.", "Validación", "Ok");
                }
            }
            else
            {
                await _dialogService.ShowAlertAsync("El correo electrónico y la contraseña son requeridos.", "Validación", "Ok");
            }
            // Clears IsBusy after either alert; the success branch already cleared it above.
            IsBusy = false;
        }

        public ICommand RegisterCommand => new Command(RegisterAsync);

        async void RegisterAsync()
        {
            await Page.Navigation.PushModalAsync(new RegisterView());          
        }

        async void RecoveryAsync()
        {
            await Page.Navigation.PushModalAsync(new RecoveryView());
        }

        private void AddValidations()
        {
            _userName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "El correo electrónico es requerido" });
            _password.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "La contraseña es requerida" });
        }

        private bool Validate()
        {
            // The && short-circuits: when the user name fails, the password rule is not run, so
            // only the user name error is set.
            return _userName.Validate() && _password.Validate();
        }
    }
}
