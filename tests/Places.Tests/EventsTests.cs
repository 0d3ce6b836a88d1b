/*
 * Drives the events tab and the place detail through the one running app the fixture starts,
 * signing in afresh in each test through SignInAsync, which first clears popups, modal pages,
 * queued answers and the static AppSettings state. Helpers find controls by type, icon file or
 * caption, then click, tap or set values as a user does, and poll with WaitFor because the app
 * loads on background threads. Choices for sheets and alerts come from HostPlatform.Answers and
 * must be queued before the tap that shows them. Printed host lines are read from a LogCount mark,
 * so an assertion only sees lines written after its own action.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Places.Host;
using Places.Models;
using Places.ViewModels;
using Places.Views;
using Places.Views.Templates;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Places.Tests
{
    /// <summary>
    /// The events tab (PlacesSearch) and the place detail (PlaceView), as the host shows them.
    /// The API's nearby places, in its order (confirmed, highest first): p1 320/900, p6 210/380,
    /// p2 150/400, p3 75/210, p4 40/95 (confirmed/interested); p5 is too far away.
    /// </summary>
    [Collection("App")]
    public class EventsTests
    {
        /// <summary>
        /// Shared by every class in the "App" collection, so the static settings and the host log
        /// carry over between tests; each test starts again from a sign-in.
        /// </summary>
        readonly AppFixture _app;

        public EventsTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Waits until the view model has a count and is no longer busy, so the list holds the
        /// finished first load before any assertion reads it.
        /// </summary>
        async Task<(PlacesSearch Page, PlacesSearchViewModel Model)> OpenEventsAsync()
        {
            var main = await _app.SignInAsync();
            var page = AppFixture.ShowTab<PlacesSearch>(main);
            var model = (PlacesSearchViewModel)page.BindingContext;
            await AppFixture.WaitFor(() => model.CountPlaces != null && !model.IsBusy);
            return (page, model);
        }

        static ListView List(Page page)
        {
            // Single fails if the page ever holds a second ListView, so a helper never reads the
            // wrong list.
            return page.Descendants().OfType<ListView>().Single();
        }

        static string[] Shown(Page page)
        {
            // Reads ids from ItemsSource, the collection the list is bound to, so the order is the
            // model's current sort and filter and not the order of rendered cells.
            return ((IEnumerable<Place>)List(page).ItemsSource).Select(p => p.Id).ToArray();
        }

        static string CountLabel(Page page)
        {
            // Single fails when no label, or more than one label, starts with "Total:".
            return page.Descendants().OfType<Label>().Select(l => l.Text).Single(t => t != null && t.StartsWith("Total:"));
        }

        static void TapIcon(Page page, string icon)
        {
            // Matches on the image's file name, such as "ic_filter", "ic_sort" or "sync";
            // AppFixture.Tap only considers views that have a tap gesture.
            AppFixture.Tap(page, v => v is Image image && image.Source is FileImageSource file && file.File == icon);
        }

        static async Task<FilterPopupPage> OpenFilterAsync(Page page)
        {
            TapIcon(page, "ic_filter");
            // The popup appears asynchronously, so this polls until the top of the popup stack is
            // a FilterPopupPage.
            await AppFixture.WaitFor(() => PopupNavigation.Instance.PopupStack.LastOrDefault() is FilterPopupPage);
            return (FilterPopupPage)PopupNavigation.Instance.PopupStack.Last();
        }

        static async Task ApplyFilterAsync(FilterPopupPage popup, double interested, double confirmed)
        {
            // Both sliders are set before "Filtrar" is clicked; an empty popup stack afterwards is
            // the sign that the filter ran.
            popup.FindByName<Slider>("sliderInvited").Value = interested;
            popup.FindByName<Slider>("sliderGoing").Value = confirmed;
            AppFixture.Click(popup, "Filtrar");
            await AppFixture.WaitFor(() => PopupNavigation.Instance.PopupStack.Count == 0);
        }

        static async Task SearchAsync(Page page, string text, params string[] expected)
        {
            // Setting Text stands for typing. The wait also compares order, so expected must list
            // ids in the list's current order.
            page.Descendants().OfType<SearchBar>().Single().Text = text;
            await AppFixture.WaitFor(() => Shown(page).SequenceEqual(expected));
        }

        [Fact]
        public async Task EventsTabListsTheNearbyPlacesWithCountAndDateRange()
        {
            var (page, _) = await OpenEventsAsync();

            // The API's order, highest confirmed first: 320, 210, 150, 75, 40.
            Assert.Equal(new[] { "p1", "p6", "p2", "p3", "p4" }, Shown(page));
            Assert.Equal("Total: 5 eventos", CountLabel(page));
            var texts = page.Descendants().OfType<Label>().Select(l => l.Text).ToList();
            // The date range runs from today to seven days later, both written as "ddd, MMM dd" in
            // the current culture.
            Assert.Contains(string.Format("{0:ddd, MMM dd}", DateTime.Now), texts);
            Assert.Contains(string.Format("{0:ddd, MMM dd}", DateTime.Now.AddDays(7)), texts);
            // Takes the realized cell for row 0, which is p1, to check that the template shows
            // that place's name and address.
            var row = (ViewCell)((ITemplatedItemsView<Cell>)List(page)).TemplatedItems[0];
            var rowTexts = Assert.IsType<PlaceItemTemplate>(row.View).Descendants().OfType<Label>().Select(l => l.Text).ToList();
            Assert.Contains("Feria del Libro Providencia", rowTexts);
            Assert.Contains("Av. Providencia 2124", rowTexts);
        }

        [Fact]
        public async Task SearchBarNarrowsTheListAndClearingBringsItBack()
        {
            var (page, _) = await OpenEventsAsync();
            var bar = page.Descendants().OfType<SearchBar>().Single();
            // The bar starts hidden and the search icon toggles it. "feria" keeps p1, p6 and p4 in
            // their original order; an empty text brings back all five.
            Assert.False(bar.IsVisible);

            TapIcon(page, "ic_search");
            Assert.True(bar.IsVisible);
            await SearchAsync(page, "feria", "p1", "p6", "p4");
            await SearchAsync(page, "", "p1", "p6", "p2", "p3", "p4");
            TapIcon(page, "ic_search");
            Assert.False(bar.IsVisible);
        }

        /// <summary>
        /// The list is sorted by another option first, so a sort that does nothing leaves it out of
        /// the expected order.
        /// </summary>
        [Theory]
        [InlineData("Interesados", "Fecha", new[] { "p4", "p2", "p1", "p6", "p3" })]
        [InlineData("Fecha", "Interesados", new[] { "p1", "p2", "p6", "p3", "p4" })]
        [InlineData("Fecha", "Confirmados", new[] { "p1", "p6", "p2", "p3", "p4" })]
        public async Task SortSheetReordersTheList(string first, string option, string[] expected)
        {
            var (page, _) = await OpenEventsAsync();
            var mark = AppFixture.LogCount;
            // Both answers are queued because the sheet opens twice. For example, "Fecha" and then
            // "Confirmados" ends on the API order p1, p6, p2, p3, p4.
            HostPlatform.Answers.Enqueue(first);
            HostPlatform.Answers.Enqueue(option);

            TapIcon(page, "ic_sort");
            TapIcon(page, "ic_sort");

            await AppFixture.WaitFor(() => Shown(page).SequenceEqual(expected));
            // The host prints the sheet's title and its options; reading from the mark ignores
            // lines written by earlier tests.
            Assert.Contains("sheet: Ordenar por | Fecha, Interesados, Confirmados", AppFixture.PrintedSince(mark));
        }

        [Fact]
        public async Task RefreshReloadsThePlacesFromTheApi()
        {
            var (page, model) = await OpenEventsAsync();
            var before = model.Places.ToList();
            // Sorting by interested count moves p2 to second place (400 against 380 for p6), so
            // the refresh visibly brings back the API order.
            HostPlatform.Answers.Enqueue("Interesados");
            TapIcon(page, "ic_sort");
            await AppFixture.WaitFor(() => Shown(page)[1] == "p2");

            TapIcon(page, "sync");

            await AppFixture.WaitFor(() => !model.IsBusy && model.Places.Count == 5);
            Assert.Equal(new[] { "p1", "p6", "p2", "p3", "p4" }, Shown(page));
            // An empty Intersect means no reloaded item equals an item from before the refresh.
            Assert.Empty(model.Places.Intersect(before));
            Assert.Equal("Total: 5 eventos", CountLabel(page));
        }

        [Fact]
        public async Task TappingAPlaceOpensItsDetailWithBackDirectionsAndShare()
        {
            // A phone set to Spanish (Chile) writes decimals with a comma.
            CultureInfo.CurrentCulture = new CultureInfo("es-CL");
            // The culture is set before the page opens, so the detail is built under it.
            var (page, _) = await OpenEventsAsync();
            var shared = new List<ShareTextRequest>();
            EventHandler<ShareTextRequest> onShare = (sender, request) => shared.Add(request);
            // Share requests are captured from DataTransfer.Requested; the handler is removed in
            // finally so it does not pile up across tests.
            DataTransfer.Requested += onShare;
            try
            {
                AppFixture.TapRow(List(page), 0);
                await AppFixture.WaitFor(() => _app.App.MainPage.Navigation.ModalStack.LastOrDefault() is PlaceView);
                var detail = _app.App.MainPage.Navigation.ModalStack.Last();
                Assert.Contains("Feria del Libro Providencia", detail.Descendants().OfType<Label>().Select(l => l.Text));
                var mark = AppFixture.LogCount;

                AppFixture.Click(detail, "Cómo llegar");
                AppFixture.Click(detail, "Compartir");
                // The coordinates in the maps URI keep a dot as the decimal separator under the
                // comma culture.
                Assert.Contains("uri: http://maps.apple.com/?daddr=-33.4262,-70.6148", AppFixture.PrintedSince(mark));
                await AppFixture.WaitFor(() => shared.Count == 1);
                // The address may arrive in either the Text or the Uri of the share request.
                Assert.Contains("Av. Providencia 2124", new[] { shared[0].Text, shared[0].Uri });

                AppFixture.Click(detail, "Volver");
                await AppFixture.WaitFor(() => _app.App.MainPage.Navigation.ModalStack.Count == 0);
                // After the modal closes, the last page the host printed is MainPage on the events
                // tab.
                Assert.Equal("page: MainPage (PlacesSearch)", AppFixture.LastPrinted("page: "));
            }
            finally
            {
                DataTransfer.Requested -= onShare;
            }
        }

        /// <summary>
        /// The sliders snap to tens; "Interesados" limits the interested count and "Confirmados" the
        /// confirmed one, each at or over its value; the thresholds stay for the next popup and a
        /// refresh; zero shows all.
        /// </summary>
        [Fact]
        public async Task FilterPopupSnapsItsSlidersAndKeepsThePlacesOverEachThreshold()
        {
            var (page, model) = await OpenEventsAsync();

            var popup = await OpenFilterAsync(page);
            // 384 snaps to 380. p1 (900), p2 (400) and p6 (380) have at least 380 interested, so
            // p6 stays in at exactly the threshold.
            await ApplyFilterAsync(popup, 384, 0);
            Assert.Equal("Interesados > 380", popup.FindByName<Label>("lblSliderInvited").Text);
            Assert.Equal(new[] { "p1", "p6", "p2" }, Shown(page));
            Assert.Equal("Total: 3 eventos", CountLabel(page));
            popup = await OpenFilterAsync(page);
            // Interested goes back to 0 and 214 snaps to 210: p1 (320) and p6 (210) are kept.
            await ApplyFilterAsync(popup, 0, 214);
            Assert.Equal("Confirmados > 210", popup.FindByName<Label>("lblSliderGoing").Text);
            Assert.Equal(new[] { "p1", "p6" }, Shown(page));

            TapIcon(page, "sync");
            // The reload from the API keeps the confirmed threshold, so only two places remain.
            await AppFixture.WaitFor(() => !model.IsBusy && model.Places.Count == 2);
            Assert.Equal("Total: 2 eventos", CountLabel(page));
            popup = await OpenFilterAsync(page);
            // The new popup shows the values applied last.
            Assert.Equal("Interesados > 0", popup.FindByName<Label>("lblSliderInvited").Text);
            Assert.Equal("Confirmados > 210", popup.FindByName<Label>("lblSliderGoing").Text);
            await ApplyFilterAsync(popup, 0, 0);
            Assert.Equal(5, Shown(page).Length);
            Assert.Equal("Total: 5 eventos", CountLabel(page));
        }
    }
}
