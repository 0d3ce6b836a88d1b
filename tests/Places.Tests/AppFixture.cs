using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json;
using Places.Host;
using Places.Views;
using PlacesApi;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Places.Tests
{
    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }

    /// <summary>
    /// Runs the app as the host does, once for all tests (its Locator builds once per process),
    /// against PlacesApi started on a free loopback port with the data below. The settings file
    /// lives in a fresh temporary folder and already holds a saved user when the app starts.
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        public const string UserName = "demo@places.cl";
        public const string Password = "demo1234";

        readonly List<WebApplication> _apis = new List<WebApplication>();

        public AppFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "places-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("PLACES_SETTINGS", Path.Combine(Folder, "settings.json"));
            ApiUrl = StartApi(TestData.Build(DateTime.Today.AddHours(23).AddMinutes(30)));

            new AppSettings { URL = ApiUrl, UserName = UserName, Password = Password };
            HostPlatform.Init();
            App = new App();
            HostPlatform.Start(App);
            StartPage = App.MainPage;
            StartUserName = StartPage.FindByName<Entry>("UsernameEntry")?.Text;
            StartPassword = StartPage.FindByName<Entry>("PasswordEntry")?.Text;
        }

        public string Folder { get; }
        public string ApiUrl { get; }
        public App App { get; }
        public Page StartPage { get; }
        public string StartUserName { get; }
        public string StartPassword { get; }

        /// <summary>
        /// Back to a signed-out app on LoginView, as after a log out, with nothing queued and the
        /// server URL on the fixture's API.
        /// </summary>
        public void Reset()
        {
            App.Settings.URL = ApiUrl;
            while (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAsync().Wait();
            }
            while (App.MainPage.Navigation.ModalStack.Count > 0)
            {
                App.MainPage.Navigation.PopModalAsync().Wait();
            }
            HostPlatform.Answers.Clear();
            AppSettings.User = null;
            AppSettings.UserRegister = null;
            AppSettings.Places = null;
            AppSettings.Invited = 0;
            AppSettings.Going = 0;
            AppSettings.IsDirty = false;
            App.MainPage = new LoginView();
        }

        /// <summary>
        /// Signs in through LoginView as a user does (against another API when url is given) and
        /// waits for MainPage.
        /// </summary>
        public async Task<MainPage> SignInAsync(string url = null)
        {
            Reset();
            if (url != null)
            {
                App.Settings.URL = url;
            }
            var login = App.MainPage;
            login.FindByName<Entry>("UsernameEntry").Text = UserName;
            login.FindByName<Entry>("PasswordEntry").Text = Password;
            Click(login, "INICIAR SESION");
            await WaitFor(() => App.MainPage is MainPage);
            return (MainPage)App.MainPage;
        }

        /// <summary>
        /// Shows a tab of MainPage as a tap on it does.
        /// </summary>
        public static T ShowTab<T>(MainPage main) where T : Page
        {
            var tab = main.Children.OfType<T>().Single();
            main.CurrentPage = tab;
            return tab;
        }

        public static void Click(Element root, string text)
        {
            var button = root.Descendants().OfType<Button>().First(b => b.Text == text);
            ((IButtonController)button).SendClicked();
        }

        /// <summary>
        /// Taps the first view under root that has a tap gesture and matches, as a finger does.
        /// </summary>
        public static void Tap(Element root, Func<View, bool> match)
        {
            var view = root.Descendants().OfType<View>().First(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any() && match(v));
            view.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(view);
        }

        /// <summary>
        /// Taps row index of the list as a finger does.
        /// </summary>
        public static void TapRow(ListView list, int index)
        {
            list.NotifyRowTapped(index, null);
        }

        public static string LastPrinted(string prefix)
        {
            lock (HostPlatform.Log)
            {
                return HostPlatform.Log.LastOrDefault(line => line.StartsWith(prefix));
            }
        }

        public static int LogCount
        {
            get
            {
                lock (HostPlatform.Log)
                {
                    return HostPlatform.Log.Count;
                }
            }
        }

        public static List<string> PrintedSince(int mark)
        {
            lock (HostPlatform.Log)
            {
                return HostPlatform.Log.Skip(mark).ToList();
            }
        }

        /// <summary>
        /// Waits until the condition holds; the app loads on background threads.
        /// </summary>
        public static async Task WaitFor(Func<bool> condition, int milliseconds = 10000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (true)
            {
                try
                {
                    if (condition())
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                }
                if (DateTime.UtcNow > until)
                {
                    throw new TimeoutException("The app did not get there in time.");
                }
                await Task.Delay(20);
            }
        }

        /// <summary>
        /// Starts PlacesApi on a free loopback port with this data; gives the app's base URL.
        /// </summary>
        public string StartApi(object data)
        {
            var dataPath = Path.Combine(Folder, $"data{_apis.Count}.json");
            File.WriteAllText(dataPath, JsonConvert.SerializeObject(data));
            var api = PlacesApiServer.Build(dataPath, "http://127.0.0.1:0");
            api.StartAsync().GetAwaiter().GetResult();
            _apis.Add(api);
            return api.Urls.First() + "/api/";
        }

        public void Dispose()
        {
            foreach (var api in _apis)
            {
                api.StopAsync().GetAwaiter().GetResult();
            }
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
