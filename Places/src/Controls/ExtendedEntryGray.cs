using Xamarin.Forms;

namespace Places.Controls
{
    /// <summary>
    /// ExtendedEntry for light backgrounds: gray line, purple while focused.
    /// </summary>
    public class ExtendedEntryGray : ExtendedEntry
    {
        protected override Color LineColor => Color.FromHex("#7A7A7A");
        protected override Color FocusLineColor => Color.FromHex("#865FC5");
    }
}
