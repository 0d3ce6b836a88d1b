/*
 * A popup in which the user sets two minimum counts with sliders that start from the saved
 * AppSettings values and snap to multiples of ten. Each slider's handler updates its label as it
 * moves. Closing writes both values back to AppSettings, calls Filter(true) on the search view
 * model, and then pops the popup.
 */
using Places.ViewModels;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Places.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FilterPopupPage : PopupPage
    {
        private PlacesSearchViewModel _model;

        /// <summary>
        /// Snap increment shared by both sliders; for example, 27 gives Math.Round(2.7) = 3, so 30,
        /// while 25 gives Math.Round(2.5) = 2, so 20, because Round defaults to banker's rounding.
        /// </summary>
        double StepValue = 10;

        public FilterPopupPage(PlacesSearchViewModel model)
        {
            InitializeComponent();
            _model = model;

            lblSliderInvited.Text = $"Interesados > {AppSettings.Invited}";
            lblSliderGoing.Text = $"Confirmados > {AppSettings.Going}";
            sliderInvited.Value = AppSettings.Invited;
            sliderGoing.Value = AppSettings.Going;
        }

        protected override async System.Threading.Tasks.Task OnAppearingAnimationEnd()
        {
            await Content.FadeTo(1);
        }

        public void OnClose(object sender, EventArgs e)
        {
            AppSettings.Invited = sliderInvited.Value;
            AppSettings.Going = sliderGoing.Value;

            _model.Filter(true);
            Navigation.PopPopupAsync();
        }

        private void OnSliderValueChanged(object sender, ValueChangedEventArgs e)
        {
            var val = e.NewValue;
            var roundedValue = Math.Round(val / StepValue);
            ((Slider)sender).Value = roundedValue * StepValue;
            lblSliderInvited.Text = "Interesados > " + sliderInvited.Value.ToString();

        }

        private void OnSliderGoingValueChanged(object sender, ValueChangedEventArgs e)
        {
            var val = e.NewValue;
            var roundedValue = Math.Round(val / StepValue);
            ((Slider)sender).Value = roundedValue * StepValue;
            lblSliderGoing.Text = "Confirmados > " + sliderGoing.Value.ToString();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true swallows the hardware back press, so it does not dismiss the popup.
            return true;
        }
    }
}
