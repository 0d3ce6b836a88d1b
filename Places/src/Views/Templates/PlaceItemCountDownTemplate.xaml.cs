/*
 * Code-behind for a reusable content view whose layout is declared in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Places.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlaceItemCountDownTemplate : ContentView
    {
        public PlaceItemCountDownTemplate()
        {
            // Builds the controls declared in the paired XAML; without this call the view stays
            // empty.
            InitializeComponent();
        }
    }
}
