using TordaVia.ViewModels.Hotel;
using Xamarin.Forms;

namespace TordaVia.Views.Hotel
{
    /// <summary>
    /// The booking form after a hotel's detail: a room per booked room (RoomChooser) and the guest; its view model is
    /// the detail's.
    /// </summary>
    public partial class HotelBookingPage : ContentPage
    {
        public HotelBookingPage(HotelDetailPageViewModel detail)
        {
            InitializeComponent();
            BindingContext = detail;
        }
    }
}
