using Prism.Mvvm;

namespace TordaVia.ViewModels.Flight
{
    /// <summary>
    /// The booking summary (FlightSummaryPage): the picked flights and fare, one row per passenger filled through
    /// FlightTravelerFiller, the buyer's contact; PESAN books through /airlines/booking, or /airlines/booking_issued
    /// when the fare says it is issued at once, and opens the new transaction. The keys of what it is opened with.
    /// </summary>
    public partial class FlightSummaryPageViewModel : BindableBase
    {
        public static readonly string FLIGHT_QUERY_DOM = "flight.summary.query";
        public static readonly string FLIGHT_DEP = "flight.summary.dep";
        public static readonly string FLIGHT_RET = "flight.summary.ret";
        public static readonly string FLIGHT_FARE = "flight.summary.fare";
    }
}
