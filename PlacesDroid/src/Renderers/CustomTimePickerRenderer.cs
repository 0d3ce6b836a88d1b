/*
 * Styles a CustomTimePicker's native text control and manages what it displays. On attach it
 * applies font, hint color, alignment, background and horizontal padding. It then shows the
 * placeholder in PlaceholderColor, or, when SelectedTime has a value, that time formatted with
 * Format in TextColor. Focus seeds the picker's Time and switches the text to PlaceholderColor,
 * and unfocus restores TextColor. The handlers are kept in fields so OnElementChanged and Dispose
 * can detach the same delegates.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Places.Controls;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Places.Controls.CustomTimePicker), typeof(Places.Droid.Renderers.CustomTimePickerRenderer))]
namespace Places.Droid.Renderers
{
    public class CustomTimePickerRenderer : TimePickerRenderer
    {
        /// <summary>
        /// Lambdas can only be unsubscribed through the same delegate instance, so the handlers are
        /// stored here.
        /// </summary>
        EventHandler<FocusEventArgs> focusedHandler, unfocusedHandler;

        // pass context with the constructor
        public CustomTimePickerRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            // be sure to call the base class implementation
            base.OnElementChanged(e);
            // Detaches from the previous element before the new handlers below overwrite the
            // fields.
            if (e.OldElement != null)
            {
                e.OldElement.Focused -= focusedHandler;
                e.OldElement.Unfocused -= unfocusedHandler;
            }

            var view = (CustomTimePicker)Element;
            if (view != null && Control != null)
            {
                SetFont(view);

                SetPlaceholderColor(view);

                SetTextAlign(view);

                SetBackgroundColor(view);

                // Adds 10 Forms units of padding on the left and right, converted by FdpToPix; a
                // ratio of 3 gives 30 px.
                Control.SetPadding(FdpToPix(Context, 10), 0, FdpToPix(Context, 10), 0);


                // With no placeholder the text is black; otherwise the placeholder appears in
                // PlaceholderColor until a time is selected.
                if (string.IsNullOrEmpty(view.Placeholder))
                {
                    Control.SetTextColor(Xamarin.Forms.Color.Black.ToAndroid());
                }
                else
                {
                    Control.SetTextColor(view.PlaceholderColor.ToAndroid());
                    Control.Text = view.Placeholder;
                }
                if (view.SelectedTime.HasValue)
                {
                    // Today's date plus the TimeSpan gives a DateTime that Format can render;
                    // 14:30 with hh:mm tt shows 02:30 PM in an English culture.
                    DateTime displayTime = DateTime.Today.Add(view.SelectedTime.Value);
                    Control.Text = displayTime.ToString(view.Format);
                    Control?.SetTextColor(view.TextColor.ToAndroid());
                }

                // Seeds Time with the current time of day when nothing is selected, and with the
                // selected time otherwise.
                view.Focused += focusedHandler = (sender, ea) =>
                {
                    if (!view.SelectedTime.HasValue)
                    {
                        view.Time = DateTime.Now.TimeOfDay;
                    }
                    else
                    {
                        view.Time = view.SelectedTime.Value;
                    }
                    Control?.SetTextColor(view.PlaceholderColor.ToAndroid());
                };
                view.Unfocused += unfocusedHandler = (sender, ea) =>
                {
                    Control?.SetTextColor(view.TextColor.ToAndroid());
                };
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The handlers are removed while Element is still set, before the base disposal runs.
            if (disposing && Element != null)
            {
                Element.Focused -= focusedHandler;
                Element.Unfocused -= unfocusedHandler;
            }
            base.Dispose(disposing);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // be sure to call the base class implementation
            base.OnElementPropertyChanged(sender, e);

            CustomTimePicker view = sender as CustomTimePicker;

            if (e.PropertyName == CustomTimePicker.SelectedTimeProperty.PropertyName && view != null)
            {

                // A SelectedTime cleared to null leaves the previous text in place, since only new
                // values are rendered.
                if (view.SelectedTime.HasValue)
                {
                    DateTime displayTime = DateTime.Today.Add(view.SelectedTime.Value);
                    Control.Text = displayTime.ToString(view.Format);
                    Control?.SetTextColor(view.TextColor.ToAndroid());
                }
            }
        }

        private void SetBackgroundColor(CustomTimePicker view)
        {
            Control.SetBackgroundColor(view.BackgroundColor.ToAndroid());
        }

        private void SetFont(CustomTimePicker view)
        {
            // A font size of zero or less falls back to 15.
            float fontSize = view.FontSize <= 0 ? 15 : (float)view.FontSize;
            Control.TextSize = fontSize;
            // If the font asset cannot be loaded, the exception is swallowed and the control keeps
            // its current typeface.
            try
            {
                Typeface font = Typeface.CreateFromAsset(Forms.Context.Assets, "FiraSans-Regular.ttf");
                Control.Typeface = font;
            }
            catch (Exception) { }
        }

        private void SetTextAlign(CustomTimePicker view)
        {
            // A null TextAlign leaves gravity unchanged. End and Center are matched exactly and
            // case-sensitively, and any other value gives FillVertical.
            if (view.TextAlign != null)
            {

                if (view.TextAlign == "End")
                {
                    Control.Gravity = GravityFlags.End | GravityFlags.CenterVertical;
                }
                else if (view.TextAlign == "Center")
                {
                    Control.Gravity = GravityFlags.Center;
                }
                else
                {
                    Control.Gravity = GravityFlags.FillVertical;
                }
            }
        }

        private void SetPlaceholderColor(CustomTimePicker view)
        {
            // Hint text takes the element's TextColor.
            Control.SetHintTextColor(view.TextColor.ToAndroid());
        }

        /// <summary>
        /// Scales Forms units by screen pixels over page width, e.g. 1080 px over a 360-wide page
        /// gives 3, so 10 becomes 30; before the page is laid out (width -1 or 0) the screen
        /// density is used. Adding 0.5 before truncating rounds to nearest.
        /// </summary>
        public int FdpToPix(Context context, float fdp)
        {
            float width = context.Resources.DisplayMetrics.WidthPixels;
            // Application.Current.MainPage must be set here, since its Width is read.
            float appWidth = (float)Xamarin.Forms.Application.Current.MainPage.Width;

            var ratio = appWidth > 0 ? width / appWidth : context.Resources.DisplayMetrics.Density;

            return (int)(fdp * ratio + 0.5f);
        }
    }
}
