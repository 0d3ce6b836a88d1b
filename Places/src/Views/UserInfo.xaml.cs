/*
 * Page that creates its view model, gives it a reference back to itself and binds to it; each time
 * it appears while AppSettings.UserRegister is null, it starts the model's initialization.
 */
using Places.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Places.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserInfo : ContentPage
    {
        UserInfoViewModel model;

        public UserInfo()
        {
            InitializeComponent();

            model = new UserInfoViewModel
            {
                Page = this
            };

            BindingContext = model;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (AppSettings.UserRegister == null)
            {
                // Runs on a thread-pool thread without being awaited, so OnAppearing returns at
                // once.
                System.Threading.Tasks.Task.Run(async () => await model.InitializeAsync(null));
            }
        }
    }
}
