using Prism.Navigation;
using Xamarin.Forms;

namespace TordaVia.Views.PPOB
{
    /// <summary>
    /// The Indosat offer that the PPOB and pulsa banners open; it is handed the opener's navigation service.
    /// </summary>
    public class IndosatComNominalSelect : ContentPage
    {
        public IndosatComNominalSelect(INavigationService navigationService)
        {
        }
    }
}
