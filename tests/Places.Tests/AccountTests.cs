/*
 * Tests that drive the app's sign-in, register, password recovery and More tab through its pages,
 * against the one shared AppFixture app. Each test either signs in or calls Reset, then fills
 * entries and clicks buttons by their text. It then checks the alerts written to the fixture's
 * printed output and the modal stack. Each test takes a LogCount mark just before its click, so
 * that only output printed after the mark counts. App.Settings, SecureStorage and AppSettings hold
 * state that carries from one test to the next, which is why every test starts by resetting or
 * signing in.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Places.Controls;
using Places.Menu;
using Places.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Places.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time and gives them the same fixture
    /// instance, which matters because they share the app and its static settings.
    /// </summary>
    [Collection("App")]
    public class AccountTests
    {
        readonly AppFixture _app;

        public AccountTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Only output after mark is searched, so an alert left by an earlier test cannot satisfy
        /// the wait; the line looks like "alert: Validación | message".
        /// </summary>
        static Task WaitForAlert(int mark, string alert)
        {
            return AppFixture.WaitFor(() => AppFixture.PrintedSince(mark).Contains("alert: " + alert));
        }

        [Fact]
        public async Task SignInOpensMainPageAndSavesTheUser()
        {
            var main = await _app.SignInAsync();

            // The main page's tabs, in this order: search, map, favorites, more.
            Assert.Equal(new[] { typeof(PlacesSearch), typeof(MapView), typeof(FavoritesView), typeof(MoreView) }, main.Children.Select(c => c.GetType()));
            Assert.Equal(AppFixture.UserName, App.Settings.UserName);
            // Signing in keeps the password in SecureStorage under the key "Password".
            Assert.Equal(AppFixture.Password, await SecureStorage.GetAsync("Password"));
            Assert.False(string.IsNullOrEmpty(AppSettings.User.Token.Id_token));
        }

        [Theory]
        [InlineData(AppFixture.UserName, "wrong", "El correo electrónico y la contraseña son incorrectos.")]
        [InlineData(AppFixture.UserName, "", "El correo electrónico y la contraseña son requeridos.")]
        public async Task SignInRefusalsShowTheirAlert(string userName, string password, string message)
        {
            _app.Reset();
            var login = _app.App.MainPage;
            login.FindByName<Entry>("UsernameEntry").Text = userName;
            login.FindByName<Entry>("PasswordEntry").Text = password;
            // The mark is taken before the click, so the wait below only sees what this click
            // printed.
            var mark = AppFixture.LogCount;

            AppFixture.Click(login, "INICIAR SESION");

            await WaitForAlert(mark, "Validación | " + message);
            Assert.Same(login, _app.App.MainPage);
            // An empty field is refused before the server is asked, so no user is kept.
            Assert.Equal(password != "" && userName != "", AppSettings.User != null);
        }

        static RegisterView OpenRegister(Page login)
        {
            AppFixture.Click(login, "Crear cuenta nueva");
            // The register page is pushed modally, so it is the last page on the login page's
            // modal stack.
            return (RegisterView)login.Navigation.ModalStack.Last();
        }

        static void FillRegister(Page page, string email, string phone, string password, string rePassword)
        {
            page.FindByName<Entry>("EmailEntry").Text = email;
            page.FindByName<Entry>("NameEntry").Text = "Ana";
            page.FindByName<Entry>("LastNameEntry").Text = "Pérez";
            page.FindByName<Entry>("MobilePhoneEntry").Text = phone;
            page.FindByName<Entry>("PasswordEntry").Text = password;
            page.FindByName<Entry>("RePasswordEntry").Text = rePassword;
        }

        [Fact]
        public async Task RegisterCreatesTheAccountAndCloses()
        {
            _app.Reset();
            var login = _app.App.MainPage;
            // The :N format gives 32 hex digits with no dashes, so each run registers an address
            // no earlier run has used, and the server does not refuse it as already registered.
            var email = $"ana{Guid.NewGuid():N}@places.cl";
            var register = OpenRegister(login);
            FillRegister(register, email, "+56911112222", "clave123", "clave123");
            var mark = AppFixture.LogCount;

            AppFixture.Click(register, "Crear cuenta");

            await WaitForAlert(mark, "Cuenta | Cuenta creada satisfactoriamente. Por favor revise su correo electrónico y active su cuenta");
            // A successful register closes its modal and fills the login page's user entry with
            // the new address; signing in with it must then reach MainPage.
            await AppFixture.WaitFor(() => login.Navigation.ModalStack.Count == 0);
            Assert.Equal(email, login.FindByName<Entry>("UsernameEntry").Text);
            login.FindByName<Entry>("PasswordEntry").Text = "clave123";
            AppFixture.Click(login, "INICIAR SESION");
            await AppFixture.WaitFor(() => _app.App.MainPage is MainPage);
        }

        /// <summary>
        /// Each row breaks one rule, and the alert shown is that rule's message. The trailing dot
        /// makes the first address invalid, and the last row reuses the fixture's existing account.
        /// </summary>
        [Theory]
        [InlineData("ana@places.cl.", "+56911112222", "clave123", "clave123", "Debe ser un correo electrónico válido")]
        [InlineData("ana@places.cl", "", "clave123", "clave123", "El móvil es requerido")]
        [InlineData("ana@places.cl", "+56911112222", "clave123", "", "Re-contraseña es requerida")]
        [InlineData("ana@places.cl", "+56911112222", "clave123", "clave124", "Las contraseñas son diferentes")]
        [InlineData(AppFixture.UserName, "+56911112222", "clave123", "clave123", "El correo electrónico ya está registrado")]
        public async Task RegisterRefusalsShowTheFirstMessage(string email, string phone, string password, string rePassword, string message)
        {
            _app.Reset();
            var register = OpenRegister(_app.App.MainPage);
            FillRegister(register, email, phone, password, rePassword);
            var mark = AppFixture.LogCount;

            AppFixture.Click(register, "Crear cuenta");

            await WaitForAlert(mark, "Validación | " + message);
            // A refused register stays open on the modal stack.
            Assert.Contains(register, _app.App.MainPage.Navigation.ModalStack);
        }

        [Theory]
        [InlineData(AppFixture.UserName, "Cuenta | Por favor revise su correo electrónico para recuperar su contraseña")]
        [InlineData("", "Validación | El correo electrónico es requerido")]
        [InlineData("demo@places", "Validación | Debe ser un correo electrónico válido")]
        [InlineData("nadie@places.cl", "Validación | El correo electrónico no está registrado")]
        public async Task RecoveryAnswersEachEmail(string email, string alert)
        {
            _app.Reset();
            var login = _app.App.MainPage;
            // Recovery is opened by tapping a label, not by clicking a button.
            AppFixture.Tap(login, v => v is Label label && label.Text == "Recuperar contraseña");
            var recovery = (RecoveryView)login.Navigation.ModalStack.Last();
            recovery.FindByName<Entry>("EmailEntry").Text = email;
            var mark = AppFixture.LogCount;

            AppFixture.Click(recovery, "Recuperar");

            await WaitForAlert(mark, alert);
            // Only a sent recovery mail closes the page.
            await AppFixture.WaitFor(() => login.Navigation.ModalStack.Contains(recovery) == alert.StartsWith("Validación"));
        }

        [Fact]
        public async Task MoreTabShowsTheUserSavesTheUrlAndLogsOut()
        {
            var main = await _app.SignInAsync();
            var more = AppFixture.ShowTab<MoreView>(main);
            var menu = more.FindByName<MenuListView>("menu");
            var items = ((MenuListData)menu.ItemsSource).ToList();
            Assert.Equal(new[] { "Usuario", "Mapa de zonas", "Cerrar sesión" }, items.Select(i => i.Title));
            Assert.Contains(more.Descendants().OfType<Label>(), l => l.Text == "Version: 1.0.0");

            // The tab loads the account as it appears; the user page shows what it loaded.
            await AppFixture.WaitFor(() => AppSettings.UserRegister != null);
            // Selecting the first item, "Usuario", pushes the UserInfo page modally.
            menu.SelectedItem = items[0];
            var info = (UserInfo)main.Navigation.ModalStack.Last();
            var fields = info.Descendants().OfType<ExtendedEntryGray>().ToList();
            // The fields are filled after the page appears, so the test waits for the name before
            // it reads them.
            await AppFixture.WaitFor(() => fields[0].Text == "Camila Rojas");
            // Field order: full name, email, mobile phone, then the API url.
            Assert.Equal(new[] { "Camila Rojas", AppFixture.UserName, "+56912345678", _app.ApiUrl }, fields.Select(f => f.Text));

            // The new url names the same loopback server but is a different string, so the check
            // after saving can tell it from the old value.
            var url = _app.ApiUrl.Replace("127.0.0.1", "localhost");
            info.FindByName<Entry>("UrlEntry").Text = url;
            // The close control is a Grid holding a "CERRAR" label; closing the page stores the
            // edited url in App.Settings.URL.
            AppFixture.Tap(info, v => v is Grid grid && grid.Children.OfType<Label>().Any(l => l.Text == "CERRAR"));
            await AppFixture.WaitFor(() => main.Navigation.ModalStack.Count == 0);
            Assert.Equal(url, App.Settings.URL);

            // The third item, "Cerrar sesión", returns to LoginView and clears both the user and
            // the loaded account.
            menu.SelectedItem = items[2];
            Assert.IsType<LoginView>(_app.App.MainPage);
            Assert.Null(AppSettings.User);
            Assert.Null(AppSettings.UserRegister);
        }
    }
}
