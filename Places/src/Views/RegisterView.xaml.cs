/*
 * Code-behind that creates a RegisterViewModel, gives it this page, and makes it the binding
 * context for the XAML.
 */
using Places.Controls;
using Places.ViewModels;
using Xamarin.Forms;

namespace Places.Views
{
    public partial class RegisterView : ContentPage
    {
        RegisterViewModel model;
        public RegisterView ()
        {
            InitializeComponent ();
            model = new RegisterViewModel ();
            model.Page = this;
            // Assigned after Page is set, so the model already refers to this page when the XAML
            // bindings first resolve against it.
            BindingContext = model;
        }
    }
}
