/*
 * Tests for the favourites store and for the custom date, time and drop-down controls.
 * ShowFormAsync puts the controls on a modal page inside an AbsoluteLayout. A drop-down opens by
 * being added to that layout's Children and closes by being removed. That is why most tests check
 * Children, expecting a single entry, the stack, once a drop-down has closed. Each test resets the
 * shared fixture before it builds anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Places.Controls;
using Places.DB;
using Places.Model;
using Xamarin.Forms;
using Xunit;
using DatePicker = Places.Controls.DatePicker;

namespace Places.Tests
{
    [Collection("App")]
    public class StoreAndControlsTests
    {
        readonly AppFixture _app;

        public StoreAndControlsTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void RecordDatabaseAddsListsAndDeletesFavourites()
        {
            _app.Reset();
            // A fresh id on each run means rows the store kept from earlier runs cannot collide
            // with this one.
            var id = "place-" + Guid.NewGuid().ToString("N");
            var store = new RecordDatabase();

            // AddFavorite reports its outcome as a string. A second add with the same Identify
            // returns "exist" instead of adding a second row.
            Assert.Equal("success", store.AddFavorite(new Favorite { Identify = id }));
            Assert.Equal("exist", store.AddFavorite(new Favorite { Identify = id }));
            // A new RecordDatabase still lists the row, so the favourite is not held only in the
            // first instance.
            Assert.Single(new RecordDatabase().GetFavorites(), f => f.Identify == id);

            // Delete works by the Identify value. Deleting a missing id returns "not exist" rather
            // than failing.
            Assert.Equal("success", store.Delete(id));
            Assert.Equal("not exist", store.Delete(id));
            Assert.DoesNotContain(store.GetFavorites(), f => f.Identify == id);
        }

        [Fact]
        public async Task DatePickerOpensFromTheEntryAndSetsThePickedDay()
        {
            var form = await ShowFormAsync();
            var today = DateTime.Today;

            // OnNext hands focus to the Entry's NextView, the date picker, and that opens its
            // calendar in the layout.
            form.Entry.OnNext();
            // Assert.Single also proves only one calendar was opened.
            var calendar = Assert.Single(form.Layout.Children.OfType<DatePickerDropDown>());
            AppFixture.Tap(calendar, v => v is Label day && day.Text == "15");

            var picked = new DateTime(today.Year, today.Month, 15);
            Assert.Equal(picked, form.DatePicker.SelectedDate);
            // The picker's inner entry shows the chosen day as MM/dd/yyyy.
            Assert.Equal(picked.ToString("MM/dd/yyyy"), form.DatePicker.Descendants().OfType<CustomEntry>().Single().Text);
            // Picking a day closes the calendar, which leaves only the stack.
            Assert.Single(form.Layout.Children);
            // The bounds are saved so the reopened calendar can be compared with them.
            var centred = calendar.Bounds;

            // Opened again with a date chosen, it stays open, centred as before, until a tap
            // outside closes it.
            form.DatePicker.DatePickerFocused();
            // Reopening reuses the same calendar instance, which still holds the picked date.
            Assert.Contains(calendar, form.Layout.Children);
            Assert.Equal(centred, calendar.Bounds);
            Assert.Equal(picked, calendar.SelectedDate);
            // Index 1 is the first view added after the stack. It carries the tap recognizer that
            // closes the calendar.
            var overlay = (View)form.Layout.Children[1];
            // SendTapped raises the recognizer's Tapped event as a real tap would. Closing this
            // way keeps the picked date.
            overlay.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(overlay);
            Assert.Single(form.Layout.Children);
            Assert.Equal(picked, form.DatePicker.SelectedDate);

            // A date set from outside shows its month, where a tap selects a day.
            var other = new DatePickerDropDown { SelectedDate = picked.AddMonths(2) };
            AppFixture.Tap(other, v => v is Label day && day.Text == "20");
            // If picked is the 15th of month M, the calendar shows month M+2. Tapping 20 selects
            // the 20th of M+2, which is the 15th plus five days.
            Assert.Equal(picked.AddMonths(2).AddDays(5), other.SelectedDate);
        }

        [Fact]
        public async Task DatePickerRefusesDaysBeforeTheComparativeDate()
        {
            var form = await ShowFormAsync();
            var today = DateTime.Today;
            // The cut-off is the 20th of the current month, so any earlier day must be refused.
            form.DatePicker.ComparativeDate = new DateTime(today.Year, today.Month, 20);
            form.DatePicker.IsCurrentDateIsDefault = true;

            form.DatePicker.DatePickerFocused();
            var calendar = Assert.Single(form.Layout.Children.OfType<DatePickerDropDown>());
            AppFixture.Tap(calendar, v => v is Label day && day.Text == "15");
            // The 15th falls before the 20th, so nothing is selected and the calendar stays open.
            Assert.Null(form.DatePicker.SelectedDate);
            Assert.Contains(calendar, form.Layout.Children);

            // The ">" label moves the calendar to the next month.
            AppFixture.Tap(calendar, v => v is Label next && next.Text == ">");
            AppFixture.Tap(calendar, v => v is Label day && day.Text == "15");
            // The 15th of the next month falls after the cut-off, so it is accepted and the
            // calendar closes. AddMonths(1) also covers the step from December into January.
            Assert.Equal(new DateTime(today.Year, today.Month, 15).AddMonths(1), form.DatePicker.SelectedDate);
            Assert.Single(form.Layout.Children);
        }

        [Fact]
        public async Task DropDownListOpensFromTheTimePickerAndSetsTheChosenItem()
        {
            var form = await ShowFormAsync();
            // These capture what the ItemSelected event and the Command receive, so both can be
            // checked after the tap.
            object raised = null;
            object ran = null;
            // Row index 1 is "Quilicura".
            form.DropDown.ItemsSource = new List<string> { "Pudahuel", "Quilicura" };
            form.DropDown.ItemSelected += (sender, item) => raised = item;
            form.DropDown.CommandParameter = "comuna";
            form.DropDown.Command = new Command(p => ran = p);

            // The time picked is the one stored.
            form.TimePicker.Time = new TimeSpan(10, 30, 0);
            // SelectedTime must follow the Time property as soon as it is set.
            Assert.Equal(form.TimePicker.Time, form.TimePicker.SelectedTime);

            // OnNext hands focus to the time picker's NextView, the drop-down, and that opens its
            // list.
            form.TimePicker.OnNext();
            var list = form.DropDown.DropDownView;
            Assert.Contains(list, form.Layout.Children);
            // Tapping row 1 stands in for a user choosing the second item.
            AppFixture.TapRow(list.ListView, 1);

            Assert.Equal("Quilicura", form.DropDown.SelectedItem);
            Assert.Equal("Quilicura", raised);
            // The Command receives its CommandParameter, "comuna", not the chosen item.
            Assert.Equal("comuna", ran);
            // The chosen item's text appears in the drop-down's first Label.
            Assert.Equal("Quilicura", form.DropDown.Descendants().OfType<Label>().First().Text);
            Assert.Single(form.Layout.Children);

            // With no items there is nothing to open.
            form.Empty.DropDownFocused();
            // This drop-down has no ItemsSource, so focusing it adds nothing to the layout.
            Assert.Single(form.Layout.Children);
        }

        /// <summary>
        /// Keeps references to the form's controls, so tests can reach them without searching the
        /// page.
        /// </summary>
        class Form
        {
            public AbsoluteLayout Layout;
            public CustomEntry Entry;
            public DatePicker DatePicker;
            public CustomTimePicker TimePicker;
            public DropDownList_View DropDown;
            public DropDownList_View Empty;
        }

        /// <summary>
        /// A form as a page of the app holds these controls: in a StackLayout inside the
        /// AbsoluteLayout the drop-downs open in, each field handing focus to the next.
        /// </summary>
        async Task<Form> ShowFormAsync()
        {
            _app.Reset();
            var form = new Form
            {
                DatePicker = new DatePicker(),
                DropDown = new DropDownList_View(),
                Empty = new DropDownList_View()
            };
            // Only two focus hand-offs are set: Entry to DatePicker, and TimePicker to DropDown.
            // Nothing leads to Empty.
            form.Entry = new CustomEntry { NextView = form.DatePicker };
            form.TimePicker = new CustomTimePicker { NextView = form.DropDown };
            var stack = new StackLayout { Children = { form.Entry, form.DatePicker, form.TimePicker, form.DropDown, form.Empty } };
            // With AbsoluteLayoutFlags.All, the rectangle (0, 0, 1, 1) is proportional, so the
            // stack fills the whole layout.
            AbsoluteLayout.SetLayoutBounds(stack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(stack, AbsoluteLayoutFlags.All);
            form.Layout = new AbsoluteLayout { Children = { stack } };
            // Pushing the page modally on the app's MainPage puts the controls into a live page
            // tree before the tests use them.
            await _app.App.MainPage.Navigation.PushModalAsync(new ContentPage { Content = form.Layout });
            return form;
        }
    }
}
