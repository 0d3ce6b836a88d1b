namespace Places.Views.Templates {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class PlaceItemTemplate : global::Xamarin.Forms.ContentView {
        
        /// <summary>
        /// InitializeComponent must run first; it builds the card's bindings and styles from the
        /// XAML.
        /// </summary>
        public PlaceItemTemplate() {
            this.InitializeComponent();
        }
    }
}
