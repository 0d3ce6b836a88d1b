// Stand-in for the Rg.Plugins.Popup package (not served here): a page shown above the others on the popup stack.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty HasSystemPaddingProperty =
            BindableProperty.Create(nameof(HasSystemPadding), typeof(bool), typeof(PopupPage), true);

        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        public bool HasSystemPadding
        {
            get { return (bool)GetValue(HasSystemPaddingProperty); }
            set { SetValue(HasSystemPaddingProperty, value); }
        }

        public bool CloseWhenBackgroundIsClicked
        {
            get { return (bool)GetValue(CloseWhenBackgroundIsClickedProperty); }
            set { SetValue(CloseWhenBackgroundIsClickedProperty, value); }
        }

        /// <summary>
        /// Runs once the page is on the stack and shown (after its appearing animation on a phone).
        /// </summary>
        protected virtual Task OnAppearingAnimationEnd()
        {
            return Task.CompletedTask;
        }

        internal Task SendAppearingAnimationEnd()
        {
            return OnAppearingAnimationEnd() ?? Task.CompletedTask;
        }
    }
}
