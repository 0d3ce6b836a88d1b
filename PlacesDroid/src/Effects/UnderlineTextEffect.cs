using Android.Graphics;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ResolutionGroupName("SmartHotel")]
[assembly: ExportEffect(typeof(Places.Droid.Effects.UnderlineTextEffect), "UnderlineTextEffect")]
namespace Places.Droid.Effects
{
    /// <summary>
    /// Underlines the text of a native TextView; exported as "SmartHotel.UnderlineTextEffect", the
    /// id the shared RoutingEffect asks for.
    /// </summary>
    public class UnderlineTextEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            var textView = Control as TextView;
            if (textView != null)
            {
                textView.PaintFlags |= PaintFlags.UnderlineText;
            }
        }

        protected override void OnDetached()
        {
            var textView = Control as TextView;
            if (textView != null)
            {
                textView.PaintFlags &= ~PaintFlags.UnderlineText;
            }
        }
    }
}
