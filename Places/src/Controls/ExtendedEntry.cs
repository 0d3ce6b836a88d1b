/*
 * The IsValid change callback and the Focused and Unfocused handlers all call UpdateLineColor,
 * which is the only writer of LineColorToApply. Subclasses change the three colours by overriding
 * the virtual properties, as ExtendedEntryGray does.
 */
using Xamarin.Forms;

namespace Places.Controls
{
    /// <summary>
    /// Entry whose LineColorToApply follows its validity and focus: InvalidLineColor while not
    /// valid, FocusLineColor while focused, LineColor otherwise.
    /// </summary>
    public class ExtendedEntry : Entry
    {
        public static readonly BindableProperty IsValidProperty = BindableProperty.Create(nameof(IsValid), typeof(bool), typeof(ExtendedEntry), true, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((ExtendedEntry)bindable).UpdateLineColor());

        public static readonly BindableProperty LineColorToApplyProperty = BindableProperty.Create(nameof(LineColorToApply), typeof(Color), typeof(ExtendedEntry), Color.Default);

        public ExtendedEntry()
        {
            Focused += (sender, e) => UpdateLineColor();
            Unfocused += (sender, e) => UpdateLineColor();
            // This sets the first colour: IsValid starts at its default true, which never fires
            // the change callback.
            UpdateLineColor();
        }

        public bool IsValid
        {
            get { return (bool)GetValue(IsValidProperty); }
            set { SetValue(IsValidProperty, value); }
        }

        public Color LineColorToApply
        {
            get { return (Color)GetValue(LineColorToApplyProperty); }
            // The setter is private, so bindings can only read the colour; IsValid and focus drive
            // it.
            private set { SetValue(LineColorToApplyProperty, value); }
        }

        protected virtual Color LineColor => Color.White;
        protected virtual Color FocusLineColor => Color.FromHex("#FF9F43");
        protected virtual Color InvalidLineColor => Color.FromHex("#E74C3C");

        void UpdateLineColor()
        {
            // Invalid outranks focus: a focused entry that is not valid shows InvalidLineColor.
            // For example, with IsValid true and focus, ExtendedEntryGray shows its purple focus
            // colour.
            LineColorToApply = !IsValid ? InvalidLineColor : IsFocused ? FocusLineColor : LineColor;
        }
    }
}
