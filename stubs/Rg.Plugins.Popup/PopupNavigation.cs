// Stand-in for Rg.Plugins.Popup's PopupNavigation (Rg.Plugins.Popup.Services) and its INavigation extensions
// (Rg.Plugins.Popup.Extensions). Keeps a real popup stack: a pushed page gets Application.Current as Parent
// and Appearing; a popped page gets Disappearing and loses its Parent. The device shows the top popup.
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Contracts
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }

        Task PushAsync(PopupPage page, bool animate = true);

        Task PopAsync(bool animate = true);

        Task PopAllAsync(bool animate = true);

        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}

namespace Rg.Plugins.Popup.Services
{
    using Rg.Plugins.Popup.Contracts;

    public class PopupNavigation : IPopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigation();

        private readonly List<PopupPage> _stack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => _stack.AsReadOnly();

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            // Pushing a page already on the stack adds it twice here; Rg.Plugins.Popup throws
            // instead.
            _stack.Add(page);
            page.Parent = Application.Current;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            // An empty stack is a no-op here; Rg.Plugins.Popup throws.
            return _stack.Count == 0 ? Task.CompletedTask : RemovePageAsync(_stack[_stack.Count - 1], animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            while (_stack.Count > 0)
            {
                await PopAsync(animate);
            }
        }

        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            // An absent page is ignored here, where the library throws.
            if (_stack.Remove(page))
            {
                page.SendDisappearing();
                page.Parent = null;
            }
            return Task.CompletedTask;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PushPopupAsync(this INavigation sender, PopupPage page, bool animate = true)
        {
            return PopupNavigation.Instance.PushAsync(page, animate);
        }

        public static Task PopPopupAsync(this INavigation sender, bool animate = true)
        {
            return PopupNavigation.Instance.PopAsync(animate);
        }
    }
}
