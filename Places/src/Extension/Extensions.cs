using System;
using Xamarin.Forms;

namespace Places.Extension
{
    /// <summary>
    /// The extensions.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// The find absolute layout parent.
        /// </summary>
        /// <param name="ve">
        /// The ve.
        /// </param>
        /// <returns>
        /// The <see cref="AbsoluteLayout"/>.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// </exception>
        public static AbsoluteLayout FindAbsoluteLayoutParent(this VisualElement ve)
        {
            // Includes the element itself. It walks parents until a non-VisualElement or null
            // parent is reached.
            for (; ve != null; ve = ve.Parent as VisualElement)
            {
                var absoluteLayout = ve as AbsoluteLayout;
                if (absoluteLayout != null)
                {
                    return absoluteLayout;
                }
            }

            throw new InvalidOperationException("There should be an AbsoluteLayout parent");
        }

        /// <summary>
        /// The bounds within absolute layout parent.
        /// </summary>
        /// <param name="ve">
        /// The ve.
        /// </param>
        /// <returns>
        /// The <see cref="Rectangle"/>.
        /// </returns>
        public static Rectangle BoundsWithinAbsoluteLayoutParent(this VisualElement ve)
        {
            // Starts in the element's own parent coordinates and adds each ancestor's offset on
            // the way up.
            var rect = ve.Bounds;

            do
            {
                ve = ve.Parent as VisualElement;

                // The layout's own offset is not added, so the result is relative to the
                // AbsoluteLayout.
                if (ve is AbsoluteLayout)
                {
                    return rect;
                }

                if (ve != null)
                {
                    rect = rect.Offset(ve.Bounds.Left, ve.Bounds.Top);
                }

                var scrollView = ve as ScrollView;
                if (scrollView != null)
                {
                    // Scrolled content moves opposite to the scroll position.
                    rect = rect.Offset(-scrollView.ScrollX, -scrollView.ScrollY);
                }
            }
            while (ve != null);

            // With no AbsoluteLayout ancestor, the result is relative to the topmost
            // VisualElement.
            return rect;
        }

        /// <summary>
        /// The find scroll view parent.
        /// </summary>
        /// <param name="ve">
        /// The ve.
        /// </param>
        /// <returns>
        /// The <see cref="ScrollView"/>.
        /// </returns>
        public static ScrollView FindScrollViewParent(this VisualElement ve)
        {
            for (; ve != null; ve = ve.Parent as VisualElement)
            {
                var scrollView = ve as ScrollView;
                if (scrollView != null)
                {
                    return scrollView;
                }
            }

            return null;
        }
    }
}
