/*
 * Entry control that adds bindable corner, border, return-key and focus properties and passes
 * focus on to a chained view. The three Entry* properties, ReturnKeyType, ReturnKeyClickCommand
 * and IsCustomFocused only store values through the bindable-property system, and this class never
 * reads them itself. OnNext is its only behavior: it hands control to NextView, with a
 * keyboard-hiding path for drop-down lists and date pickers and a plain Focus call for any other
 * view.
 */
using Xamarin.Forms;
using System.Windows.Input;
using Places.Utils;

namespace Places.Controls
{
    public class CustomEntry : Entry
    {
        /// <summary>
        /// The defaults here and below, 0.0 for the sizes and Color.Default for the color, apply
        /// until a value is assigned or bound.
        /// </summary>
        public static readonly BindableProperty EntryCornerRadiusProperty = BindableProperty.Create(nameof(EntryCornerRadius), typeof(double), typeof(CustomEntry), 0.0);

        public static readonly BindableProperty EntryBorderColorProperty = BindableProperty.Create(nameof(EntryBorderColor), typeof(Color), typeof(CustomEntry), Color.Default);

        public static readonly BindableProperty EntryBorderWidthProperty = BindableProperty.Create(nameof(EntryBorderWidth), typeof(double), typeof(CustomEntry), 0.0);

        public double EntryCornerRadius
        {
            get { return (double)GetValue(EntryCornerRadiusProperty); }
            set { SetValue(EntryCornerRadiusProperty, value); }
        }

        public Color EntryBorderColor
        {
            get { return (Color)GetValue(EntryBorderColorProperty); }
            set { SetValue(EntryBorderColorProperty, value); }
        }

        public double EntryBorderWidth
        {
            get { return (double)GetValue(EntryBorderWidthProperty); }
            set { SetValue(EntryBorderWidthProperty, value); }
        }

        /// <summary>
        /// Used as the registered name of ReturnKeyTypeProperty, so it must stay equal to the
        /// property name for bindings and styles that refer to it.
        /// </summary>
        public const string ReturnKeyPropertyName = "ReturnKeyType";

        public KeyboardReturnType ReturnKeyType
        {
            get { return (KeyboardReturnType)GetValue(ReturnKeyTypeProperty); }
            set { SetValue(ReturnKeyTypeProperty, value); }
        }

        public static readonly BindableProperty ReturnKeyTypeProperty =
            BindableProperty.Create(ReturnKeyPropertyName, typeof(KeyboardReturnType), typeof(CustomEntry), defaultValue: KeyboardReturnType.Default);

        /// <summary>
        /// Registered with no default, so NextView starts as null and OnNext then does nothing.
        /// </summary>
        public static readonly BindableProperty NextViewProperty = BindableProperty.Create("NextView", typeof(View), typeof(CustomEntry));

        public View NextView
        {
            get { return (View)GetValue(NextViewProperty); }
            set { SetValue(NextViewProperty, value); }
        }

        /// <summary>
        /// Picks a branch by the exact runtime type of NextView, so a subclass of DropDownList_View
        /// or DatePicker fails the GetType comparison and gets the plain Focus call.
        /// </summary>
        public void OnNext()
        {
            if (NextView?.GetType() == typeof(DropDownList_View))
            {
                // For both special targets the keyboard is hidden and this entry is unfocused
                // before the target's focus method runs, and the keyboard is hidden once more
                // afterward.
                KeyboardHandler.HideKeyboard();
                if (IsFocused)
                    this.Unfocus();
                ((DropDownList_View)NextView)?.DropDownFocused();
                KeyboardHandler.HideKeyboard();
            }
            else if (NextView?.GetType() == typeof(DatePicker))
            {
                KeyboardHandler.HideKeyboard();
                if (IsFocused)
                    this.Unfocus();
                ((DatePicker)NextView)?.DatePickerFocused();
                KeyboardHandler.HideKeyboard();
            }
            else
            {
                NextView?.Focus();
            }
        }

        public ICommand ReturnKeyClickCommand
        {
            get { return (ICommand)GetValue(ReturnKeyClickCommandProperty); }
            set { SetValue(ReturnKeyClickCommandProperty, value); }
        }

        /// <summary>
        /// Stores a command for the return key; this class keeps it but never executes it.
        /// </summary>
        public static readonly BindableProperty ReturnKeyClickCommandProperty = BindableProperty.Create("ReturnKeyClickCommand", typeof(ICommand), typeof(CustomEntry));

		/// <summary>
		/// A separate focus flag, false by default, kept apart from Entry's own IsFocused.
		/// </summary>
		public static readonly BindableProperty IsCustomFocusedProperty = BindableProperty.Create("IsCustomFocused", typeof(bool), typeof(CustomEntry), false);

		public bool IsCustomFocused
		{
			get { return (bool)GetValue(IsCustomFocusedProperty); }
			set { SetValue(IsCustomFocusedProperty, value); }
		}
	}
}
