using TordaVia.ViewModels.Hotel;
using Xamarin.Forms;

namespace TordaVia.Views.Hotel
{
    /// <summary>
    /// The hotel search form laid over the result page to change the search; vm is the form it is bound to.
    /// </summary>
    public class HotelSearchPagePopup : ContentView
    {
        internal HotelSearchPageViewModel vm => BindingContext as HotelSearchPageViewModel;
    }
}
