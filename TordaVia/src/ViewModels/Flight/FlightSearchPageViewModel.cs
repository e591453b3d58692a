/*
 * Holds the flight search form: route, dates, trip type, domestic or international mode and
 * passenger counts, with defaults set in the constructor. Airport and date pickers are opened with
 * a label for the field they fill, and their choice comes back through OnNavigatedTo under that
 * label. The swap button only flips IsReversed, so each place that opens a picker, takes its
 * result or submits maps the on-screen slot to the route through that flag. On submit the form is
 * checked, then turned into a SearchDomestic query for the result page. Clone makes a JSON deep
 * copy, which TabHomePageViewModel also uses.
 */
using System;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TordaVia.Models;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Models.Flight;
using TordaVia.Resources;
using TordaVia.Services;
using TordaVia.Views.Flight;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Flight
{
    /// <summary>
    /// The flight search form: route, dates, round trip and passengers. PassengerPop is the
    /// popup's working copy of Passenger. Airports and dates come back from their pickers through
    /// OnNavigatedTo.
    /// </summary>
    public class FlightSearchPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Navigation keys shared with the airport and calendar pickers; both sides have to use the
        /// same strings.
        /// </summary>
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
        private DelegateCommand<string> _airportSelection;
        private DelegateCommand<string> _calendarSelection;
        private DelegateCommand<string> _domesticMode;
        private DelegateCommand _switchFlight;
        private DelegateCommand _flightSearchSubmit;
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;

        public FlightSearchPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            // Default route CGK to DPS, departure tomorrow and return three days after it, with
            // one adult; DateTime.Now keeps the time of day, which submit drops through .Date.
            Origin = new Airport { Code = "CGK", Name = "Soekarno-Hatta", City = "Jakarta", Country = "Indonesia" };
            Destination = new Airport { Code = "DPS", Name = "I Gusti Ngurah Rai", City = "Denpasar", Country = "Indonesia" };
            DepartDate = DateTime.Now.AddDays(1);
            ReturnDate = DateTime.Now.AddDays(4);
            Passenger = new PassengerForm { Adult = 1, Child = 0, Baby = 0 };
            // PassengerPop starts as a separate copy, so edits made to the popup object do not
            // change Passenger itself.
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
        /// The swap button turns the route around; the airports stay where they are on screen.
        /// </summary>
        public bool IsReversed { get; private set; }

        /// <summary>
        /// "1" picks the origin, "2" the destination, from the list of the current mode.
        /// </summary>
        public DelegateCommand<string> AirportSelection =>
            _airportSelection ?? (_airportSelection = new DelegateCommand<string>(arg => _navigationService.NavigateAsync("AirportSelectionPage", new NavigationParameters
            {
                { AIRPORT_TYPE_DOMESTIC, IsDomestic },
                { AIRPORT_TYPE_LABEL, (arg == "1") != IsReversed ? "1" : "2" },
            })));

        /// <summary>
        /// "1" picks the departure date, "2" the return date.
        /// </summary>
        public DelegateCommand<string> CalendarSelection =>
            _calendarSelection ?? (_calendarSelection = new DelegateCommand<string>(arg => _navigationService.NavigateAsync("CalendarSelectorPage", new NavigationParameters
            {
                { DATE_TYPE_LABEL, arg },
            })));

        /// <summary>
        /// The domestic and international tabs hand on "True" and "False". The airport list kept by
        /// the search page is of one mode, so a change of mode drops it.
        /// </summary>
        public DelegateCommand<string> DomesticMode =>
            _domesticMode ?? (_domesticMode = new DelegateCommand<string>(arg =>
            {
                // A tap on the mode already active returns early, so the cached airport lists
                // survive.
                if (IsDomestic == "True".Equals(arg))
                    return;
                IsDomestic = "True".Equals(arg);
                // Both static caches on FlightSearchPage are cleared, so neither keeps airports of
                // the old mode.
                FlightSearchPage.AirportData = null;
                FlightSearchPage.AirportsMaster = null;
            }));

        /// <summary>
        /// Only the flag flips; Origin and Destination keep their values, and submit and
        /// OnNavigatedTo read them through IsReversed.
        /// </summary>
        public DelegateCommand SwitchFlight =>
            _switchFlight ?? (_switchFlight = new DelegateCommand(() => IsReversed = !IsReversed));

        /// <summary>
        /// CARI: the schedules of the route, dates and passengers asked.
        /// </summary>
        public DelegateCommand FlightSearchSubmit =>
            _flightSearchSubmit ?? (_flightSearchSubmit = new DelegateCommand(async () =>
            {
                // Example: with Origin CGK, Destination DPS and IsReversed true, org is DPS and
                // des is CGK, so the search runs in the swapped direction.
                var org = IsReversed ? Destination : Origin;
                var des = IsReversed ? Origin : Destination;
                // Compared by airport code only, so two different Airport objects with the same
                // code are rejected.
                if (org.Code == des.Code)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Bandara asal dan tujuan tidak boleh sama", "OK");
                    return;
                }
                // Only calendar days count, so a return on the departure day passes; the check
                // applies to round trips only, since a one-way search sends no return date.
                if (IsRoundTrip && ReturnDate.Date < DepartDate.Date)
                {
                    await _dialogService.DisplayAlertAsync(AppResource.ErrorTitle, "Tanggal pulang tidak boleh sebelum tanggal pergi", "OK");
                    return;
                }
                // Dates go without their time, ReturnDate is null for one-way trips, the counts
                // come from Passenger rather than PassengerPop, and Baby maps to Infant.
                var query = new SearchDomestic
                {
                    ClientId = Constants.ClientId,
                    Origin = org.Code,
                    Destination = des.Code,
                    OrgAir = org,
                    DesAir = des,
                    Flight = IsRoundTrip ? FlightModes.RoundTrip : FlightModes.OneWay,
                    DepartDate = DepartDate.Date,
                    ReturnDate = IsRoundTrip ? ReturnDate.Date : (DateTime?)null,
                    Adult = Passenger.Adult,
                    Child = Passenger.Child,
                    Infant = Passenger.Baby,
                };
                // The domestic mode travels beside the query rather than inside it.
                await _navigationService.NavigateAsync("FlightSearchResult", new NavigationParameters
                {
                    { FlightSearchResultViewModel.SEARCH_QUERY, query },
                    { FlightSearchResultViewModel.SEARCH_DOMESTIC, IsDomestic },
                });
            }));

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

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // The pattern match fails when no Airport value came back, leaving the route
            // unchanged.
            if (parameters.GetValue<Airport>(AIRPORT_TYPE_DATA) is Airport airport)
            {
                // Undoes the mapping AirportSelection applied through IsReversed, so the airport
                // lands in the slot the user tapped. Example: with IsReversed true, tapping slot
                // "1" sends label "2"; on return, "1".Equals("2") is false, and false != true
                // gives true, so Origin is set.
                if ("1".Equals(parameters.GetValue<string>(AIRPORT_TYPE_LABEL)) != IsReversed)
                    Origin = airport;
                else
                    Destination = airport;
            }
            if (parameters.ContainsKey(DATE_TYPE_DATA))
            {
                var date = parameters.GetValue<DateTime>(DATE_TYPE_DATA);
                // A departure later than the current return date pulls the return date up to it.
                // Example: return on day 4 and departure chosen on day 6 set both to day 6.
                if ("1".Equals(parameters.GetValue<string>(DATE_TYPE_LABEL)))
                {
                    DepartDate = date;
                    if (ReturnDate < date)
                        ReturnDate = date;
                }
                else
                {
                    // Any label other than "1" sets the return date with no check here; submit
                    // rejects a round trip whose return falls before departure.
                    ReturnDate = date;
                }
            }
        }

        /// <summary>
        /// Deep copy through a JSON round trip, so members marked JsonIgnore are not copied.
        /// </summary>
        public static T Clone<T>(T source)
        {
            // A null source returns default(T) without serializing anything.
            if (source == null)
                return default(T);
            // Replace makes Json.NET create new objects and collections instead of filling ones a
            // constructor already made, so constructor defaults are not merged with the copied
            // values.
            var settings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
            // Serializing and then deserializing builds a new object graph, so changing the copy,
            // as the deposit refresh does with a User, leaves the source untouched.
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source), settings);
        }
    }
}
