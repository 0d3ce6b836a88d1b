/*
 * OnCreate initialises each library the shared code calls into and stores the screen size on App
 * in device-independent units. It also subscribes to status bar translucency messages, and only
 * then loads App. Back presses go to the popup library first. Permission results are forwarded to
 * Xamarin.Essentials so that its pending permission requests can complete.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Places.Helpers;
using Xamarin.Forms;

namespace Places.Droid
{
    /// <summary>
    /// Starts the platform services the shared app uses, then loads the same App as every other
    /// head.
    /// </summary>
    [Activity(Label = "Places", Icon = "@mipmap/icon", Theme = "@style/MainTheme", MainLauncher = true, Exported = true,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Essentials needs this activity before any of its APIs, such as geolocation, are
            // used.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            global::Xamarin.FormsMaps.Init(this, savedInstanceState);
            FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true);
            Rg.Plugins.Popup.Popup.Init(this, savedInstanceState);
            Acr.UserDialogs.UserDialogs.Init(this);

            // The shared layout code works in device-independent units, not pixels.
            var metrics = Resources.DisplayMetrics;
            // Pixels divided by density. For example, 1080 pixels at density 3.0 gives a width of
            // 360, truncated to an int.
            App.ScreenWidth = (int)(metrics.WidthPixels / metrics.Density);
            App.ScreenHeight = (int)(metrics.HeightPixels / metrics.Density);

            // Shared code sends this message from StatusBarHelper with a bool; true adds the
            // translucent status flag and false clears it. The subscription is keyed on this
            // activity.
            MessagingCenter.Subscribe<StatusBarHelper, bool>(this, StatusBarHelper.TranslucentStatusChangeMessage, (sender, translucent) =>
            {
                if (translucent)
                {
                    Window.AddFlags(WindowManagerFlags.TranslucentStatus);
                }
                else
                {
                    Window.ClearFlags(WindowManagerFlags.TranslucentStatus);
                }
            });

            // Loaded last, so every Init above has run before App's constructor builds its pages.
            LoadApplication(new App());
        }

        public override void OnBackPressed()
        {
            // An open popup takes the back press; otherwise the normal back navigation runs.
            Rg.Plugins.Popup.Popup.SendBackPressed(base.OnBackPressed);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Essentials first resolves its own pending permission request, then the base handling
            // runs.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
