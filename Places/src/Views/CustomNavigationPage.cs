using Places.Utils;
using Xamarin.Forms;

namespace Places.Views
{
    /// <summary>
    /// Navigation page whose bar text takes the colour a page sets through
    /// NavigationBarAttachedProperty.
    /// </summary>
    public class CustomNavigationPage : NavigationPage
    {
        public CustomNavigationPage(Page root) : base(root)
        {
        }

        public void ApplyNavigationTextColor(Page targetPage)
        {
            BarTextColor = NavigationBarAttachedProperty.GetTextColor(targetPage);
        }
    }
}
