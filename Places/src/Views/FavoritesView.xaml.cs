/*
 * Builds the favorites page, binds it to a view model that holds a reference back to the page, and
 * restarts that model's initialization each time the page appears.
 */
using System.Threading.Tasks;
using Places.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Places.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritesView : ContentPage
    {
        private FavoritesViewModel model;

        public FavoritesView()
        {
            InitializeComponent();
            model = new FavoritesViewModel {Page = this};
            BindingContext = model;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on a thread-pool thread without awaiting, so OnAppearing returns at once and
            // nothing here observes the task's completion or exceptions.
            Task.Run(async () => await model.InitializeAsync(null));
        }
    }
}
