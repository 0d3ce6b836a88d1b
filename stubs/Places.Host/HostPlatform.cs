// Stand-in for the phone: the part of Xamarin.Forms' Android platform and device that Places needs
// to run headless on this machine. It is not the real platform; it draws nothing.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Places.Interfaces;
using Places.Services.Info;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Places.Host
{
    /// <summary>
    /// Starts the app as a platform does and "shows" its pages: each page shown is laid out on a
    /// phone-sized screen and gets Appearing, the page it covers gets Disappearing. Alerts and
    /// action sheets are printed and answered from Answers (default: the first button).
    /// </summary>
    public static class HostPlatform
    {
        /// <summary>
        /// Runs the Places app headless. Init fills in Xamarin.Forms' device hooks and registers
        /// the host services. Show and Hide then raise the page lifecycle events a platform would:
        /// Show sends Disappearing to the covered page, enables the new page's elements, lays it
        /// out at 360 x 640 and sends its Appearing, while Hide reverses that. Alerts and action
        /// sheets arrive through MessagingCenter and are answered from Answers, falling back to a
        /// default button. Each shown page, dialog and opened link is added to Log under a lock and
        /// printed.
        /// </summary>
        public const int ScreenWidth = 360;
        public const int ScreenHeight = 640;

        static bool _initialized;

        /// <summary>
        /// Button texts that answer the next alerts and action sheets, in order.
        /// </summary>
        public static ConcurrentQueue<string> Answers { get; } = new ConcurrentQueue<string>();

        /// <summary>
        /// Everything shown, in order: "page: X", "alert: title | message", "sheet: ...", "uri: ...".
        /// </summary>
        public static List<string> Log { get; } = new List<string>();

        public static void Init()
        {
            if (_initialized)
            {
                return;
            }
            _initialized = true;
            Device.PlatformServices = new HostPlatformServices();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.Info = new HostDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, HostSystemResources>();
            DependencyService.Register<IInfoService, HostInfoService>();
            DependencyService.Register<ISQLite, HostSQLite>();

            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(HostPlatform), Page.AlertSignalName, (page, args) =>
            {
                Print($"alert: {args.Title} | {args.Message}");
                var answer = NextAnswer(args.Accept ?? args.Cancel);
                args.SetResult(args.Accept != null && answer == args.Accept);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(HostPlatform), Page.ActionSheetSignalName, (page, args) =>
            {
                Print($"sheet: {args.Title} | {string.Join(", ", args.Buttons)}");
                args.SetResult(NextAnswer(args.Buttons.FirstOrDefault() ?? args.Cancel));
            });
            PopupNavigation.Instance.Pushed += (sender, e) => Show(e.Page, CurrentPage(skipPopups: true));
            PopupNavigation.Instance.Popped += (sender, e) => Hide(e.Page, CurrentPage(skipPopups: false));
        }

        /// <summary>
        /// Runs the app as the platform does: shows its MainPage, follows later page changes and
        /// sends Start.
        /// </summary>
        public static void Start(Application app)
        {
            Init();
            App.ScreenWidth = ScreenWidth;
            App.ScreenHeight = ScreenHeight;
            app.PropertyChanging += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage) && app.MainPage != null)
                {
                    app.MainPage.SendDisappearing();
                }
            };
            app.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    Show(app.MainPage, null);
                }
            };
            app.ModalPushed += (sender, e) =>
            {
                var stack = app.MainPage.Navigation.ModalStack.ToList();
                var index = stack.IndexOf(e.Modal);
                Show(e.Modal, index > 0 ? stack[index - 1] : app.MainPage);
            };
            app.ModalPopped += (sender, e) => Hide(e.Modal, CurrentPage(skipPopups: false));
            Show(app.MainPage, null);
            app.SendStart();
        }

        /// <summary>
        /// The page in front: the top popup, else the top modal page, else the main page.
        /// </summary>
        public static Page CurrentPage(bool skipPopups)
        {
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (!skipPopups && popup != null)
            {
                return popup;
            }
            var mainPage = Application.Current.MainPage;
            return mainPage.Navigation.ModalStack.LastOrDefault() ?? mainPage;
        }

        static void Show(Page page, Page covered)
        {
            covered?.SendDisappearing();
            Enable(page);
            page.DescendantAdded += (sender, e) => Enable(e.Element);
            page.Layout(new Rectangle(0, 0, ScreenWidth, ScreenHeight));
            if (page is TabbedPage tabs)
            {
                tabs.CurrentPageChanged -= OnTabChanged;
                tabs.CurrentPageChanged += OnTabChanged;
            }
            Print("page: " + Describe(page));
            page.SendAppearing();
        }

        static void Hide(Page page, Page uncovered)
        {
            page.SendDisappearing();
            Print("page: " + Describe(uncovered));
            uncovered.SendAppearing();
        }

        static void OnTabChanged(object sender, EventArgs e)
        {
            var tabs = (TabbedPage)sender;
            foreach (var child in tabs.Children.Where(c => c != tabs.CurrentPage))
            {
                child.SendDisappearing();
            }
            Print("page: " + Describe(tabs));
            tabs.CurrentPage.SendAppearing();
        }

        static string Describe(Page page)
        {
            return page is TabbedPage tabs ? $"{page.GetType().Name} ({tabs.CurrentPage?.GetType().Name})" : page.GetType().Name;
        }

        static void Enable(Element element)
        {
            if (element is VisualElement visual)
            {
                visual.IsPlatformEnabled = true;
            }
            foreach (var child in element.Descendants().OfType<VisualElement>())
            {
                child.IsPlatformEnabled = true;
            }
        }

        static string NextAnswer(string firstButton)
        {
            return Answers.TryDequeue(out var answer) ? answer : firstButton;
        }

        internal static void Print(string line)
        {
            lock (Log)
            {
                Log.Add(line);
            }
            Console.WriteLine(line);
        }
    }

    /// <summary>
    /// Device.PlatformServices as the Android platform gives them, on this machine's threads.
    /// </summary>
    class HostPlatformServices : IPlatformServices
    {
        static readonly HttpClient Http = new HttpClient();

        public bool IsInvokeRequired => false;

        /// <summary>
        /// Always Light, unlike Android, which follows the system theme.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Runs the action at once on the calling thread, unlike the Android platform, which posts
        /// it to the UI thread; IsInvokeRequired is likewise always false here.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action)
        {
            action();
        }

        public Ticker CreateTicker()
        {
            return new HostTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            var hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
            return string.Concat(hash.Select(b => b.ToString("x2")));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        /// <summary>
        /// Returns Color.Default for every name, unlike Android, which resolves named system
        /// colors.
        /// </summary>
        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await Http.GetAsync(uri, cancellationToken);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync(cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new HostStorage(Path.Combine(Path.GetTempPath(), "places-host-store"));
        }

        /// <summary>
        /// Only prints the link, where Android would hand it to another app to open.
        /// </summary>
        public void OpenUriAction(Uri uri)
        {
            HostPlatform.Print("uri: " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                if (!callback())
                {
                    timer.Dispose();
                }
            }, null, interval, interval);
        }

        public void QuitApplication()
        {
            Environment.Exit(0);
        }

        /// <summary>
        /// A view's own size as a phone would measure it: a line of text, or a 40 x 40 control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Unlike Android, nothing is measured: width is 8 units per character, so "Hello"
            // gives 40, capped by widthConstraint.
            var text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text;
            var width = string.IsNullOrEmpty(text) ? 40 : text.Length * 8;
            var size = new Size(Math.Min(width, widthConstraint), Math.Min(40, heightConstraint));
            return new SizeRequest(size);
        }
    }

    /// <summary>
    /// Drives Forms' animations at about 60 frames a second.
    /// </summary>
    class HostTicker : Ticker
    {
        Timer _timer;

        protected override void EnableTimer()
        {
            _timer = new Timer(_ => SendSignals(), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    /// <summary>
    /// The app's private storage (Forms keeps its image cache there): a folder on this machine.
    /// </summary>
    class HostStorage : IIsolatedStorageFile
    {
        readonly string _root;

        public HostStorage(string root)
        {
            _root = root;
            Directory.CreateDirectory(root);
        }

        string Full(string path) => Path.Combine(_root, path);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }
    }

    /// <summary>
    /// A 360 x 640 phone screen at 3 pixels a unit, held upright.
    /// </summary>
    class HostDeviceInfo : DeviceInfo
    {
        public HostDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(HostPlatform.ScreenWidth * ScalingFactor, HostPlatform.ScreenHeight * ScalingFactor);

        public override Size ScaledScreenSize => new Size(HostPlatform.ScreenWidth, HostPlatform.ScreenHeight);

        public override double ScalingFactor => 3;
    }

    class HostSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            // Empty, unlike the Android platform, which supplies its system styles here.
            return new ResourceDictionary();
        }
    }
}
