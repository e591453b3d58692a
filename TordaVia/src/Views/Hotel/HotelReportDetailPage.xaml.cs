using TordaVia.ViewModels.Hotel;
using Xamarin.Forms;

namespace TordaVia.Views.Hotel
{
    /// <summary>
    /// One hotel booking (HotelReportDetailPageViewModel): opened from the report list with its id, or with
    /// new HotelReportDetailPage(id) after paying.
    /// </summary>
    public partial class HotelReportDetailPage : ContentPage
    {
        public HotelReportDetailPage()
        {
            InitializeComponent();
        }

        public HotelReportDetailPage(string id) : this()
        {
            (BindingContext as HotelReportDetailPageViewModel).LoadDetailReport(id);
        }
    }
}
