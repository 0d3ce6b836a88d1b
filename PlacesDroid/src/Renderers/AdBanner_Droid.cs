using Android.Content;
using Android.Gms.Ads;
using Places.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Places.Views.AdBanner), typeof(Places.Droid.Renderers.AdBanner_Droid))]
namespace Places.Droid.Renderers
{

    /// <summary>
    /// Hosts a Google Mobile Ads banner as the native control of a Forms view.
    /// </summary>
    public class AdBanner_Droid : ViewRenderer
    {
        // pass context with the constructor
        public AdBanner_Droid(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            // be sure to call the base class implementation
            base.OnElementChanged(e);

            try
            {
                // The AdView is created only once; later element changes keep the existing
                // control.
                if (Control == null)
                {
                    var adView = new AdView(Context)
                    {
                        AdSize = AdSize.Banner,
                        AdUnitId = "YOUR_AD_UNIT_ID"
                    };

                    // A default request with no extra options; loading starts here, before
                    // SetNativeControl attaches the view.
                    adView.LoadAd(new AdRequest.Builder().Build());

                    // be sure to set the native control using the SetNativeControl method
                    SetNativeControl(adView);

                }
            }
            catch (Exception)
            {
            }

        }
    }
}
