using System.Collections.ObjectModel;
using TordaVia.Models.Flight;
using Xamarin.Forms;

namespace TordaVia.Views.Flight
{
    /// <summary>
    /// Web check-in: one row per airline.
    /// </summary>
    public partial class FlightOnlineCheckinPage : ContentPage
    {
        public ObservableCollection<FlightCheckinModel> Airlines { get; } = new ObservableCollection<FlightCheckinModel>();

        public FlightOnlineCheckinPage()
        {
            InitializeComponent();
            BindingContext = this;
        }
    }
}
