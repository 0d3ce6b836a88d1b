/*
 * Shows one Place: the constructor wraps it in a PlaceViewModel, gives that model a reference to
 * this page, and makes it the page's binding source.
 */
using Places.Models;
using Places.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Xamanimation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Places.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlaceView : ContentPage
    {
        private PlaceViewModel _model;
        public PlaceView(Place place)
        {
            // Builds the XAML elements first, so they exist when BindingContext is set below.
            InitializeComponent();
            _model = new PlaceViewModel(place)
            {
                Page = this
            };
            BindingContext = _model;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
