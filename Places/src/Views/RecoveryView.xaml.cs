/*
 * Builds the recovery page from its compiled XAML and binds it to a new view model of its own.
 */
using Places.Controls;
using Places.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Places.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecoveryView : ContentPage
    {
        private RecoveryViewModel model;
        public RecoveryView()
        {
            InitializeComponent();
            model = new RecoveryViewModel();
            // The model gets this page as a reference before it becomes the binding context.
            model.Page = this;
            BindingContext = model;
        }
    }
}
