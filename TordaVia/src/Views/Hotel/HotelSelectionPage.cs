using System.Collections.Generic;
using TordaVia.Models.APIModels.Hotel;
using Xamarin.Forms;

namespace TordaVia.Views.Hotel
{
    /// <summary>
    /// The hotel city list (HotelSelectionPageViewModel). The cities it fetched are kept here for the next visit.
    /// </summary>
    public class HotelSelectionPage : ContentPage
    {
        public static List<HotelCity> CityHotels { get; set; }
        public static List<HotelCity> CityHotels_Intl { get; set; }
    }
}
