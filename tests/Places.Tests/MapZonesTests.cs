/*
 * Checks the map zones page opened from the More menu: zone squares, event circles, the
 * popular-times chart and the communes, then the hour slider, the date popup and the communes tab,
 * plus ColorMap's level colours. OpenZonesAsync signs in, selects the menu item, waits for the
 * modal page and then for the first load, taken as done once ChartData is set and the model is not
 * busy. Zone levels are read in the order of the map's ShapeCoordinates. Moving the slider,
 * picking a date or tapping a commune each starts a reload that the tests poll with WaitFor.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microcharts;
using Microcharts.Forms;
using Places.Controls;
using Places.Models;
using Places.ViewModels;
using Places.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xunit;

namespace Places.Tests
{
    /// <summary>
    /// Map zones, opened from the More menu: the first centred load (zone squares, event circles,
    /// popular-times chart, communes), the hour slider, the date popup and the communes tab.
    /// </summary>
    [Collection("App")]
    public class MapZonesTests
    {
        readonly AppFixture _app;

        public MapZonesTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Signs in (on another API when url is given), picks "Mapa de zonas" in the More menu and
        /// waits for the first load.
        /// </summary>
        async Task<MapZonesView> OpenZonesAsync(string url = null)
        {
            var main = await _app.SignInAsync(url);
            var more = AppFixture.ShowTab<MoreView>(main);
            var menu = more.FindByName<MenuListView>("menu");
            // Setting SelectedItem stands for a tap on the menu row.
            menu.SelectedItem = ((Places.Menu.MenuListData)menu.ItemsSource).Single(i => i.Title == "Mapa de zonas");
            await AppFixture.WaitFor(() => _app.App.MainPage.Navigation.ModalStack.LastOrDefault() is MapZonesView);
            var page = (MapZonesView)_app.App.MainPage.Navigation.ModalStack.Last();
            var model = Model(page);
            // ChartData comes last in the first load, so this wait also covers the zones and
            // communes.
            await AppFixture.WaitFor(() => model.ChartData != null && !model.IsBusy);
            return page;
        }

        static MapZonesViewModel Model(Page page)
        {
            return (MapZonesViewModel)page.BindingContext;
        }

        static CustomMapPolygon Map(Page page)
        {
            return page.FindByName<CustomMapPolygon>("Map");
        }

        static int[] Levels(Page page)
        {
            // Levels come in shape order, and the tests compare whole sequences, so that order
            // matters.
            return Map(page).ShapeCoordinates.Select(s => s.Level).ToArray();
        }

        /// <summary>
        /// The time shown after the caption "Inicial: " or "Fin:".
        /// </summary>
        static string TimeAfter(Page page, string caption)
        {
            // The caption and its value share a StackLayout, with the value as its last label.
            var label = page.Descendants().OfType<Label>().First(l => l.Text == caption);
            return ((StackLayout)label.Parent).Children.OfType<Label>().Last().Text;
        }

        [Fact]
        public async Task OpeningCentresTheMapAndLoadsZonesEventsChartAndCommunes()
        {
            var page = await OpenZonesAsync();

            var map = Map(page);
            // Opening centres the map on these exact coordinates.
            Assert.Equal(new Position(-33.321101, -70.837450), map.VisibleRegion.Center);
            // Today 00:00-01:00: z1, z3 and z4 have readings; z2 has none at that hour.
            Assert.Equal(new[] { 2, 1, 5 }, Levels(page));
            // z1: p1 (-33.3161, -70.8424), p2 (-33.3211, -70.8374).
            Assert.Equal(new[]
            {
                new Position(-33.3161, -70.8424), new Position(-33.3161, -70.8374),
                new Position(-33.3211, -70.8374), new Position(-33.3211, -70.8424)
            }, map.ShapeCoordinates.First().Positions);
            // A single circle is drawn, for p6, at level 3 with radius 250.
            var circle = Assert.Single(map.CustomPins);
            Assert.Equal("p6", circle.PlaceData.Id);
            Assert.Equal(3, circle.Level);
            Assert.Equal(250, circle.Radius);
            var chart = Assert.IsType<LineChart>(page.FindByName<ChartView>("chartView").Chart);
            Assert.Equal(new[] { "12 AM", "8", "10", "18", "19", "21" }, chart.Entries.Select(e => e.Label));
            Assert.Equal(new[] { 5f, 3, 3, 4, 5, 3 }, chart.Entries.Select(e => e.Value));
            // The first entry has value 5, and its colour matches ColorMap's colour for level 5,
            // (255, 0, 0).
            Assert.Equal(new SkiaSharp.SKColor(255, 0, 0), chart.Entries.First().Color);
            // The range layout is visible once the first load is done.
            Assert.True(page.FindByName<StackLayout>("layoutRangeMap").IsVisible);
            Assert.Equal(new[] { "Pudahuel", "Quilicura" }, Model(page).Communes.Select(c => c.name));
        }

        [Fact]
        public async Task SliderSnapsToTheHourShowsTheWindowAndReloadsOnceAfterTheLastMove()
        {
            var page = await OpenZonesAsync();
            var model = Model(page);
            var loads = 0;
            // Counts each switch into busy; Interlocked is used because the handler can run on a
            // background thread.
            model.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "IsBusy" && model.IsBusy)
                {
                    Interlocked.Increment(ref loads);
                }
            };
            var slider = page.FindByName<StackLayout>("layoutGeneral").Descendants().OfType<Slider>().Single();

            // Two quick moves: 5.4 would snap to 5 and 7.6 snaps to 8, and only the last move
            // should cause a load.
            slider.Value = 5.4;
            slider.Value = 7.6;

            Assert.Equal(8, slider.Value);
            // The window runs from the snapped hour to the next one, here 8:00 to 9:00.
            Assert.Equal("8:00 AM", TimeAfter(page, "Inicial: "));
            Assert.Equal("9:00 AM", TimeAfter(page, "Fin:"));
            // 08:00-09:00: z1, z2 and z4 have readings.
            await AppFixture.WaitFor(() => !model.IsBusy && Levels(page).SequenceEqual(new[] { 3, 1, 2 }));
            // Exactly one load proves the move to 5.4 did not start its own.
            Assert.Equal(1, loads);
        }

        /// <summary>
        /// The last hour's window ends at 23:59:59, not at the next hour.
        /// </summary>
        [Fact]
        public async Task SliderAtTheLastHourLoadsThatHoursReadings()
        {
            // The API holds one zone, with a reading only at hour 23, level 4.
            var url = _app.StartApi(new
            {
                users = new[] { new { login = AppFixture.UserName, password = AppFixture.Password } },
                zones = new[] { new { id = "z23", p1 = new[] { -33.3161, -70.8424 }, p2 = new[] { -33.3211, -70.8374 }, readings = new[] { new { hour = 23, level = 4 } } } }
            });
            var page = await OpenZonesAsync(url);
            var model = Model(page);
            var slider = page.FindByName<StackLayout>("layoutGeneral").Descendants().OfType<Slider>().Single();

            slider.Value = 23;

            // At hour 23 the end of the window is written as "23:59PM".
            Assert.Equal("23:59PM", TimeAfter(page, "Fin:"));
            await AppFixture.WaitFor(() => !model.IsBusy && Levels(page).SequenceEqual(new[] { 4 }));
        }

        [Fact]
        public async Task CalendarPopupReloadsForTheChosenDate()
        {
            var page = await OpenZonesAsync();
            var model = Model(page);

            // The first tappable image on the page is the calendar icon.
            AppFixture.Tap(page, v => v is Image);
            await AppFixture.WaitFor(() => PopupNavigation.Instance.PopupStack.LastOrDefault() is CalendarPopup);
            var popup = PopupNavigation.Instance.PopupStack.Last();
            popup.FindByName<Xamarin.Forms.DatePicker>("datePicker").Date = new DateTime(2019, 12, 31);
            AppFixture.Click(popup, "Aceptar");

            // The event p6 starts in 2020, so that day has the zones' squares and no circle.
            await AppFixture.WaitFor(() => !model.IsBusy && model.Communes != null && !Map(page).CustomPins.Any());
            // After "Aceptar" the popup is gone and the model's Start holds the chosen date.
            Assert.Empty(PopupNavigation.Instance.PopupStack);
            Assert.Equal(new DateTime(2019, 12, 31), model.Start);
            // The zones show the same levels as on opening.
            Assert.Equal(new[] { 2, 1, 5 }, Levels(page));
        }

        [Fact]
        public async Task CommunesTabListsTheCommunesAndATapCentresTheMapOnOne()
        {
            var page = await OpenZonesAsync();
            var txtCommunes = page.FindByName<Label>("txtCommunes");

            // A tap on the communes label switches from the general layout to the communes layout.
            AppFixture.Tap(page, v => v == txtCommunes);

            Assert.True(page.FindByName<StackLayout>("layoutCommunes").IsVisible);
            Assert.False(page.FindByName<StackLayout>("layoutGeneral").IsVisible);
            var list = page.FindByName<ListView>("listCommunes");
            // Each commune row holds a single label with the commune's name.
            var names = list.TemplatedItems.Select(cell => ((ViewCell)cell).View.Descendants().OfType<Label>().Single().Text);
            Assert.Equal(new[] { "Pudahuel", "Quilicura" }, names);

            // Row 1 is Quilicura.
            AppFixture.TapRow(list, 1);

            // The map moves to the commune's centre at once, before the reload finishes.
            Assert.Equal(new Position(-33.36, -70.73), Map(page).VisibleRegion.Center);
            // No zone cell nor event lies around Quilicura's centre.
            await AppFixture.WaitFor(() => !Model(page).IsBusy && !Map(page).CustomPins.Any() && !Map(page).ShapeCoordinates.Any());
        }

        [Fact]
        public void LevelColoursRunFromGreenThroughYellowToRedAndClampOutOfRange()
        {
            // Packs the red, green and blue parts for a level, so each level can be checked in one
            // comparison.
            int[] Rgb(int level) => new[] { ColorMap.Red(level), ColorMap.Green(level), ColorMap.Blue(level) };

            Assert.Equal(new[] { 0, 255, 0 }, Rgb(1));
            // Levels 2 and 4 use 128 for the channel that changes, halfway between the colours on
            // either side.
            Assert.Equal(new[] { 128, 255, 0 }, Rgb(2));
            Assert.Equal(new[] { 255, 255, 0 }, Rgb(3));
            Assert.Equal(new[] { 255, 128, 0 }, Rgb(4));
            Assert.Equal(new[] { 255, 0, 0 }, Rgb(5));
            // Levels outside 1 to 5 are clamped: 0 colours like 1 and 9 like 5.
            Assert.Equal(Rgb(1), Rgb(0));
            Assert.Equal(Rgb(5), Rgb(9));
        }
    }
}
