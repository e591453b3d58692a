using System;
using Prism.Mvvm;

namespace TordaVia.ViewModels.Flight
{
    public class FlightSummaryPageViewModel : BindableBase
    {
        public static readonly string FLIGHT_QUERY_DOM = "flight.summary.query";
        public static readonly string FLIGHT_DEP = "flight.summary.dep";
        public static readonly string FLIGHT_RET = "flight.summary.ret";
        public static readonly string FLIGHT_FARE = "flight.summary.fare";
    }
}
