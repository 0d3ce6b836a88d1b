/*
 * Code-behind for a ContentView whose layout is defined in XAML and compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Places.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlaceItemFavoriteTemplate : ContentView
    {
        public PlaceItemFavoriteTemplate()
        {
            // Builds the child elements declared in the XAML, so they exist only after this call.
            InitializeComponent();
        }
    }
}
