/*
 * Modal inquiry popup that logs an analytics event when created and passes its password area to
 * its view model.
 */
using TordaVia.ViewModels.PPOB;
using Microsoft.AppCenter.Analytics;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.PPOB
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PPOBInquiryPop : PopupPage
    {
        public PPOBInquiryPop()
        {
            // Builds the XAML-defined controls, which sets PasswdArea before it is handed on
            // below.
            InitializeComponent();

            Analytics.TrackEvent("INQUIRY POP");

            (this.BindingContext as PPOBInquiryPopViewModel).SetPassArea(PasswdArea);
        }

        /// <summary>
        /// Returning false keeps the popup open when the background is tapped.
        /// </summary>
        protected override bool OnBackgroundClicked() => false;

        /// <summary>
        /// Returning true marks back presses handled, so back never dismisses it.
        /// </summary>
        protected override bool OnBackButtonPressed() => true;
    }
}
