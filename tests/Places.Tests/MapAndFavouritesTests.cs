/*
 * Checks the map tab (pins, the list of events that end today with countdown and distance, the
 * favourite toggle), the favourites tab and the favourite upload when the app goes to sleep. Each
 * test signs in afresh; OpenMapAsync waits for the events tab to fill AppSettings.Places before it
 * shows the map. Rows are found by place id through the list's ItemsSource and its realized cells,
 * then toggled, tapped or deleted as a user does. Alerts are answered from HostPlatform.Answers
 * and host lines are read from a log mark. Some tests start a second API with their own data, or
 * change the static fallback location and put it back in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Places.Controls;
using Places.Models;
using Places.ViewModels;
using Places.Views;
using Places.Host;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace Places.Tests
{
    /// <summary>
    /// Belongs to the "App" collection, so it shares the one fixture with the other test classes.
    /// </summary>
    [Collection("App")]
    public class MapAndFavouritesTests
    {
        readonly AppFixture _app;

        public MapAndFavouritesTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public async Task MapTabPinsTheEventsAndListsTodaysWithCountdownDistanceAndFavouriteToggle()
        {
            var map = await OpenMapAsync(await _app.SignInAsync());
            var model = (CustomMapViewModel)map.BindingContext;

            // Ids are sorted before comparing, so the order of the pins does not matter.
            Assert.Equal(new[] { "p1", "p2", "p3", "p4", "p6" }, map.FindByName<CustomMap>("Map").CustomPins.Select(p => p.Id).OrderBy(id => id));
            Assert.Contains(map.Descendants().OfType<Label>(), l => l.Text == "Eventos que finalizan hoy");
            // Of the mapped events, only p2 and p4 end today in the fixture's data.
            Assert.Equal(new[] { "p2", "p4" }, model.PlacesToday.Select(p => p.Id).OrderBy(id => id));

            // p2 ends at 23:59 today, about 1.3 km from the fallback location (no GPS fix here).
            var row = Row(map, "p2");
            // The distance and the countdown fill in after the row appears, so both are polled.
            await AppFixture.WaitFor(() => Texts(row).Contains("Distancia: 1Km"));
            await AppFixture.WaitFor(() => Texts(row).Any(t => t != null && t.StartsWith("Finaliza en: ")));
            var first = Texts(row).First(t => t.StartsWith("Finaliza en: "));
            Assert.Matches(@"^Finaliza en: \d\d:\d\d:\d\d$", first);
            // The first countdown text must change within five seconds, which shows the timer
            // ticks.
            await AppFixture.WaitFor(() => !Texts(row).Contains(first), 5000);

            var place = model.PlacesToday.Single(p => p.Id == "p2");
            // Each tap flips Favorite on the same Place instance held in PlacesToday.
            AppFixture.Tap(row, v => v is ToggleButton);
            Assert.True(place.Favorite);
            AppFixture.Tap(row, v => v is ToggleButton);
            Assert.False(place.Favorite);
        }

        [Fact]
        public async Task MapReloadsTheEventsTabsFilteredPlacesWhenShownAgain()
        {
            var main = await _app.SignInAsync();
            var map = await OpenMapAsync(main);
            var model = (CustomMapViewModel)map.BindingContext;
            var events = AppFixture.ShowTab<PlacesSearch>(main);
            AppFixture.Tap(events, v => v is Image i && (i.Source as FileImageSource)?.File == "ic_filter");
            var popup = (FilterPopupPage)PopupNavigation.Instance.PopupStack.Last();
            // A confirmed threshold of 100 keeps p1 (320), p6 (210) and p2 (150) and drops p3 (75)
            // and p4 (40); of today's pair only p2 remains.
            popup.FindByName<Slider>("sliderGoing").Value = 100;
            AppFixture.Click(popup, "Filtrar");

            // Showing the map tab again makes it reload from the filtered places.
            AppFixture.ShowTab<MapView>(main);
            await AppFixture.WaitFor(() => !model.IsBusy && model.CustomPins.Count == 3 && model.PlacesToday.Count == 1);
            Assert.Equal(new[] { "p1", "p2", "p6" }, model.CustomPins.Select(p => p.Id).OrderBy(id => id));
            Assert.Equal(new[] { "p2" }, model.PlacesToday.Select(p => p.Id));
        }

        [Fact]
        public async Task FavouriteWithThirtyMinutesLeftShowsTheAlert()
        {
            // The extra ten seconds makes the remaining time still read as 30 minutes when the
            // check runs.
            var end = DateTime.Now.AddMinutes(30).AddSeconds(10);
            if (end.Date != DateTime.Today)
            {
                // Within ~31 minutes of midnight the event would not end today: not in the map's list.
                return;
            }
            // The second API's data puts p4's end at that moment; the user signs in against it.
            var main = await _app.SignInAsync(_app.StartApi(TestData.Build(end)));
            var mark = AppFixture.LogCount;

            var map = await OpenMapAsync(main);
            AppFixture.Tap(Row(map, "p4"), v => v is ToggleButton);

            // The wait is raised to 30 seconds; the expected line names p4's event.
            await AppFixture.WaitFor(() => AppFixture.PrintedSince(mark).Contains("alert: Favorito | Quedan 30 minutos para que finalice Cierre Feria Navideña"), 30000);
        }

        [Fact]
        public async Task FavouritesTabShowsEmptyLabelListsDeletesAfterConfirmAndOpensTheDetail()
        {
            var main = await _app.SignInAsync();
            // The favourites tab filters the places the events tab loaded, so those must be there
            // first.
            await AppFixture.WaitFor(() => AppSettings.Places != null);
            var favourites = AppFixture.ShowTab<FavoritesView>(main);
            var list = favourites.Descendants().OfType<ListView>().Single();
            // The empty label is found by its text and must be visible while the list has no rows.
            var empty = favourites.Descendants().OfType<Label>().Single(l => l.Text == "No hay eventos seleccionados");
            await AppFixture.WaitFor(() => Ids(list).Count == 0 && empty.IsVisible);

            var map = await OpenMapAsync(main);
            // Favourites are set from the map rows, then the favourites tab is shown again to list
            // them.
            AppFixture.Tap(Row(map, "p2"), v => v is ToggleButton);
            AppFixture.Tap(Row(map, "p4"), v => v is ToggleButton);
            AppFixture.ShowTab<FavoritesView>(main);
            await AppFixture.WaitFor(() => Ids(list).Count == 2 && !empty.IsVisible);

            var mark = AppFixture.LogCount;
            // "No" answers the confirmation, so p2 must stay.
            HostPlatform.Answers.Enqueue("No");
            Delete(list, "p2");
            Assert.Contains("alert: Favorito | Desea eliminar este favorito?", AppFixture.PrintedSince(mark));
            Assert.Equal(new[] { "p2", "p4" }, Ids(list));

            HostPlatform.Answers.Enqueue("Si");
            Delete(list, "p2");
            await AppFixture.WaitFor(() => Ids(list).SequenceEqual(new[] { "p4" }));
            // Deleting clears the flag on the stored place instead of removing the place from
            // AppSettings.Places.
            Assert.False(AppSettings.Places.Single(p => p.Id == "p2").Favorite);

            // Row 0 is now p4, the only favourite left.
            AppFixture.TapRow(list, 0);
            await AppFixture.WaitFor(() => main.Navigation.ModalStack.LastOrDefault() is PlaceView);
            Assert.Equal("p4", ((PlaceViewModel)main.Navigation.ModalStack.Last().BindingContext).Place.Id);
        }

        /// <summary>
        /// With no events near the events tab's point, the map searches around the device's
        /// position: here the fallback location, in Valparaíso.
        /// </summary>
        [Fact]
        public async Task MapTabSearchesAroundTheFallbackLocationWhenTheEventsTabFoundNone()
        {
            // This API holds only p5, far from Santiago, so the events tab finds nothing near its
            // point.
            var url = _app.StartApi(new
            {
                users = new[] { new { login = AppFixture.UserName, password = AppFixture.Password } },
                places = new[] { TestData.Place("p5", "Festival de Valparaíso", "Lejos de Santiago.", "Av. Brasil 1", -33.0472, -71.6127, new DateTime(2099, 12, 31), 500, 1200, 5) }
            });
            // The fallback location is set to p5's own coordinates; it is static, so finally puts
            // the default back for later tests.
            AppSettings.FallbackMapsLocation = "-33.0472,-71.6127";
            try
            {
                var main = await _app.SignInAsync(url);
                await AppFixture.WaitFor(() => AppSettings.Places != null);
                var model = (CustomMapViewModel)AppFixture.ShowTab<MapView>(main).BindingContext;
                await AppFixture.WaitFor(() => !model.IsBusy && model.CustomPins?.Count == 1);
                Assert.Equal("p5", model.CustomPins[0].Id);
            }
            finally
            {
                AppSettings.FallbackMapsLocation = AppSettings.DefaultFallbackMapsLocation;
            }
        }

        [Fact]
        public async Task GoingToTheBackgroundUploadsTheFavouriteIds()
        {
            // On LoginView, before any places were loaded, there is nothing to send.
            _app.Reset();
            // Going to sleep on LoginView with no places loaded must pass without error.
            _app.App.SendSleep();

            var map = await OpenMapAsync(await _app.SignInAsync());
            using (var http = new HttpClient())
            {
                // Reads the stored favourites back from the API with the signed-in user's token.
                // kept sorts and joins the ids, so "" means an empty list was stored.
                http.DefaultRequestHeaders.Add("Authorization", "Bearer " + AppSettings.User.Token.Id_token);
                Func<string> kept = () => string.Join(",", JObject.Parse(http.GetStringAsync(App.Settings.URL + "favouriteList").Result)["list"].Select(t => (string)t).OrderBy(id => id));

                // With no favourites it sends an empty list.
                _app.App.SendSleep();
                await AppFixture.WaitFor(() => kept() == "");

                AppFixture.Tap(Row(map, "p4"), v => v is ToggleButton);
                AppFixture.Tap(Row(map, "p2"), v => v is ToggleButton);
                _app.App.SendSleep();
                // p4 is tapped before p2, yet the ids come back sorted as "p2,p4".
                await AppFixture.WaitFor(() => kept() == "p2,p4");
            }
        }

        /// <summary>
        /// Waits for the events tab to load (the map then shows the same places), shows the map tab
        /// and waits for today's list.
        /// </summary>
        static async Task<MapView> OpenMapAsync(MainPage main)
        {
            await AppFixture.WaitFor(() => AppSettings.Places != null);
            var map = AppFixture.ShowTab<MapView>(main);
            var model = (CustomMapViewModel)map.BindingContext;
            // Two places end today and their distances arrive after the list does, so both are
            // waited for.
            await AppFixture.WaitFor(() => !model.IsBusy && model.PlacesToday.Count == 2 && model.PlacesToday.All(p => p.Distance != null));
            return map;
        }

        /// <summary>
        /// The view of the list row that shows the place with this id, as the list builds it.
        /// </summary>
        static View Row(Page page, string id)
        {
            var list = page.Descendants().OfType<ListView>().Single();
            // The index in ItemsSource matches the index in TemplatedItems. An unknown id gives
            // -1, and the lookup then throws.
            var index = ((IEnumerable<Place>)list.ItemsSource).ToList().FindIndex(p => p.Id == id);
            return ((ViewCell)list.TemplatedItems[index]).View;
        }

        static List<string> Ids(ListView list)
        {
            return ((IEnumerable<Place>)list.ItemsSource).Select(p => p.Id).ToList();
        }

        static List<string> Texts(View row)
        {
            // Null texts are kept, so callers must test for null before calling string methods.
            return row.Descendants().OfType<Label>().Select(l => l.Text).ToList();
        }

        /// <summary>
        /// Runs the row's "Eliminar" context action as a long press and a tap on it do.
        /// </summary>
        static void Delete(ListView list, string id)
        {
            // The id's index in ItemsSource selects the cell; Single fails unless exactly one
            // action is named "Eliminar".
            var item = ((ViewCell)list.TemplatedItems[Ids(list).IndexOf(id)]).ContextActions.Single(m => m.Text == "Eliminar");
            ((IMenuItemController)item).Activate();
        }
    }
}
