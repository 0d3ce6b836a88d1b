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
            var activity = Xamarin.Essentials.Platform.CurrentActivity;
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
