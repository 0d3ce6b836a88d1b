/*
 * A dropdown control built on a Grid that shows the current selection in a label and opens a list
 * inside the nearest AbsoluteLayout ancestor. Tapping the control adds a transparent full-size
 * overlay and then a DropDown_View to that layout, placed below the control or, when there is no
 * room, above it. Tapping a list row sets SelectedItem, which raises ItemSelected and runs
 * Command, then removes both views; tapping the overlay removes them without changing the
 * selection. Bindable property callbacks push the items, grouping and selection into the inner
 * ListView and recompute the list height from the item count, capped at NumberOfRows rows of 40
 * units.
 */
using Places.Extension;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Places.Utils;

namespace Places.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DropDownList_View : Grid
    {
        /// <summary>
        /// Two-way selection whose change callback mirrors the value into the inner ListView so the
        /// highlighted row follows the bound value.
        /// </summary>
        public static BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(DropDownList_View), null, BindingMode.TwoWay, propertyChanged: HandleSelectedItemChangedDelegate);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(propertyName: nameof(Command), returnType: typeof(ICommand), declaringType: typeof(DropDownList_View), defaultValue: default(ICommand), defaultBindingMode: BindingMode.OneWay);
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(propertyName: nameof(CommandParameter), returnType: typeof(object), declaringType: typeof(DropDownList_View), defaultValue: default(object), defaultBindingMode: BindingMode.OneWay);

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set
            {
                // ItemSelected and Command fire only when this CLR setter runs (row tap,
                // ResetControl), not when a binding calls SetValue directly; the command gets
                // CommandParameter, not the item.
                SetValue(SelectedItemProperty, value);
               
                if (value != null)
                {
                    ItemSelected?.Invoke(this, SelectedItem);
                    Command?.Execute(CommandParameter);
                }
            }
        }

        /// <summary>
        /// Runs for every change source, including bindings, so the list highlight stays in step
        /// even when the setter's events do not fire.
        /// </summary>
        static void HandleSelectedItemChangedDelegate(BindableObject bindable, object oldValue, object newValue)
        {
            var control = bindable as DropDownList_View;
            if (control == null)
            {
                return;
            }
            control.DropDownView.ListView.SelectedItem = newValue;
        }

        public static BindableProperty PlaceholderTextProperty = BindableProperty.Create("PlaceholderText", typeof(string), typeof(DropDownList_View), "(no placeholder)", BindingMode.OneWay);

        public string PlaceholderText
        {
            get { return (string)GetValue(PlaceholderTextProperty); }
            set { SetValue(PlaceholderTextProperty, value); }
        }

        /// <summary>
        /// The default color is read from application resources when the class is first used, so
        /// Application.Current and that resource key must exist by then.
        /// </summary>
        public static BindableProperty PlaceholderTextColorProperty = BindableProperty.Create("PlaceholderTextColor", typeof(Color), typeof(DropDownList_View), (Color)Application.Current.Resources["ColorPlaceholderText"], BindingMode.OneWay);

        public Color PlaceholderTextColor
        {
            get { return (Color)GetValue(PlaceholderTextColorProperty); }
            set { SetValue(PlaceholderTextColorProperty, value); }
        }
        public static BindableProperty TextColorProperty = BindableProperty.Create("TextColor", typeof(Color), typeof(DropDownList_View), Color.Black, BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                var control = bindable as DropDownList_View;
                if (control == null)
                {
                    return;
                }
                // Re-evaluates the label color, treating the control as available only while
                // ItemsSource is set.
                control.UpdateTextColor(control.ItemsSource != null);
            });

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        /// <summary>
        /// Uses TextColor only when items exist and the control is enabled, otherwise the
        /// placeholder color. A placeholder containing "select" in any case, e.g. "Select city",
        /// forces the placeholder color even when items exist.
        /// </summary>
        void UpdateTextColor(bool isAvailable)
        {
            _label.TextColor = isAvailable && IsEnabled ? TextColor : PlaceholderTextColor;

            if(PlaceholderText.ToLower().Contains("select"))
            {
                _label.TextColor = PlaceholderTextColor;
            }
        }
        /// <summary>
        /// Used both as the ListView row height and as the per-row unit in SetDropdownHeight, so
        /// the computed height matches the rendered rows.
        /// </summary>
        private const int RowHeight = 40;
        public static BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IEnumerable<object>), typeof(DropDownList_View), default(ICommand), BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                var control = bindable as DropDownList_View;
                if (control == null)
                {
                    return;
                }
                // Sets the color first, then hands the items to the list; a value that is not
                // IEnumerable<object> leaves the list with null items.
                control.UpdateTextColor(newValue != null);
                control.DropDownView.ListView.ItemsSource = newValue as IEnumerable<object>;
                
                // Reapplies the group header binding so a new source still shows headers when
                // grouping is on.
                if (control.EnableGrouping && control.GroupDisplayBinding !=null)
                {
                    control.DropDownView.ListView.GroupDisplayBinding = new Binding(control.GroupDisplayBinding);
                }


                control.SetDropdownHeight();
                
            });
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        /// <summary>
        /// Caps how many rows the open list shows before it scrolls; the default is 4.
        /// </summary>
        public static BindableProperty NumberOfRowsProperty = BindableProperty.Create("NumberOfRows", typeof(int), typeof(DropDown_View), 4, BindingMode.OneWay);

        public int NumberOfRows
        {
            get { return (int)GetValue(NumberOfRowsProperty); }
            set { SetValue(NumberOfRowsProperty, value); }
        }

        public static BindableProperty IsErrorStyleProperty = BindableProperty.Create("IsErrorStyle", typeof(bool), typeof(DropDownList_View), false, BindingMode.OneWay, propertyChanged: (bindable, oldValue, newValue) =>
        {
            var control = bindable as DropDownList_View;
            if (control == null)
            {
                return;
            }
            // Switches the entry border between the error color and the normal border color.
            control._entry.EntryBorderColor = (bool)newValue ? Color.FromHex("#cb5767") : Color.FromHex("#d4d4d4");
        });

        public bool IsErrorStyle
        {
            get { return (bool)GetValue(IsErrorStyleProperty); }
            set { SetValue(IsErrorStyleProperty, value); }
        }

        /// <summary>
        /// Raised with the newly selected item whenever the SelectedItem setter receives a non-null
        /// value.
        /// </summary>
        public event EventHandler<Object> ItemSelected;

        public static BindableProperty EnableGroupingProperty = BindableProperty.Create(
            propertyName: "EnableGrouping",
            returnType: typeof(bool),
            declaringType: typeof(DropDownList_View),
            defaultValue: false,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                var control = bindable as DropDownList_View;
                if (control == null)
                    return;
                var value = (bool)newValue;
                control.DropDownView.ListView.IsGroupingEnabled = value;
                // Together with the GroupDisplayBinding callback, this makes the order in which
                // the two properties are set irrelevant: whichever arrives last applies the
                // binding.
                if (value && control.GroupDisplayBinding != null)
                {
                    control.DropDownView.ListView.GroupDisplayBinding = new Binding(control.GroupDisplayBinding);
                }
            });

        public bool EnableGrouping
        {
            get { return (bool)GetValue(EnableGroupingProperty); }
            set { SetValue(EnableGroupingProperty, value); }
        }

        public static BindableProperty GroupDisplayBindingProperty = BindableProperty.Create(
            propertyName: "GroupDisplayBinding",
            returnType: typeof(string),
            declaringType: typeof(DropDownList_View),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                var control = bindable as DropDownList_View;
                if (control == null)
                    return;
                var val = newValue as string;
                // A path set while grouping is off is stored but not applied until EnableGrouping
                // turns on.
                if (val != null && control.EnableGrouping)
                {
                    control.DropDownView.ListView.GroupDisplayBinding = new Binding(val);
                }
            });

        public string GroupDisplayBinding
        {
            get { return (string)GetValue(GroupDisplayBindingProperty); }
            set { SetValue(GroupDisplayBindingProperty, value); }
        }
        public DropDownList_View()
        {
            // Must run first because _label and _entry, used by the following calls, are created
            // from the XAML.
            InitializeComponent();
            // Also forces creation of DropDownView through its lazy getter.
            SetDropdownHeight();
            SetSelectedText();
            UpdateTextColor(ItemsSource != null);
            SetAttributesBasedOnIsEnabledProperty();
            // Each IsEnabled change restyles the control and, through
            // SetAttributesBasedOnIsEnabledProperty, clears the selection.
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(IsEnabled))
                    SetAttributesBasedOnIsEnabledProperty();
            };
        }
        private void SetAttributesBasedOnIsEnabledProperty()
        {
            if(IsEnabled)
            {
                BackgroundColor = Color.FromHex("#fff");
                _entry.BackgroundColor = Color.FromHex("#FFFFFF");
            }
            else
            {
                BackgroundColor = Color.FromHex("#EFEFEF");
                _entry.BackgroundColor = Color.FromHex("#EFEFEF");
            }
           

            // Runs at construction and on every IsEnabled change, so toggling IsEnabled discards
            // the selection; because the value is null, no ItemSelected or Command follows.
            SelectedItem = null;
        }
        public void DropDownFocused()
        {
           // Lets callers open the list in code by going through the same path as a tap.
           TapGestureRecognizer_Tapped(this, EventArgs.Empty);
        }
        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Without items there is nothing to show, so the list never opens.
            if (ItemsSource == null)
            {
                return;
            }
            _entry.Focus();
            KeyboardHandler.HideKeyboard();
            var bounds = BoundsInAbsoluteLayout;
            // The overlay is added before the list so the list, as the later child, sits on top
            // and receives taps while the overlay catches taps elsewhere.
            AbsoluteLayoutParent.Children.Add(OverlappingView);
            // Example: control at Y 500 with height 40 and a list of 160 on a 640-high screen
            // gives 700 >= 640; if the parent layout is also no taller than 700, the list opens
            // above at Y 340, otherwise below at Y 540.
            if ((App.ScreenHeight <= bounds.Y + bounds.Height + DropDownView.HeightRequest))
            {
                if ((AbsoluteLayoutParent.Height <= bounds.Y + bounds.Height + DropDownView.HeightRequest))
                {
                    // Opening upward, the padding drops the bottom edge so the list joins the
                    // control's top; downward placements drop the top edge instead.
                    DropDownView.WrapperView.Padding = new Thickness(1, 1, 1, 0);
                    // The X offset of 1, with the list width set to Width - 2, keeps the list
                    // inside the control's one-unit border.
                    AbsoluteLayoutParent.Children.Add(DropDownView, new Point(bounds.X + 1, bounds.Y - DropDownView.HeightRequest));
                }
                else
                {
                    DropDownView.WrapperView.Padding = new Thickness(1, 0, 1, 1);
                    AbsoluteLayoutParent.Children.Add(DropDownView, new Point(bounds.X + 1, bounds.Y + bounds.Height));
                }
            }
            else
            {
                DropDownView.WrapperView.Padding = new Thickness(1, 0, 1, 1);
                AbsoluteLayoutParent.Children.Add(DropDownView, new Point(bounds.X + 1, bounds.Y + bounds.Height));
            }
            _entry.Unfocus();
            KeyboardHandler.HideKeyboard();
            // Blocks the parent ScrollView on Android while the list is open; the close paths
            // restore it.
            AndroidScrollHandling(true);
        }

        private DropDown_View DropDown { get; set; }

        AbsoluteLayout _absoluteLayoutParent;
        /// <summary>
        /// Looked up once and cached; a null result is not cached, so the search repeats on the
        /// next access.
        /// </summary>
        AbsoluteLayout AbsoluteLayoutParent
        {
            get
            {
                if (_absoluteLayoutParent == null)
                {
                    _absoluteLayoutParent = this.FindAbsoluteLayoutParent();
                }
                return _absoluteLayoutParent;
            }
        }

        /// <summary>
        /// Recomputed on each access so the placement uses the control's current position,
        /// including after scrolling.
        /// </summary>
        Rectangle BoundsInAbsoluteLayout => this.BoundsWithinAbsoluteLayoutParent();

        ScrollView _ScrollViewParent;
        ScrollView ScrollViewParent
        {
            get
            {
                if (_ScrollViewParent == null)
                {
                    _ScrollViewParent = this.FindScrollViewParent();
                }
                return _ScrollViewParent;
            }
        }

        View _overlappingView;
        /// <summary>
        /// Lazily built transparent view that, with proportional bounds 0,0,1,1 and all flags,
        /// covers the whole AbsoluteLayout so a tap anywhere outside the list closes it.
        /// </summary>
        View OverlappingView
        {
            get
            {
                if (_overlappingView == null)
                {
                    _overlappingView = new ContentView { BackgroundColor = Color.Transparent };
                    _overlappingView.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            AbsoluteLayoutParent.Children.Remove(OverlappingView);
                            AbsoluteLayoutParent.Children.Remove(DropDownView);
                            AndroidScrollHandling(false);
                        })
                    });
                    AbsoluteLayout.SetLayoutBounds(_overlappingView, new Rectangle(0, 0, 1, 1));
                    AbsoluteLayout.SetLayoutFlags(_overlappingView, AbsoluteLayoutFlags.All);
                    return _overlappingView;
                }
                return _overlappingView;
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            if (propertyName == WidthProperty.PropertyName)
            {
                // Keeps the list two units narrower than the control to match the one-unit X
                // offset used when it is placed.
                DropDownView.WidthRequest = Width - 2;
            }
            else if (propertyName == ItemsSourceProperty.PropertyName)
            {
                // Also runs after the ItemsSource change callback, so the height reflects the
                // final source.
                SetDropdownHeight();
            }
            else if (propertyName == NumberOfRowsProperty.PropertyName)
            {
                SetDropdownHeight();
            }
            else if (propertyName == SelectedItemProperty.PropertyName)
            {
                // Both the selection and the placeholder feed the label text, so either change
                // refreshes it.
                SetSelectedText();
            }
            else if (propertyName == PlaceholderTextProperty.PropertyName)
            {
                SetSelectedText();
            }
            base.OnPropertyChanged(propertyName);
        }


        /// <summary>
        /// Created on first access; _dropdownView is assigned before SetDropdownHeight runs, so
        /// that call's use of DropDownView reaches the new instance instead of recursing.
        /// </summary>
        public DropDown_View DropDownView
        {
            get
            {
                if (_dropdownView == null)
                {
                    _dropdownView = new DropDown_View();
                    SetDropdownHeight();
                    _dropdownView.ListView.RowHeight = RowHeight;
                    _dropdownView.ListView.ItemTapped += (sender, e) =>
                    {
                        // Assigning through the CLR setter raises ItemSelected and runs Command
                        // before the list closes.
                        SelectedItem = e.Item;
                        AbsoluteLayoutParent.Children.Remove(OverlappingView);
                        AbsoluteLayoutParent.Children.Remove(DropDownView);
                        AndroidScrollHandling(false);
                    };
                }
                return _dropdownView;

            }
        }

        DropDown_View _dropdownView;


        public void SetDropdownHeight()
        {
            // A negative NumberOfRows is treated as 0, which leads to the 20-unit minimum height.
            var maxRows = Math.Max(NumberOfRows, 0);
            int itemCount = 0;
            if (ItemsSource != null)
            {
                // Counts by enumerating, because ItemsSource is a plain IEnumerable with no count.
                foreach (var item in ItemsSource)
                    itemCount++;
            }
            else
            {
                // With no source yet, the list is sized for the full row cap.
                itemCount = maxRows;
            }
            itemCount = Math.Min(itemCount, maxRows);
            // Example: 7 items with NumberOfRows 4 gives 4 × 40 = 160; 2 items give 80; an empty
            // source gives 20.
            DropDownView.HeightRequest = itemCount == 0 ? 20 : itemCount * RowHeight;
        }
        private void SetSelectedText()
        {
            // With nothing selected, the label shows the placeholder in the placeholder color.
            if (SelectedItem == null)
            {
                _label.Text = PlaceholderText;
                _label.TextColor=PlaceholderTextColor;
                return;
            }
            // A ToString that starts with "mobile." is treated as the default type-name text, so
            // the item's public Name property is read through reflection instead; a null Name
            // keeps the ToString text.
            var showsTypeName = SelectedItem.ToString()?.ToLower().StartsWith("mobile.");
            string txt = SelectedItem.ToString();
            if (showsTypeName == true)
            {
                txt = SelectedItem.GetType().GetProperty("Name").GetValue(SelectedItem) != null
                    ? SelectedItem.GetType().GetProperty("Name").GetValue(SelectedItem).ToString()
                    : txt;
            }
            _label.Text = txt;
            _label.TextColor = TextColor;
        }
        /// <summary>
        /// The label updates only when SelectedItem or PlaceholderText changes, so callers use this
        /// after an item's name changes in place.
        /// </summary>
        public void RefreshSelectedItemName()
        {
            SetSelectedText();
        }

        public void ResetControl()
        {
            try
            {
                // Clears the list highlight first; the first item is then assigned through the
                // setter, so ItemSelected and Command fire for it.
                DropDownView.ListView.SelectedItem = null;
                SelectedItem = ((IList)ItemsSource)[0];
            }
            catch (Exception)
            {

            }
        }


        void AndroidScrollHandling(bool IsvisibleView = false)
        {
            // Does nothing off Android or when no ScrollView ancestor exists; true makes the
            // ScrollView ignore input while the list is open, false restores it.
            if (ScrollViewParent != null && Device.RuntimePlatform == Device.Android)
            {
                ScrollViewParent.InputTransparent = IsvisibleView;
            }
        }
    }
}
