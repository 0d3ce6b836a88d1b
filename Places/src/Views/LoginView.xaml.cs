/*
 * Login page that hides its navigation bar, binds to a view model holding a reference back to the
 * page, and reloads that model on every appearance.
 */
using Places.Helpers;
using Places.ViewModels;
using Xamarin.Forms;

namespace Places.Views
{
    public partial class LoginView : ContentPage
    {
        private LoginViewModel model;

        public LoginView()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            InitializeComponent();
            model = new LoginViewModel()
            {
                Page = this
            };

            BindingContext = model;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs each time the page comes into view, not only the first time.
            model.Load();

            StatusBarHelper.Instance.MakeTranslucentStatusBar(true);
        }
    }
}
