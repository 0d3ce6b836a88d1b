/*
 * A Xamarin.Forms TimePicker that copies its Time into a nullable, two-way bindable SelectedTime
 * and adds further bindable styling and navigation settings. Time reaches SelectedTime by two
 * paths, both going through SetSelectedTime: the property-changed override on every Time change,
 * and the Unfocused handler on focus loss. OnNext passes focus to NextView, choosing a DatePicker-
 * or dropdown-specific call by the view's exact type. The styling properties have no change
 * callbacks here and only store their values.
 */
using System;
using Xamarin.Forms;

namespace Places.Controls
{
    public class CustomTimePicker : TimePicker
    {

        public CustomTimePicker()
        {
            // Copies Time again on focus loss. This covers the case where Time never changed while
            // the picker was open, for example when the user accepts the initial time, so
            // SelectedTime goes from null to that time.
            Unfocused += (sender, e) =>
            {
                SetSelectedTime(this.Time);
            };
        }


        /// <summary>
        /// Copies Time into SelectedTime whenever Time has changed, so a bound model follows the
        /// picker while it is open, not only on focus loss.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // Only changes to Time are copied. Changes to SelectedTime also pass through this
            // override but fail this check, so the copy does not feed back into itself.
            if (propertyName == TimeProperty.PropertyName)
                SetSelectedTime(this.Time);

        }


        #region Bindable Properties


        /// <summary>
        /// The binding mode defaults to TwoWay, so a binding without an explicit mode pushes the
        /// picker's time into its source. The default is null until Time changes or focus is lost.
        /// Nothing in this class copies SelectedTime back into Time.
        /// </summary>
        public static readonly BindableProperty SelectedTimeProperty =
          BindableProperty.Create(nameof(SelectedTime), typeof(TimeSpan?), typeof(CustomTimePicker), default(TimeSpan?), BindingMode.TwoWay, null, OnSelectedTimeChanged);

        public TimeSpan? SelectedTime
        {
            get { return (TimeSpan?)GetValue(SelectedTimeProperty); }
            set { SetValue(SelectedTimeProperty, value); }
        }


        public static readonly BindableProperty TimerBorderColorProperty =
           BindableProperty.Create(nameof(TimerBorderColor), typeof(Color), typeof(CustomTimePicker), Color.Default, BindingMode.OneWay, null, null);



        public Color TimerBorderColor
        {
            get
            {
                return (Color)GetValue(TimerBorderColorProperty);
            }
            set
            {
                SetValue(TimerBorderColorProperty, value);
            }
        }



        public static readonly BindableProperty HasBorderProperty =
        BindableProperty.Create(nameof(HasBorder), typeof(bool), typeof(CustomTimePicker), true, BindingMode.OneWay, null, null);

        public bool HasBorder
        {
            get
            {
                return (bool)GetValue(HasBorderProperty);
            }
            set
            {
                SetValue(HasBorderProperty, value);
            }
        }


        public static readonly BindableProperty PlaceholderColorProperty =
            BindableProperty.Create(nameof(PlaceholderColor), typeof(Color), typeof(CustomTimePicker), Color.Transparent, BindingMode.OneWay, null, null);

