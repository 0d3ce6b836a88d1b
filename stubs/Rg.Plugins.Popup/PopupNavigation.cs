// Stand-in for the Rg.Plugins.Popup package (not served here): the popup stack; Pushed and Popped tell the host to show or hide a page.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigationEventArgs : EventArgs
    {
        public PopupNavigationEventArgs(PopupPage page)
        {
            Page = page;
        }

        public PopupPage Page { get; }
    }

    public interface IPopupNavigation
    {
        /// <summary>
        /// Raised after a page is added to the stack and before its OnAppearingAnimationEnd runs.
        /// </summary>
        event EventHandler<PopupNavigationEventArgs> Pushed;

        /// <summary>
        /// Raised after a page is taken off the stack.
        /// </summary>
        event EventHandler<PopupNavigationEventArgs> Popped;

        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);
    }

    public static class PopupNavigation
    {
        static readonly Lazy<IPopupNavigation> _instance = new Lazy<IPopupNavigation>(() => new PopupStackNavigation());

        public static IPopupNavigation Instance => _instance.Value;
    }

    sealed class PopupStackNavigation : IPopupNavigation
    {
        readonly List<PopupPage> _stack = new List<PopupPage>();
        readonly object _gate = new object();

        public event EventHandler<PopupNavigationEventArgs> Pushed;

        public event EventHandler<PopupNavigationEventArgs> Popped;

        public IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (_gate)
                {
                    return _stack.ToArray();
                }
            }
        }

        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            lock (_gate)
            {
                _stack.Add(page);
            }
            Pushed?.Invoke(this, new PopupNavigationEventArgs(page));
            await page.SendAppearingAnimationEnd();
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage page;
            lock (_gate)
            {
                page = _stack[_stack.Count - 1];
                _stack.RemoveAt(_stack.Count - 1);
            }
            Popped?.Invoke(this, new PopupNavigationEventArgs(page));
            return Task.CompletedTask;
        }
    }
}
