/*
 * Creates the tabbed main page and binds it to a new MainViewModel. On Android it sets the tab bar
 * colour. It turns off swipe paging, so swiping does not move between tabs.
 */
using Places.ViewModels;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace Places.Views
{
    public partial class MainPage : Xamarin.Forms.TabbedPage
    {
        private MainViewModel _model;
        public MainPage()
        {
            InitializeComponent();
            _model = new MainViewModel();
            BindingContext = _model;
            
            if (Device.RuntimePlatform == Device.Android)
            {
                BarBackgroundColor = Color.FromHex("#865FC5");
            }
            this.On<Android>().SetIsSwipePagingEnabled(false);
        }
    }
}
