/*
 * Lists a fixed set of airlines, each built by Airline from a display name and a site key. A
 * tapped row opens its check-in URL and a tapped help control opens its help URL in the system
 * browser. The page is its own binding context, so the XAML binds straight to Airlines.
 */
using System;
using System.Collections.ObjectModel;
using TordaVia.Models.Flight;
using Xamarin.Forms;

namespace TordaVia.Views.Flight
{
    /// <summary>
    /// Web check-in: one row per airline; a row opens the airline's check-in page, "Bantuan" its help page.
    /// </summary>
    public partial class FlightOnlineCheckinPage : ContentPage
    {
        public ObservableCollection<FlightCheckinModel> Airlines { get; } = new ObservableCollection<FlightCheckinModel>
        {
            Airline("Garuda Indonesia", "garuda-indonesia"),
            Airline("Citilink", "citilink"),
            Airline("Lion Air", "lionair"),
            Airline("Batik Air", "batikair"),
            Airline("AirAsia", "airasia"),
        };

        public FlightOnlineCheckinPage()
        {
            InitializeComponent();
            BindingContext = this;
        }

        /// <summary>
        /// All three URLs come from one pattern around the site key, so adding an airline takes one
        /// line in Airlines.
        /// </summary>
        private static FlightCheckinModel Airline(string name, string site)
        {
            return new FlightCheckinModel
            {
                Name = name,
                Logo = "https://www." + site + ".example/logo.png",
                CheckinUrl = "https://www." + site + ".example/web-checkin",
                HelpUrl = "https://www." + site + ".example/bantuan/check-in",
            };
        }

        private void Airline_Tapped(object sender, ItemTappedEventArgs e)
        {
            // e.Item is the row's FlightCheckinModel because Airlines is the list's item source.
            Device.OpenUri(new Uri(((FlightCheckinModel)e.Item).CheckinUrl));
        }

        private void Help_Tapped(object sender, EventArgs e)
        {
            // The help control sits inside a row, so its binding context is that row's
            // FlightCheckinModel.
            Device.OpenUri(new Uri(((FlightCheckinModel)((BindableObject)sender).BindingContext).HelpUrl));
        }
    }
}
