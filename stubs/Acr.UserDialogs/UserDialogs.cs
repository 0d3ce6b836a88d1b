// Stand-in for the Acr.UserDialogs package (not served here): action sheets shown through the current page's DisplayActionSheet.
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        /// <summary>
        /// Shows the sheet and runs the chosen option's action (or the cancel's). Disposing the
        /// result before an answer comes dismisses the sheet: no action runs then.
        /// </summary>
        IDisposable ActionSheet(ActionSheetConfig config);
    }

    public static class UserDialogs
    {
        static IUserDialogs _instance = new PageUserDialogs();

        public static IUserDialogs Instance
        {
            get { return _instance; }
            set { _instance = value ?? throw new ArgumentNullException(nameof(value)); }
        }
    }

    sealed class PageUserDialogs : IUserDialogs
    {
        public IDisposable ActionSheet(ActionSheetConfig config)
        {
            if (config == null)
            {
                throw new ArgumentNullException(nameof(config));
            }
            var sheet = new ShownSheet();
            if (Device.IsInvokeRequired)
            {
                Device.BeginInvokeOnMainThread(() => Show(config, sheet, CurrentPage()));
            }
            else
            {
                Show(config, sheet, CurrentPage());
            }
            return sheet;
        }

        static async void Show(ActionSheetConfig config, ShownSheet sheet, Page page)
        {
            if (sheet.IsDisposed)
            {
                return;
            }
            var options = config.Options.ToList();
            var answer = await page.DisplayActionSheet(
                config.Title,
                config.Cancel?.Text,
                null,
                options.Select(o => o.Text).ToArray());
            if (!sheet.Answer(answer))
            {
                return;
            }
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
        /// The page on screen: the top modal page if any, else MainPage; a tabbed or navigation
        /// page gives the page it currently shows.
        /// </summary>
        static Page CurrentPage()
        {
            var main = Application.Current?.MainPage
                ?? throw new InvalidOperationException("There is no page to show the action sheet on.");
            var modals = main.Navigation.ModalStack;
            var page = modals.Count > 0 ? modals[modals.Count - 1] : main;
            while (true)
            {
                if (page is TabbedPage tabbed && tabbed.CurrentPage != null)
                {
                    page = tabbed.CurrentPage;
                }
                else if (page is NavigationPage navigation && navigation.CurrentPage != null)
                {
                    page = navigation.CurrentPage;
                }
                else
                {
                    return page;
                }
            }
        }
    }

    /// <summary>
    /// One sheet on screen; holds its answer once given.
    /// </summary>
    sealed class ShownSheet : IDisposable
    {
        readonly object _gate = new object();

        public bool IsDisposed { get; private set; }

        public bool IsAnswered { get; private set; }

        public string AnswerText { get; private set; }

        public bool Answer(string text)
        {
            lock (_gate)
            {
                if (IsDisposed || IsAnswered)
                {
                    return false;
                }
                IsAnswered = true;
                AnswerText = text;
                return true;
            }
        }

        public void Dispose()
        {
            lock (_gate)
            {
                IsDisposed = true;
            }
        }
    }
}
