/*
 * Builds the service locator, opens on the login view and keeps the suggestion service. When the
 * app goes to sleep, it uploads the ids of favourite places.
 */
using System.Linq;
using Places.Models;
using Places.Services.Suggestion;
using Places.ViewModels.Base;
using Places.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Places
{
    public partial class App : Application
    {
        private readonly ISuggestionService _suggestionService;

        public static int ScreenHeight { get; set; }
        public static int ScreenWidth { get; set; }

        public static AppSettings Settings { get; set; }

        public App()
        {
            InitializeComponent();

            // The locator is built here, before the suggestion service is resolved from it below.
            this.BuildDependencies();

            Settings = new AppSettings();
            MainPage = new LoginView();
            _suggestionService = Locator.Instance.Resolve<ISuggestionService>();
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
            // Sends only the ids of places marked favourite when the app goes to the background;
            // before any places were loaded there is nothing to send.
            if (AppSettings.Places == null)
                return;
            // Keeps only places whose Favorite is exactly true and takes their Id. ToList below
            // runs the query once before the upload.
            var favourites = AppSettings.Places.Where(x => x.Favorite == true).Select(x => x.Id);
            _suggestionService.UploadFavourites(favourites.ToList());
        }

        protected override void OnResume()
        {
        }

        public void BuildDependencies()
        {
            // Stores the fake-services flag in persisted settings before the locator is built.
            AppSettings.UseFakes = true;
            Locator.Instance.Build();
        }
    }
}
