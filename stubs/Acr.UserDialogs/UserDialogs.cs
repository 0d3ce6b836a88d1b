// Stand-in for the Acr.UserDialogs package (not served here): action sheets shown through the current page's DisplayActionSheet.
using System.Linq;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        /// <summary>
        /// Shows the sheet and runs the chosen option's action (or the cancel's).
        /// </summary>
        void ActionSheet(ActionSheetConfig config);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; } = new PageUserDialogs();
    }

    sealed class PageUserDialogs : IUserDialogs
    {
        public void ActionSheet(ActionSheetConfig config)
        {
            Device.BeginInvokeOnMainThread(() => Show(config));
        }

        static async void Show(ActionSheetConfig config)
        {
            var options = config.Options.ToList();
            var answer = await CurrentPage().DisplayActionSheet(config.Title, config.Cancel?.Text, null, options.Select(o => o.Text).ToArray());
            var chosen = options.FirstOrDefault(o => o.Text == answer);
            if (chosen != null)
            {
                chosen.Action?.Invoke();
            }
            else
            {
                // Any other answer (the cancel button, or the sheet dismissed) is a cancel.
                config.Cancel?.Action?.Invoke();
            }
        }

        /// <summary>
        /// The page on screen: the top modal page if any, else MainPage, or the tab it shows.
        /// </summary>
        static Page CurrentPage()
        {
            var main = Application.Current.MainPage;
            var page = main.Navigation.ModalStack.LastOrDefault() ?? main;
            return (page as TabbedPage)?.CurrentPage ?? page;
        }
    }
}
