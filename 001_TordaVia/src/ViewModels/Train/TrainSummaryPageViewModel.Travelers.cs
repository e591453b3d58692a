using Prism.Commands;
using TordaVia.Models.Flight;
using TordaVia.Views.Flight;

namespace TordaVia.ViewModels.Train
{
    public partial class TrainSummaryPageViewModel
    {
        private DelegateCommand<FlightTraveler> _travelerTapped;

        /// <summary>
        /// The traveler form on the tapped passenger's row (a train asks for the identity number, NIK); the filled
        /// passenger takes the row's place.
        /// </summary>
        public DelegateCommand<FlightTraveler> TravelerTapped =>
            _travelerTapped ?? (_travelerTapped = new DelegateCommand<FlightTraveler>(async traveler =>
            {
                var filled = await FlightTravelerFiller.Fill(traveler, false, true, false);
                if (filled != null)
                    Travelers[Travelers.IndexOf(traveler)] = filled;
            }));
    }
}