        public Color PlaceholderColor
        {
            get
            {
                return (Color)GetValue(PlaceholderColorProperty);
            }
            set
            {
                SetValue(PlaceholderColorProperty, value);
            }
        }

        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(CustomTimePicker), string.Empty, BindingMode.OneWay);

        public string Placeholder
        {
            get
            {
                return (string)GetValue(PlaceholderProperty);
            }
            set
            {
                SetValue(PlaceholderProperty, value);
            }
        }



        public static readonly BindableProperty IsCustomFocusedProperty =
        BindableProperty.Create(nameof(IsCustomFocused), typeof(bool), typeof(CustomTimePicker), false, BindingMode.OneWay, null, null);
        public bool IsCustomFocused
        {
            get
            {
                return (bool)GetValue(IsCustomFocusedProperty);
            }
            set
            {
                SetValue(IsCustomFocusedProperty, value);
            }
        }



        public static readonly BindableProperty FontSizeProperty =
       BindableProperty.Create(nameof(FontSize), typeof(double), typeof(CustomTimePicker), 16.0, BindingMode.OneWay, null, null);

        public double FontSize
        {
            get
            {
                return (double)GetValue(FontSizeProperty);
            }
            set
            {
                SetValue(FontSizeProperty, value);
            }
        }




        public static readonly BindableProperty TextAlignProperty =
            BindableProperty.Create(nameof(TextAlign), typeof(string), typeof(CustomTimePicker), "Start", BindingMode.OneWay, null, null);

        public string TextAlign
        {
            get
            {
                return (string)GetValue(TextAlignProperty);
            }
            set
            {
                SetValue(TextAlignProperty, value);
            }
        }




        /// <summary>
        /// Defaults to double.MinValue rather than 0.
        /// </summary>
        public static readonly BindableProperty BorderWidthProperty =
           BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(CustomTimePicker), double.MinValue, BindingMode.OneWay, null, null);

        public double BorderWidth
        {
            get
            {
                return (double)GetValue(BorderWidthProperty);
            }
            set
            {
                SetValue(BorderWidthProperty, value);
            }
        }
        public static readonly BindableProperty NextViewProperty =
          BindableProperty.Create(nameof(NextView), typeof(View), typeof(CustomTimePicker), default(View), BindingMode.OneWay, null, null);
        public View NextView
        {
            get
            {
                return (View)GetValue(NextViewProperty);
            }
            set
            {
                SetValue(NextViewProperty, value);
            }
        }

        /// <summary>
        /// Picks the hand-off by exact runtime type, so a subclass of DatePicker or
        /// DropDownList_View does not match and falls through to plain Focus(). This picker gives
        /// up focus only in the two typed branches. A disabled DatePicker still makes this picker
        /// lose focus but is not focused itself. A null NextView makes every branch do nothing.
        /// </summary>
        public void OnNext()
        {
            if (NextView?.GetType() == typeof(DatePicker))
            {
                if (IsFocused)
                {
                    Unfocus();
                }
                if (((DatePicker)NextView).IsEnabled)
                {
                    ((DatePicker)NextView)?.DatePickerFocused();
                }
            }
            else if (NextView?.GetType() == typeof(DropDownList_View))
            {
                if (IsFocused)
                {
                    Unfocus();
                }
                ((DropDownList_View)NextView)?.DropDownFocused();
            }
            else
                NextView?.Focus();
        }

        /// <summary>
        /// Defaults to true. No code in this class reads it.
        /// </summary>
        public static readonly BindableProperty IsAllowNextPreviousProperty =
        BindableProperty.Create(nameof(IsAllowNextPrevious), typeof(bool), typeof(CustomTimePicker), true, BindingMode.OneWay, null, null);

        public bool IsAllowNextPrevious
        {
            get
            {
                return (bool)GetValue(IsAllowNextPreviousProperty);
            }
            set
            {
                SetValue(IsAllowNextPreviousProperty, value);
            }
        }
        #endregion

        #region Methods


        /// <summary>
        /// Writes the incoming value back onto the same property. Because it equals the stored
        /// value, BindableObject does not raise another change, so this callback does not recurse.
        /// </summary>
        private static void OnSelectedTimeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as CustomTimePicker).SelectedTime = (TimeSpan?)newValue;
        }
        /// <summary>
        /// Shared by the Unfocused handler and OnPropertyChanged. The assignment goes through
        /// SetValue, so any two-way binding on SelectedTime is updated.
        /// </summary>
        private void SetSelectedTime(TimeSpan? value)
        {
            SelectedTime = value;
        }

        #endregion
    }
}
