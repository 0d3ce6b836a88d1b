/*
 * Reusable Xamarin.Forms view whose layout comes from build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Places.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommunesItemTemplate : ContentView
    {
		public CommunesItemTemplate ()
		{
			// Creates the XAML-declared children; they don't exist before this call.
			InitializeComponent ();
		}
	}
}
