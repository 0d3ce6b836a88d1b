/*
 * Shows a menu page whose selections either open the chosen item's page modally or, for an item
 * with no target type, log the user out and return to the login view. The constructor creates the
 * view model, binds it to this page and hooks menu selection to NavigateTo.
 */
using Places.Controls;
using Places.Interfaces;
using Places.Menu;
using Places.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MenuItem = Places.Menu.MenuItem;

namespace Places.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MoreView : ContentPage
    {
       MoreViewModel model;
       public MoreView()
       {
           InitializeComponent();
            model = new MoreViewModel
            {
                Page = this
            };
            BindingContext = model;

            // Resetting the selection later can raise this event with null, which NavigateTo
            // ignores.
            menu.ItemSelected += (sender, e) => NavigateTo(e.SelectedItem as MenuItem);
       }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (AppSettings.UserRegister == null)
            {
                // Not awaited, so the page shows before initialization finishes.
                Task.Run(async () =>  await model.InitializeAsync(null));
            }
        }

        async void NavigateTo(MenuItem option)
        {
            if (option == null)
                return;

            // Case for Logout Option
            if (option.TargetType == null)
            {
                // Both stored user values are cleared before the root page is replaced.
                AppSettings.UserRegister = null;
                AppSettings.User = null;

                Application.Current.MainPage = new LoginView();
                return;
            }

            var displayPage = (Page)Activator.CreateInstance(option.TargetType); 
            // Clearing the selection lets the same item be chosen again.
            menu.SelectedItem = null;

            await Navigation.PushModalAsync(displayPage);
        }
    }
}
