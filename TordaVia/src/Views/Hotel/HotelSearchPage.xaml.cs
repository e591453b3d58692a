using System;
using TordaVia.ViewModels.Hotel;
using Xamarin.Forms;

namespace TordaVia.Views.Hotel
{
    public partial class HotelSearchPage : ContentPage
    {
        /// <summary>
        /// Which city list the hotel city selection shows: domestic, else international.
        /// </summary>
        public static bool IsDomesticMode { get; set; }

        /// <summary>
        /// The hotels near the user that the destination picker found last.
        /// </summary>
        public static InitListGroup NearbyItems { get; set; }

        public HotelSearchPage()
        {
            InitializeComponent();

            // The night picker's handler reads the picker itself.
            (BindingContext as HotelSearchPageViewModel).SetPicker(NightPicker);
        }

        private void GuestSelect_OnTapped(object sender, EventArgs e)
        {
            Utils.Utils.AnimatePopup(GuestPop, GuestPopDim, null, true);
        }

        private void CloseGuestPop(object sender, EventArgs e)
        {
            Utils.Utils.AnimatePopup(GuestPop, GuestPopDim, null, false);
        }
    }
}
