using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace TordaVia.Views
{
    /// <summary>
    /// A popup that gives one answer: Ask shows it and waits; a button closes it with its answer, a tap beside it or
    /// Back with the default (null, false).
    /// </summary>
    public abstract class AnswerPopupPage<T> : PopupPage
    {
        readonly TaskCompletionSource<T> _result = new TaskCompletionSource<T>();

        protected Task<T> Ask()
        {
            PopupNavigation.Instance.PushAsync(this);
            return _result.Task;
        }

        protected async void Close(T answer)
        {
            await PopupNavigation.Instance.RemovePageAsync(this);
            _result.TrySetResult(answer);
        }

        protected override bool OnBackgroundClicked()
        {
            Close(default);
            return false;
        }

        protected override bool OnBackButtonPressed()
        {
            Close(default);
            return true;
        }
    }
}
