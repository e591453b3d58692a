using Xamarin.Forms;

namespace TordaVia.Views.Hotel
{
    /// <summary>
    /// The hotel bookings (HotelReportPageViewModel).
    /// </summary>
    public partial class HotelReportPage : ContentPage
    {
        public HotelReportPage()
        {
            InitializeComponent();
        }
    }
}
