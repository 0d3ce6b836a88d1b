/*
 * Popup that shows a date picker seeded from the view model's start date, fades its content in,
 * and on close hands the picked date back to the model and removes itself.
 */
using Places.ViewModels;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Places.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarPopup : Rg.Plugins.Popup.Pages.PopupPage
    {
        MapZonesViewModel _model;
        public CalendarPopup(MapZonesViewModel model)
        {
            InitializeComponent();
            _model = model;
            // The model's Start must hold a value when the popup is built.
            datePicker.Date = model.Start.Value;
        }
        protected override Task OnAppearingAnimationEnd()
        {
            return Content.FadeTo(1, 250);
        }
        public void OnClose(object sender, EventArgs e)
        {
            _model.ChangeDateAsync(datePicker.Date);
            Navigation.PopPopupAsync();
        }
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the popup stays open until
            // OnClose runs.
            return true;
        }
    }
}
