using System;
using System.Threading.Tasks;
using TordaVia.Models.Flight;
using TordaVia.ViewModels.Ship;
using Xamarin.Forms;

namespace TordaVia.Views.Ship
{
    /// <summary>
    /// The form of one ship passenger (ShipTravelerFillerViewModel), opened modally by Fill; the view model's checks send
    /// "formalert" codes, shown here as alerts, and a saved form comes back through ThisContext.UpdateTravelerView to
    /// the opener's saved action.
    /// </summary>
    public partial class ShipTravelerFiller : ContentPage
    {
        public static ShipTravelerFiller ThisContext { get; private set; }

        private Action<FlightTraveler> _saved;

        private static readonly string[] Alerts =
        {
            "Pilih titel penumpang",
            "Nama penumpang harus diisi",
            "Nomor identitas penumpang minimal 5 karakter",
        };

        public ShipTravelerFiller()
        {
            InitializeComponent();
            MessagingCenter.Subscribe<ShipTravelerFillerViewModel, int>(this, "formalert", async (vm, code) =>
                await DisplayAlert("KESALAHAN", Alerts[code], "OK"), (ShipTravelerFillerViewModel)BindingContext);
        }

        /// <summary>
        /// Opens the form on the index-th traveler of its age; saved gets the filled traveler. The birth date is asked
        /// for infants only.
        /// </summary>
        public static Task Fill(FlightTraveler traveler, int index, Action<FlightTraveler> saved)
        {
            var page = new ShipTravelerFiller { _saved = saved };
            ThisContext = page;
            ((ShipTravelerFillerViewModel)page.BindingContext).SetCurrentTraveler(traveler, index);
            page.BirthdayRow.IsVisible = traveler.Age != FlightTraveler.Ages.Adult;
            return Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(page));
        }

        public void UpdateTravelerView(FlightTraveler traveler)
        {
            _saved?.Invoke(traveler);
        }
    }
}
