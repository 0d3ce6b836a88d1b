/*
 * Code-behind of a XAML content view; the constructor only loads its compiled layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Places.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlaceItemTemplate : ContentView
    {
        public PlaceItemTemplate()
        {
            InitializeComponent();
        }
    }
}
