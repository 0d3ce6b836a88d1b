/*
 * Map page that builds and binds its own view model, then starts a data load each time it appears
 * while nothing is loaded and no load is running, or whenever app settings are flagged as changed.
 */
using Places.Controls;

using Places.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace Places.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapView : ContentPage
    {
        CustomMapViewModel model;
        public MapView()
        {
            InitializeComponent();
            model = new CustomMapViewModel()
            {                
                Page = this
            };
            BindingContext = model;
        }
        protected override void OnAppearing()
        {
            
            base.OnAppearing();

            if ((model.PlacesToday == null && !model.IsBusy) || AppSettings.IsDirty){
                // Runs on a background thread without being awaited, so the page appears before
                // loading finishes.
                Task.Run(async () => { await model.InitializeAsync(null); });
                   
                // Cleared as soon as the load starts, not when it completes.
                AppSettings.IsDirty = false;
            }
        }
    }
}
