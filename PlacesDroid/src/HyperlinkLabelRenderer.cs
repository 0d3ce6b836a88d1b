/*
 * Runs Android Linkify over a Forms label's native TextView on first attach, so recognised web
 * links, emails and phone numbers become tappable.
 */
using Android.Text.Util;

using System.Linq;

using Xamarin.Forms.Platform.Android;

namespace Places.Droid
{
    public class HyperlinkLabelRenderer : LabelRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement == null)
            {
                Linkify.AddLinks(Control, MatchOptions.All);
            }
        }
    }
}
