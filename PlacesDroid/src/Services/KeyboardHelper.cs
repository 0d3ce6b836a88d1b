using Android.App;
using Android.Content;
using Android.Views.InputMethods;
using Places.Utils;
using Xamarin.Forms;

[assembly: Dependency(typeof(Places.Droid.Services.KeyboardHelper))]
namespace Places.Droid.Services
{
    /// <summary>
    /// Android implementation of IKeyboardHelper: hides the soft keyboard of the current activity.
    /// </summary>
    public class KeyboardHelper : IKeyboardHelper
    {
        public void HideKeyboard()
        {
            // The activity given to Forms.Init (MainActivity); Xamarin.Essentials 0.11 keeps its
            // own current activity internal.
#pragma warning disable CS0618
            var activity = Forms.Context as Activity;
#pragma warning restore CS0618
            if (activity == null)
            {
                return;
            }

            var inputMethodManager = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
            var focused = activity.CurrentFocus;
            if (inputMethodManager != null && focused != null)
            {
                inputMethodManager.HideSoftInputFromWindow(focused.WindowToken, HideSoftInputFlags.None);
                focused.ClearFocus();
            }
        }
    }
}
