/*
 * Shows an alert, or a confirm that gives true when the accept button is pressed.
 */
using System.Threading.Tasks;

namespace Places.Services.Dialog
{
    public interface IDialogService
    {
        Task ShowAlertAsync(string message, string title, string buttonLabel);
        Task<bool> ShowConfirmAsync(string message, string title, string acceptLabel, string cancelLabel);
    }
}
