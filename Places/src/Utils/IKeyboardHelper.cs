/*
 * Hides the on-screen keyboard; Android's KeyboardHelper implements it.
 */
namespace Places.Utils
{
    public interface IKeyboardHelper
    {
        void HideKeyboard();
    }
}
