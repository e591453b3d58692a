using Xamarin.Forms;

namespace TordaVia.Views.Flight
{
    /// <summary>
    /// A ticket's legs, transits and price (FlightsDetailPageViewModel); PILIH PENERBANGAN goes back to the results
    /// with it.
    /// </summary>
    public partial class FlightsDetailPage : ContentPage
    {
        public FlightsDetailPage()
        {
            InitializeComponent();
        }
    }
}
