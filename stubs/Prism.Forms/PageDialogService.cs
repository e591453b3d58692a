// Stand-in for Prism's IPageDialogService (Prism.Services): alerts and action sheets shown through
// Xamarin.Forms' own page dialogs on Application.Current.MainPage, which the device answers.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Services
{
    /// <summary>
    /// Prism's DisplayActionSheetAsync overload that takes IActionSheetButton objects, each
    /// carrying its own command, is absent here; only the plain string form exists.
    /// </summary>
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);

        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);

        Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons);
    }

    public class PageDialogService : IPageDialogService
    {
        private static Page Page => Application.Current.MainPage;

        public Task DisplayAlertAsync(string title, string message, string cancelButton)
        {
            return Page.DisplayAlert(title, message, cancelButton);
        }

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
        {
            return Page.DisplayAlert(title, message, acceptButton, cancelButton);
        }

        public Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons)
        {
            return Page.DisplayActionSheet(title, cancelButton, destroyButton, otherButtons);
        }
    }
}
