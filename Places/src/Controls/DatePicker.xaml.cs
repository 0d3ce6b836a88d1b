/*
 * A date field: a Grid whose _entry shows the selected date as text. On a tap or a
 * DatePickerFocused call, it opens a calendar drop-down inside the AbsoluteLayout returned by
 * FindAbsoluteLayoutParent, placed above a transparent overlay that covers the whole layout.
 * Choosing a value raises the drop-down's ValueChanged event, which removes both views and writes
 * SelectedDate. The SelectedDate callback then rewrites the entry text and pushes the value back
 * into the drop-down, while tapping the overlay closes both views without changing the selection.
 * The other bindable properties forward styling and calendar settings to _entry or the drop-down,
 * and the drop-down, overlay and layout parent are each built or looked up on first use and then
 * reused.
 */
using Places.Extension;
using Xamarin.Forms;
using Point = Xamarin.Forms.Point;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;

namespace Places.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DatePicker : Grid
    {
        /// <summary>
        /// Two-way by default, so a date picked in the calendar flows back to a bound source. Every
        /// change, including the write made by the drop-down's ValueChanged handler, goes through
        /// SetSelectedDate, which refreshes both the entry text and the drop-down.
        /// </summary>
        public static BindableProperty SelectedDateProperty = BindableProperty.Create(propertyName: "SelectedDate", returnType: typeof(DateTime?), declaringType: typeof(DatePicker), defaultValue: null, defaultBindingMode: BindingMode.TwoWay,
                                                                               propertyChanged: (bindable, oldValue, newValue) =>
                                                                               {
                                                                                   ((DatePicker)bindable).SetSelectedDate((DateTime?)newValue);
                                                                               });

        /// <summary>
        /// The default is never copied into _entry, because the callback runs only when a set
        /// changes the value. Until PlaceholderText is assigned, the entry keeps its own
        /// placeholder while this getter still returns the default.
        /// </summary>
        public static BindableProperty PlaceholderTextProperty = BindableProperty.Create(propertyName: "PlaceholderText", returnType: typeof(string), declaringType: typeof(DatePicker), defaultValue: "(no placeholder)", defaultBindingMode: BindingMode.OneWay,
                                                                              propertyChanged: (bindable, oldValue, newValue) =>
                                                                              {
                                                                                  var control = (DatePicker)bindable;
                                                                                  control._entry.Placeholder = (string)newValue;
                                                                              });

        /// <summary>
        /// As with PlaceholderText, only an assigned value that differs from the current one
        /// reaches _entry; this class does not apply the default gray to the entry itself.
        /// </summary>
        public static BindableProperty PlaceholderTextColorProperty = BindableProperty.Create(propertyName: "PlaceholderTextColor", returnType: typeof(Color), declaringType: typeof(DatePicker), defaultValue: Color.Gray, defaultBindingMode: BindingMode.OneWay,
                                                                    propertyChanged: (bindable, oldValue, newValue) =>
                                                                    {
                                                                        var control = (DatePicker)bindable;
                                                                        control._entry.PlaceholderColor = (Color)newValue;
                                                                    });

        /// <summary>
        /// Same rule as the placeholder colour: the default black is only what the getter reports
        /// until a different colour is assigned and forwarded.
        /// </summary>
        public static BindableProperty TextColorProperty = BindableProperty.Create(propertyName: "TextColor", returnType: typeof(Color), declaringType: typeof(DatePicker), defaultValue: Color.Black, defaultBindingMode: BindingMode.OneWay,
                                                                                            propertyChanged: (bindable, oldValue, newValue) =>
                                                                                            {
                                                                                                var control = (DatePicker)bindable;
                                                                                                control._entry.TextColor = (Color)newValue;
                                                                                            });

        /// <summary>
        /// Switches the entry border between an error colour when true and a neutral colour when
        /// false; the pattern check skips a bindable of any other type without effect.
        /// </summary>
        public static BindableProperty IsErrorStyleProperty = BindableProperty.Create(propertyName: "IsErrorStyle", returnType: typeof(bool), declaringType: typeof(DatePicker), defaultValue: false, defaultBindingMode: BindingMode.OneWay,
                                                                    propertyChanged: (bindable, oldValue, newValue) =>
                                                                    {
                                                                        if (!(bindable is DatePicker control))
                                                                        {
                                                                            return;
                                                                        }

                                                                        control._entry.EntryBorderColor = (bool)newValue ? Color.FromHex("#cb5767") : Color.FromHex("#d4d4d4");
                                                                    });

        /// <summary>
        /// Reading DropDown here creates the drop-down and attaches its handlers if it does not
        /// exist yet, so setting this property builds it before the first open.
        /// </summary>
        public static BindableProperty IsCurrentDateIsDefaultProperty = BindableProperty.Create(propertyName: "IsCurrentDateIsDefault", returnType: typeof(bool), declaringType: typeof(DatePicker), defaultValue: false, defaultBindingMode: BindingMode.OneWay,
                                                                    propertyChanged: (bindable, oldValue, newValue) =>
                                                                    {
                                                                        if (!(bindable is DatePicker control))
                                                                        {
                                                                            return;
                                                                        }

                                                                        control.DropDown.IsCurrentDateIsDefault = (bool)newValue;
                                                                    });

        /// <summary>
        /// Only a non-null value that survives a round trip through ToString and DateTime.TryParse
        /// under the current culture reaches DropDown.MainDate. Setting null or a value that fails
        /// to parse leaves MainDate as it was.
        /// </summary>
        public static BindableProperty ComparativeDateProperty = BindableProperty.Create(propertyName: "ComparativeDate", returnType: typeof(DateTime?), declaringType: typeof(DatePicker), defaultValue: null, defaultBindingMode: BindingMode.TwoWay,
                                                                        propertyChanged: (bindable, oldValue, newValue) =>
                                                                        {
                                                                            if (!(bindable is DatePicker control))
                                                                            {
                                                                                return;
                                                                            }

                                                                            if (newValue != null)
                                                                            {
                                                                                if (DateTime.TryParse(newValue.ToString(), out DateTime comparativeDate))
                                                                                {
                                                                                    control.DropDown.MainDate = comparativeDate;
                                                                                }
                                                                            }
                                                                        });

        public DateTime? SelectedDate
        {
            get => (DateTime?)GetValue(SelectedDateProperty);
            set => SetValue(SelectedDateProperty, value);
        }

        public string PlaceholderText
        {
            get => (string)GetValue(PlaceholderTextProperty);
            set => SetValue(PlaceholderTextProperty, value);
        }

        public Color PlaceholderTextColor
        {
            get => (Color)GetValue(PlaceholderTextColorProperty);
            set => SetValue(PlaceholderTextColorProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public bool IsErrorStyle
        {
            get => (bool)GetValue(IsErrorStyleProperty);
            set => SetValue(IsErrorStyleProperty, value);
        }

        public bool IsCurrentDateIsDefault
        {
            get => (bool)GetValue(IsCurrentDateIsDefaultProperty);
            set => SetValue(IsCurrentDateIsDefaultProperty, value);
        }

        public DateTime? ComparativeDate
        {
            get => (DateTime?)GetValue(ComparativeDateProperty);
            set => SetValue(ComparativeDateProperty, value);
        }

        /// <summary>
        /// SetSelectedDate(null) is called directly because the SelectedDate callback does not run
        /// for its null default, so this is what clears _entry.Text at startup. The drop-down does
        /// not exist yet at this point, which SetSelectedDate allows for.
        /// </summary>
        public DatePicker()
        {
            InitializeComponent();
            SetSelectedDate(null);
        }

        /// <summary>
        /// Formats with the custom pattern MM/dd/yyyy, giving a two-digit month and day and a
        /// four-digit year; the slash is replaced by the current culture's date separator. The
        /// _dropDown null check, rather than the DropDown property, keeps this from building the
        /// drop-down before it is first opened or configured.
        /// </summary>
        void SetSelectedDate(DateTime? value)
        {
            _entry.Text = value.HasValue ? value.Value.ToString("MM/dd/yyyy") : null;

            if (_dropDown != null)
            {
                DropDown.SelectedDate = value;
            }
        }

        /// <summary>
        /// _point is the bottom-centre of the picker in the layout's coordinates. Handle_Tapped
        /// writes it on each open, and the drop-down's SizeChanged handler reads it to centre the
        /// drop-down.
        /// </summary>
        Point _point;
        DatePickerDropDown _dropDown;
        View _overlappingView;
        AbsoluteLayout _absoluteLayoutParent;

        /// <summary>
        /// Lets code outside this class open the drop-down the same way a tap does.
        /// </summary>
        public void DatePickerFocused()
        {
            Handle_Tapped(this, EventArgs.Empty);
        }

        void Handle_Tapped(object sender, EventArgs e)
        {
            Rectangle bounds = BoundsInAbsoluteLayout;

            // SelectedDate is pushed only when set, so a null selection leaves the drop-down's own
            // value as it is. It is pushed before the views are added, because every set raises
            // ValueChanged, whose handler closes the drop-down.
            if (SelectedDate != null)
            {
                DropDown.SelectedDate = SelectedDate;
            }

            // The overlay is added before the drop-down, so the drop-down, as the later child,
            // sits above it. Taps outside the calendar then land on the overlay, which closes
            // both.
            AbsoluteLayoutParent.Children.Add(OverlappingView);

            // Example: bounds with X 10, Y 100, width 200 and height 40 give _point (110, 140),
            // and a drop-down already 300 wide is placed at (-40, 140).
            _point = new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height);
            // On the first open this position is provisional because the drop-down's size is
            // unknown until layout. SizeChanged then re-centres it under _point. Later opens keep
            // the size, so SizeChanged does not fire and the known width centres it here.
            AbsoluteLayoutParent.Children.Add(DropDown, DropDown.Width > 0 ? _point.Offset(-DropDown.Width / 2, 0) : new Point(bounds.X + 1, bounds.Y + bounds.Height));
            // With no selection, the calendar opens on the current month.
            DropDown.DisplayedDate = SelectedDate ?? DateTime.Now;
        }

        /// <summary>
        /// Built on first read with both handlers attached once, so repeated opens reuse one
        /// instance and never stack handlers.
        /// </summary>
        DatePickerDropDown DropDown
        {
            get
            {
                if (_dropDown == null)
                {
                    _dropDown = new DatePickerDropDown();
                    _dropDown.ValueChanged += (sender, e) =>
                    {
                        // Both views are removed before SelectedDate is written. The write then
                        // runs SetSelectedDate, which updates the entry text and sets the
                        // drop-down's SelectedDate to the same value.
                        AbsoluteLayoutParent.Children.Remove(OverlappingView);
                        AbsoluteLayoutParent.Children.Remove(DropDown);
                        SelectedDate = e.Value;
                    };
                    _dropDown.SizeChanged += (sender, e) =>
                    {
                        // Re-centres the drop-down under _point from its laid-out width and fixes
                        // its layout bounds at that size. With _point (110, 140) and a width of
                        // 180, the rectangle starts at (20, 140).
                        var o = (View)sender;
                        Rectangle bounds = o.Bounds;
                        Point adjusted = _point.Offset(-bounds.Width / 2, 0);
                        var rect = new Rectangle(adjusted, new Size(bounds.Width, bounds.Height));
                        AbsoluteLayout.SetLayoutBounds(o, rect);
                    };
                }

                return _dropDown;
            }
        }

        View OverlappingView
        {
            get
            {
                if (_overlappingView == null)
                {
                    // A tap on this view removes the overlay and the drop-down without writing
                    // SelectedDate, so dismissing the calendar this way keeps the previous
                    // selection.
                    _overlappingView = new ContentView { BackgroundColor = Color.Transparent };
                    _overlappingView.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() =>
                    {
                        AbsoluteLayoutParent.Children.Remove(OverlappingView);
                        AbsoluteLayoutParent.Children.Remove(DropDown);
                    }) });
                    // Proportional bounds of 0, 0, 1, 1 with AbsoluteLayoutFlags.All make the
                    // overlay span the whole AbsoluteLayout, whatever its size.
                    AbsoluteLayout.SetLayoutBounds(_overlappingView, new Rectangle(0, 0, 1, 1));
                    AbsoluteLayout.SetLayoutFlags(_overlappingView, AbsoluteLayoutFlags.All);
                    return _overlappingView;
                }

                return _overlappingView;
            }
        }

        AbsoluteLayout AbsoluteLayoutParent
        {
            get
            {
                // Only a non-null result is cached, so a null lookup is repeated on the next
                // access. Once a layout is found, every later open uses that same layout.
                if (_absoluteLayoutParent == null)
                {
                    _absoluteLayoutParent = this.FindAbsoluteLayoutParent();
                }

                return _absoluteLayoutParent;
            }
        }
        /// <summary>
        /// Not cached: each open measures the picker's current position, so the drop-down follows
        /// the picker if it has moved since the last open.
        /// </summary>
        Rectangle BoundsInAbsoluteLayout
        {
            get
            {
                return this.BoundsWithinAbsoluteLayoutParent();
            }
        }
    }
}
