using System;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using TordaVia.Models;
using TordaVia.Models.Flight;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Flight
{
    /// <summary>
    /// The flight search form: route, dates, round trip and passengers. PassengerPop is the
    /// popup's working copy of Passenger.
    /// </summary>
    public class FlightSearchPageViewModel : BindableBase
    {
        public static string AIRPORT_TYPE_LABEL = "type_airport";
        public static string AIRPORT_TYPE_DATA = "airport";
        public static string AIRPORT_TYPE_DOMESTIC = "airport_domestic";
        public static string DATE_TYPE_LABEL = "type_date";
        public static string DATE_TYPE_DATA = "date";

        private Airport _origin;
        private Airport _destination;
        private DateTime _departDate;
        private DateTime _returnDate;
        private bool _isRoundTrip;
        private bool _isDomestic = true;
        private PassengerForm _passenger;
        private PassengerForm _passengerPop;
        private DelegateCommand<string> _pulangSwitcher;
        private DelegateCommand _passengerSelection;

        public FlightSearchPageViewModel()
        {
            Origin = new Airport { Code = "CGK", Name = "Soekarno-Hatta", City = "Jakarta", Country = "Indonesia" };
            Destination = new Airport { Code = "DPS", Name = "I Gusti Ngurah Rai", City = "Denpasar", Country = "Indonesia" };
            DepartDate = DateTime.Now.AddDays(1);
            ReturnDate = DateTime.Now.AddDays(4);
            Passenger = new PassengerForm { Adult = 1, Child = 0, Baby = 0 };
            PassengerPop = Clone(Passenger);
        }

        public Airport Origin { get => _origin; set => SetProperty(ref _origin, value); }
        public Airport Destination { get => _destination; set => SetProperty(ref _destination, value); }
        public DateTime DepartDate { get => _departDate; set => SetProperty(ref _departDate, value); }
        public DateTime ReturnDate { get => _returnDate; set => SetProperty(ref _returnDate, value); }
        public bool IsRoundTrip { get => _isRoundTrip; set => SetProperty(ref _isRoundTrip, value); }
        public bool IsDomestic { get => _isDomestic; set => SetProperty(ref _isDomestic, value); }
        public PassengerForm Passenger { get => _passenger; set => SetProperty(ref _passenger, value); }
        public PassengerForm PassengerPop { get => _passengerPop; set => SetProperty(ref _passengerPop, value); }

        /// <summary>
        /// The round-trip switch hands its state on as "True" or "False".
        /// </summary>
        public DelegateCommand<string> PulangSwitcher =>
            _pulangSwitcher ?? (_pulangSwitcher = new DelegateCommand<string>(arg => IsRoundTrip = "True".Equals(arg)));

        /// <summary>
        /// Asks the page to open the passenger popup.
        /// </summary>
        public DelegateCommand PassengerSelection =>
            _passengerSelection ?? (_passengerSelection = new DelegateCommand(() => MessagingCenter.Send(this, "showpop", PassengerPop)));

        /// <summary>
        /// Deep copy through a JSON round trip, so members marked JsonIgnore are not copied.
        /// </summary>
        public static T Clone<T>(T source)
        {
            if (source == null)
                return default(T);
            var settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source), settings);
        }
    }
}
