/*
 * Keyboard return-key kinds; Default is the only value defined.
 */
namespace Places.Controls
{
    public enum KeyboardReturnType
    {
        Default
    }
}
