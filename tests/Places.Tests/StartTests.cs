/*
 * Two start-up checks run against the shared app fixture. The first reads what the fixture
 * recorded when the app launched: the first page and the credentials shown on it. The second
 * resets the app, then builds every page, popup, item template and custom control one after
 * another, and requires each to come out with content.
 */
using System;
using System.Linq;
using Places.Controls;
using Places.Models;
using Places.ViewModels;
using Places.Views;
using Places.Views.Templates;
using Xamarin.Forms;
using Xunit;

namespace Places.Tests
{
    /// <summary>
    /// Test classes in the same xUnit collection share one AppFixture instance, and their tests do
    /// not run in parallel with each other, so the app state is never touched by two tests at once.
    /// </summary>
    [Collection("App")]
    public class StartTests
    {
        readonly AppFixture _app;

        public StartTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void AppStartsOnLoginViewFilledFromTheSavedUser()
        {
            // No Reset comes first, so these checks see the fixture's start-time values. The field
            // values must match the fixture's own UserName and Password constants.
            Assert.IsType<LoginView>(_app.StartPage);
            Assert.Equal(AppFixture.UserName, _app.StartUserName);
            Assert.Equal(AppFixture.Password, _app.StartPassword);
        }

        /// <summary>
        /// Each page, popup, template and control builds from its XAML with every resource found.
        /// </summary>
        [Fact]
        public void EveryViewBuildsItsXaml()
        {
            _app.Reset();
            // PlaceView takes a place in its constructor. Location is a latitude/longitude pair,
            // and EndDate is today.
            var place = new Place { Name = "Feria", Address = "Plaza Ñuñoa", Location = new[] { -33.45, -70.59 }, EndDate = DateTime.Today };
            var zones = new MapZonesViewModel();
            // Each view is wrapped in a factory, so it is built inside the loop. A constructor or
            // XAML load that throws fails the test right there.
            Func<Element>[] views =
            {
                () => new LoginView(), () => new RegisterView(), () => new RecoveryView(), () => new MainPage(),
                () => new PlaceView(place), () => new UserInfo(), () => new MapZonesView(),
                () => new FilterPopupPage(new PlacesSearchViewModel()), () => new CalendarPopup(zones),
                () => new PlaceItemTemplate(), () => new PlaceItemCountDownTemplate(), () => new PlaceItemFavoriteTemplate(),
                () => new CommunesItemTemplate(), () => new Places.Controls.DatePicker(), () => new DatePickerDropDown(),
                () => new DropDownList_View(), () => new DropDown_View()
            };

            foreach (var view in views)
            {
                var element = view();
                // A view whose XAML produced no children fails here, even if its constructor
                // returned normally.
                Assert.NotEmpty(element.Descendants());
            }
        }
    }
}
