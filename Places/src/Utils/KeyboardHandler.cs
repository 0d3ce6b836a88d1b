/*
 * Asks the platform's IKeyboardHelper, obtained through DependencyService, to hide the soft
 * keyboard, and swallows any exception so callers never see a failure.
 */
using System;
using Xamarin.Forms;
namespace Places.Utils
{
    public class KeyboardHandler 
    {
        public static void HideKeyboard()
        {
            try
            {
                DependencyService.Get<IKeyboardHelper>().HideKeyboard();
            }
            catch (Exception)
            {
            }
        }
    }
}
