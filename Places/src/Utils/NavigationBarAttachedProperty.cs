/*
 * Defines an attachable TextColor property for pages. Setting it through SetTextColor stores the
 * colour and also asks a parent CustomNavigationPage to restyle its bar for that page.
 */
using Places.Views;
using Xamarin.Forms;

namespace Places.Utils
{
    public static class NavigationBarAttachedProperty
    {

        public static readonly BindableProperty TextColorProperty = BindableProperty.CreateAttached(propertyName: "TextColor",
            returnType: typeof(Color),
            declaringType: typeof(NavigationBarAttachedProperty),
            defaultValue: Color.Default);

        public static Color GetTextColor(BindableObject view)
        {
            return (Color)view.GetValue(TextColorProperty);
        }

        /// <summary>
        /// No property-changed callback is registered, so only calls through this setter notify the
        /// navigation page. Values set any other way are stored but not applied. Pages whose parent
        /// is not a CustomNavigationPage just keep the value.
        /// </summary>
        public static void SetTextColor(BindableObject view, Color value)
        {
            view.SetValue(TextColorProperty, value);
            var page = (view as Page);
            var navigationPage = (page?.Parent as CustomNavigationPage);
            navigationPage?.ApplyNavigationTextColor(page);
        }
    }
}
