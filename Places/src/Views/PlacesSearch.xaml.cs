/*
 * Search page that builds its view model, binds to it, and loads places in the background when it
 * appears with nothing loaded and no load running.
 */
using System;
using System.Threading.Tasks;
using Places.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Places.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlacesSearch : ContentPage
    {
        #region Inherit
        private readonly PlacesSearchViewModel model;
        #endregion
        public PlacesSearch()
        {
            InitializeComponent();
            
            model = new PlacesSearchViewModel
            {
                Page = this
            };

            BindingContext = model;
        }

        protected override void OnAppearing()
        {
            // Repeat appearances skip the load once places exist or while one is running, so loads
            // aren't duplicated.
            if (model.Places == null && !model.IsBusy)
            {
                // OnAppearing returns without waiting for this load.
                Task.Run(async () =>
                   await model.InitializeAsync(null)
                );
            }
        }
    }
}
