/*
 * Runs a password recovery request for one email address, which is checked by validation rules
 * before the authentication service is called. The constructor creates the Email wrapper and
 * attaches its rules, so Email is never null unless a caller replaces it. The service reply is
 * shown to the user, and a successful reply closes the modal page.
 */
using System;
using System.Windows.Input;
using Places.Models;
using Places.Services.Authentication;
using Places.Services.Dialog;
using Places.ViewModels.Base;
using Places.Views;
using Places.Validations;
using Xamarin.Forms;

namespace Places.ViewModels
{
    public class RecoveryViewModel : ViewModelBase
    {
        private readonly IAuthenticationService _authenticationService;
        private readonly IDialogService _dialogService;
        private ValidatableObject<string> _email;

        public RecoveryViewModel()
        {
            _authenticationService = Locator.Instance.Resolve<IAuthenticationService>();
            _dialogService = Locator.Instance.Resolve<IDialogService>();
            this._email = new ValidatableObject<string>();
            this.AddValidations();
        }

        public ValidatableObject<string> Email
        {
            get
            {
                return this._email;
            }
            set
            {
                this._email = value;
                this.OnPropertyChanged("Email");
            }
        }

        /// <summary>
        /// Each read builds a new Command around the same handler.
        /// </summary>
        public ICommand RecoveryCommand =>new Command(RecoveryAsync);

        public ICommand CancelCommand => new Command(CancelAsync);

        /// <summary>
        /// IsBusy is set before validation and cleared at the end, on both the valid and invalid
        /// paths.
        /// </summary>
        private async void RecoveryAsync()
        {
            IsBusy = true;
            if (Validate())
            {
                var result = await _authenticationService.RecoveryAsync(new UserRecovery()
                {
                    Mail = this.Email.Value
                });
                // Only the exact reply "OK" counts as success; any other string is shown as the
                // validation message.
                if (result != "OK")
                {
                    await _dialogService.ShowAlertAsync(result, "Validación", "Ok");
                }
                else
                {
                    await _dialogService.ShowAlertAsync("Por favor revise su correo electrónico para recuperar su contraseña", "Cuenta", "Ok");
                    // The alert is awaited first, so the page closes only after the user dismisses
                    // it.
                    CancelAsync();
                }
            }
            else
            {
                string message = "";
                // Only the first error is shown; with no errors the alert has an empty message.
                if (Email.Errors.Count > 0)
                {
                    message = Email.Errors[0];
                }
                await _dialogService.ShowAlertAsync(message, "Validación", "Ok");
            }
            IsBusy = false;
        }

        private async void CancelAsync()
        {
            await Page.Navigation.PopModalAsync();
        }

        /// <summary>
        /// Two rules are attached: Email must not be null or empty, and it must satisfy EmailRule.
        /// </summary>
        private void AddValidations()
        {
            this.Email.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = "El correo electrónico es requerido" });
            this.Email.Validations.Add(new EmailRule());
        }

        private bool Validate()
        {
            return this.Email.Validate();
        }
    }
}
