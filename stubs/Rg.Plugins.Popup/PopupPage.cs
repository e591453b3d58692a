// Stand-in for Rg.Plugins.Popup's PopupPage (Rg.Plugins.Popup.Pages): a page shown over the current page.
// Only what TordaVia uses: a ContentPage (XAML root) with the OnBackgroundClicked hook.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        /// <summary>
        /// Called when the dimmed background around the popup is tapped; returning true closes it.
        /// </summary>
        protected virtual bool OnBackgroundClicked()
        {
            return true;
        }
    }
}

namespace Rg.Plugins.Popup.Animations
{
    // Stand-in: the namespace is declared by XAML prefixes only; no animation type is used.
    internal static class NamespacePlaceholder
    {
    }
}
