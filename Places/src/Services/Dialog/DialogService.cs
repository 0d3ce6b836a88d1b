using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Places.Services.Dialog
{
    /// <summary>
    /// Shows alerts on the page in front: the top modal page, else the main page.
    /// </summary>
    class DialogService : IDialogService
    {
        public Task ShowAlertAsync(string message, string title, string buttonLabel)
        {
            return CurrentPage.DisplayAlert(title, message, buttonLabel);
        }

        public Task<bool> ShowConfirmAsync(string message, string title, string acceptLabel, string cancelLabel)
        {
            return CurrentPage.DisplayAlert(title, message, acceptLabel, cancelLabel);
        }

        static Page CurrentPage
        {
            get
            {
                var mainPage = Application.Current.MainPage;
                return mainPage.Navigation.ModalStack.LastOrDefault() ?? mainPage;
            }
        }
    }
}
