/*
 * Backs the registration form. Each field is a ValidatableObject with its own rules. CreateAsync
 * validates the fields, sends a UserRegister to the authentication service and reports the outcome
 * in a dialog. On success it stores the email in settings and closes the modal page. Services are
 * resolved from Locator in the constructor, so the container must already be built.
 */
using System;
using System.Windows.Input;
using Places.Models;
using Places.Services.Dialog;
using Places.Services.Authentication;
using Places.Validations;
using Xamarin.Forms;

namespace Places.ViewModels
{
    class RegisterViewModel : ViewModelBase
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly IDialogService _dialogService;
        ValidatableObject<String> _email ;
        /// <summary>
        /// Name and LastName have no rules and are never validated; their values are sent as
        /// entered.
        /// </summary>
        ValidatableObject<String> _name;
        ValidatableObject<String> _lastName;
        ValidatableObject<String> _phone;
        ValidatableObject<String> _password;
        ValidatableObject<String> _repassword;

        bool _isOwner;

        public RegisterViewModel() 
        {
            _authenticationService = ViewModels.Base.Locator.Instance.Resolve<IAuthenticationService>();
            _dialogService = ViewModels.Base.Locator.Instance.Resolve<IDialogService>();

            _email = new ValidatableObject<string>();
            _name = new ValidatableObject<string>();
            _lastName = new ValidatableObject<string>();
            _phone = new ValidatableObject<string>();
            _password = new ValidatableObject<string>();
            _repassword = new ValidatableObject<string>();
            // Rules are attached after every field exists, since AddValidations reaches the fields
            // through the properties.
            AddValidations();
        }
        public ValidatableObject<String> Email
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
        public ValidatableObject<String> Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }
        public ValidatableObject<String> LastName
        {
            get
            {
                return _lastName;
            }
            set
            {
                _lastName = value;
                OnPropertyChanged("LastName");
            }
        }
        public ValidatableObject<String> Phone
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
        public ValidatableObject<String> Password
        {
            get 
            {
                return _password;
            }
            set 
            {
                _password = value;
                OnPropertyChanged("Password");
            }
        }
        public ValidatableObject<String> RePassword
        {
            get
            {
                return _repassword;
            }
            set
            {
                _repassword = value;
                OnPropertyChanged("RePassword");
            }
        }
        public bool IsOwner
        {
            get
            {
                return _isOwner;
            }
            set
            {
                _isOwner = value;
                OnPropertyChanged("IsOwner");
            }
        }
        /// <summary>
        /// Each read of the property builds a new Command around the same method.
        /// </summary>
        public ICommand CreateCommand { get => new Command(CreateAsync); }
        public ICommand CancelCommand { get => new Command(CancelAsync); }
        private async void CreateAsync()
        {
            IsBusy = true;
            // A false result comes either from a field rule or from the password comparison; the
            // else branch tells the two apart.
            if(Validate())
            {
                var resp = await _authenticationService.RegisterAsync(new UserRegister() { login = Email.Value, Phone = Phone.Value, Password = Password.Value, LangKey = "en", FirstName = Name.Value, LastName = LastName.Value });
                // The service reports success with the exact string "OK"; any other string is
                // shown to the user as the error text.
                if(resp != "OK")
                {
                    await _dialogService.ShowAlertAsync(resp, "Validación", "Ok");
                }
                else
                {
                    App.Settings.UserName = Email.Value;
                    // Only the email is remembered; the stored password is blanked.
                    App.Settings.Password = "";
                    await _dialogService.ShowAlertAsync("Cuenta creada satisfactoriamente. Por favor revise su correo electrónico y active su cuenta", "Cuenta", "Ok");
                    // CancelAsync is not awaited, so IsBusy is reset while the modal page is still
                    // closing.
                    CancelAsync();
                }
            }
            else
            {
                var msg = "";
                // Fields are checked in the same order Validate uses. Each field before the
                // failing one passed and so has empty Errors, and the failing field is found
                // before any field that was not checked this time.
                if(Email.Errors.Count>0)
                {
                    msg = Email.Errors[0];
                }
                else
                if(Phone.Errors.Count > 0)
                {
                    msg = Phone.Errors[0];
                }
                else
                if (Password.Errors.Count > 0)
                {
                    msg = Password.Errors[0];
                }
                else
                if (RePassword.Errors.Count > 0)
                {
                    msg = RePassword.Errors[0];
                }
                else
                {
                    // Reached only when all four fields passed their rules, so the failure must be
                    // the password mismatch.
                    msg = "Las contraseñas son diferentes";
                }
                await _dialogService.ShowAlertAsync(msg, "Validación", "Ok");
            }
            IsBusy = false;
        }
        private async void CancelAsync()
        {
            // Uses the Page set on the base class, which must be assigned before this command
            // runs.
            await Page.Navigation.PopModalAsync();
        }
        void AddValidations()
        {
            Email.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "El correo electrónico es requerido" });
            Email.Validations.Add(new EmailRule());
            Phone.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "El móvil es requerido" });
            Password.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "La contraseña es requerida" });
            RePassword.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "Re-contraseña es requerida" });
        }
        bool Validate()
        {
            // The && operator stops at the first field that fails, so later fields are not
            // re-validated on that attempt.
            return Email.Validate() && Phone.Validate() && Password.Validate() && RePassword.Validate() && String.Equals(Password.Value, RePassword.Value);
        }
    }
}
