/*
 * Popup page built from compiled XAML that the back button cannot dismiss.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.PPOB
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransDetailPop : PopupPage
    {
        public TransDetailPop()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the popup stays open.
            return true;
        }
    }
}
