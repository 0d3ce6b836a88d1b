/*
 * A drop-down content view, built from its compiled XAML, that hands its inner list and wrapper
 * elements to callers.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Places.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DropDown_View : ContentView
    {
        public DropDown_View()
        {
            // Fills the XAML-named fields, so ListView and WrapperView return null before this
            // runs.
            InitializeComponent();
        }

        public ListView ListView => _listView;

        public ContentView WrapperView => _dropdownWrapper;
    }
}
