using Xamarin.Forms;

namespace TordaVia.Views.Hotel
{
    /// <summary>
    /// The booking made, with its countdown, before paying (HotelSummaryPageVM).
    /// </summary>
    public partial class HotelSummaryPage : ContentPage
    {
        public HotelSummaryPage(HotelSummaryPageVM vm)
        {
            InitializeComponent();
            BindingContext = vm;
        }
    }
}
