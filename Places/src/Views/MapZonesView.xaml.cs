/*
 * Code-behind for a map page that shares one view model with its embedded map control. Two
 * tappable labels switch between the general and communes panels, restyling the labels to mark the
 * active one. On first appearance the model gets a fixed starting location. Slider moves are
 * snapped to steps, sent to the model as a time, and debounced so the model reloads only after the
 * slider rests for half a second.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Places.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Places.Views {
   [XamlCompilation(XamlCompilationOptions.Compile)]
   public partial class MapZonesView : ContentPage {

      MapZonesViewModel model;
      /// <summary>
      /// Source for the pending debounced reload; replaced on every slider change so only the
      /// newest wait can go on to load.
      /// </summary>
      CancellationTokenSource tokenSource;

      public MapZonesView() {
         InitializeComponent();
         model = new MapZonesViewModel { Page = this };
         this.BindingContext = model;

         this.txtGeneral.GestureRecognizers.Add(new TapGestureRecognizer((view) => {
            this.OnGeneralClick();
         }));
         this.txtCommunes.GestureRecognizers.Add(new TapGestureRecognizer((view) => {
            this.OnCommunesClick();
         }));

         // Links map and model both ways so each can reach the other.
         Map.Model = model;
         model.Map = Map;
      }

      void OnGeneralClick() {
         this.txtCommunes.TextColor = Color.FromHex("#7A7A7A");
         this.txtCommunes.FontAttributes = FontAttributes.None;

         this.txtGeneral.TextColor = Color.FromHex("#865FC5");
         this.txtGeneral.FontAttributes = FontAttributes.Bold;

         this.layoutGeneral.IsVisible = true;
         this.layoutCommunes.IsVisible = false;
      }

      void OnCommunesClick() {
         this.txtCommunes.TextColor = Color.FromHex("#865FC5");
         this.txtCommunes.FontAttributes = FontAttributes.Bold;

         this.txtGeneral.TextColor = Color.FromHex("#7A7A7A");
         this.txtGeneral.FontAttributes = FontAttributes.None;

         this.layoutGeneral.IsVisible = false;
         this.layoutCommunes.IsVisible = true;
      }

      protected override void OnAppearing() {
         base.OnAppearing();
         // The flag lives on the model, so the start location is set once per model, not on every
         // return to this page.
         if(model.isFirstTime) {
            model.SetLocation(-33.321101, -70.837450);
            model.isFirstTime = false;
         }
      }

      void HandleValueChanged(object sender, ValueChangedEventArgs e) {
         // Snaps to the nearest step: with StepValue 1, a NewValue of 3.6 gives 4.
         double roundedValue = Math.Round(e.NewValue / StepValue);
         ((Slider)sender).Value = roundedValue * StepValue;
         model.SetTime((int)((Slider)sender).Value);
         if(tokenSource != null) {
            // Cancelling signals the old token's wait handle, so the previous task wakes early,
            // sees the request and skips its load.
            tokenSource.Cancel();
            tokenSource = new CancellationTokenSource();
         } else {
            tokenSource = new CancellationTokenSource();
         }
         var token = tokenSource.Token;

         Task.Factory.StartNew(() => {
            // Blocks this pool thread for up to 500 ms, or until a newer change cancels the token.
            token.WaitHandle.WaitOne(500);
            if(!token.IsCancellationRequested) {
               // The load sets bound properties, so it runs on the main thread.
               Device.BeginInvokeOnMainThread(async () => await model.InitializeAsync(null));
            }
         });
      }

      int StepValue = 1;

      void OnChange() {
      }
      
   }
}
