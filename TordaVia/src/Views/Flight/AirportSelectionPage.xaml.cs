using Xamarin.Forms;

namespace TordaVia.Views.Flight
{
    /// <summary>
    /// The airport list of the search form (AirportSelectionPageViewModel): searchable, goes back with the pick.
    /// </summary>
    public partial class AirportSelectionPage : ContentPage
    {
        public AirportSelectionPage()
        {
            InitializeComponent();
        }
    }
}
