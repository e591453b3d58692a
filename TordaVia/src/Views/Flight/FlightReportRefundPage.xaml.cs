using Xamarin.Forms;

namespace TordaVia.Views.Flight
{
    /// <summary>
    /// The refund or rebook requests (FlightReportRefundPageViewModel, by REFUND_OR_REBOOK) between two dates.
    /// </summary>
    public partial class FlightReportRefundPage : ContentPage
    {
        public FlightReportRefundPage()
        {
            InitializeComponent();
        }
    }
}
