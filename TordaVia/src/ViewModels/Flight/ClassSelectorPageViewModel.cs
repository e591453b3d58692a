/*
 * Backs the page where the user picks a fare class for each flight segment of an outbound ticket
 * and, optionally, a return ticket. OnNavigatedTo reads the tickets and search query from Prism
 * navigation parameters, passes each ticket through GetClassesForGaruda, and publishes the
 * segments as Flights and FlightsReturn. The class commands move the IsSelected flag inside one
 * segment's Fares and re-insert the changed items so bound lists refresh. NextStep joins the
 * selected fare ids into comma-separated strings. It then either hands the selection back through
 * MessagingCenter or posts a fare request, refreshes stored travelers through LoadData and opens
 * the summary page. One static CancellationTokenSource is shared by the requests and by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Models.Flight;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Utils;
using LiteDB;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Flight
{
    /// <summary>
    /// Prism view model that receives navigation callbacks and is disposable, so Dispose can cancel
    /// the outstanding request token.
    /// </summary>
    public class ClassSelectorPageViewModel : BindableBase, INavigatedAware, IDisposable
    {
        /// <summary>
        /// Navigation parameter names. Senders and OnNavigatedTo must use the same strings for the
        /// tickets, the query and the back-to-search flag to be found.
        /// </summary>
        public static readonly string FLIGHTS_KEY = "flights_key";
        public static readonly string FLIGHTS_BACK_TO_SEARCHING = "flights_back_searching";

        public static readonly string FLIGHTS_KEY_RETURN = "flights_key_ret";
        public static readonly string FLIGHTS_KEY_MODE = "flights_key_mode";

        public static readonly string FLIGHTS_KEY_QUERY = "flights_key_query";
        public static readonly string FLIGHTS_KEY_QUERY_INTL = "flights_key_query_intl";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;

        /// <summary>
        /// Static, so it is shared by every instance. The constructor and each NextStep replace it,
        /// and Dispose cancels whichever source was assigned last.
        /// </summary>
        public static CancellationTokenSource _ct;

        /// <summary>
        /// Read from the navigation parameters. When true, NextStep returns the chosen classes by
        /// message instead of requesting fares.
        /// </summary>
        private bool _select_class_only;

        public ClassSelectorPageViewModel(INavigationService navigationService,
            IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            // Refit builds the IGrassAPI client against Constants.API_ENDPOINT. It is used for the
            // class and fare requests.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);

            _ct = new CancellationTokenSource();

            // Stays true until OnNavigatedTo finishes loading, or until an error path clears it.
            IsBusy = true;


            // Runs only in the designer previewer. It fills both lists from embedded sample JSON
            // so the layout has outbound and return data to render.
            if (DesignMode.IsDesignModeEnabled)
            {
                IsBusy = false;
                var resTicket = "{\"BoardingTime\":\"2018-09-09 07:00\",\"DepartureTime\":\"2018-09-09 16:15\",\"BoardingAirport\":\"CGK\",\"DepartureAirport\":\"DPS\",\"FlightTime\":\"2jam 15 mnt\",\"Stops\":2,\"Duration\":135,\"IsDomestic\":true,\"StopsAirport\":\"1 kali Transit\",\"Price\":2419237,\"PriceCoret\":\"Rp2.498.500\",\"AirlineLogo\":\"https://www.gstatic.com/flights/airline_logos/70px/SJ.png\",\"AirlineCode\":\"SJ\",\"FlightNo\":\"SJ224,IN250\",\"AirlineName\":\"Sriwijaya Air\",\"FlightsDom\":[{\"FlightNo\":\"SJ224\",\"AirlineCode\":\"SJ\",\"AirlineName\":\"Sriwijaya Air\",\"Transit\":\"0\",\"STD\":\"CGK\",\"STA\":\"SRG\",\"ETD\":\"2018-09-09 07:00\",\"ETA\":\"2018-09-09 08:05\",\"Durasi\":\"65\",\"Fares\":[{\"SubClass\":\"G\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":2,\"TotalFare\":480500,\"selectedIDdep\":\"C227882073\",\"NTA\":470750,\"EstimationPrice\":472212,\"RealPrice\":472212,\"PriceCoret\":\"Rp480.500\",\"IsSelected\":true},{\"SubClass\":\"V\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":524500,\"selectedIDdep\":\"C227882074\",\"NTA\":512750,\"EstimationPrice\":514512,\"RealPrice\":514512,\"PriceCoret\":\"Rp524.500\",\"IsSelected\":false},{\"SubClass\":\"T\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":568500,\"selectedIDdep\":\"C227882075\",\"NTA\":554750,\"EstimationPrice\":556812,\"RealPrice\":556812,\"PriceCoret\":\"Rp568.500\",\"IsSelected\":false},{\"SubClass\":\"Q\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":612500,\"selectedIDdep\":\"C227882076\",\"NTA\":596750,\"EstimationPrice\":599112,\"RealPrice\":599112,\"PriceCoret\":\"Rp612.500\",\"IsSelected\":false},{\"SubClass\":\"N\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":656500,\"selectedIDdep\":\"C227882077\",\"NTA\":638750,\"EstimationPrice\":641412,\"RealPrice\":641412,\"PriceCoret\":\"Rp656.500\",\"IsSelected\":false},{\"SubClass\":\"M\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":711500,\"selectedIDdep\":\"C227882078\",\"NTA\":691250,\"EstimationPrice\":694288,\"RealPrice\":694288,\"PriceCoret\":\"Rp711.500\",\"IsSelected\":false},{\"SubClass\":\"L\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":766500,\"selectedIDdep\":\"C227882079\",\"NTA\":743750,\"EstimationPrice\":747162,\"RealPrice\":747162,\"PriceCoret\":\"Rp766.500\",\"IsSelected\":false},{\"SubClass\":\"K\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":810500,\"selectedIDdep\":\"C227882080\",\"NTA\":785750,\"EstimationPrice\":789462,\"RealPrice\":789462,\"PriceCoret\":\"Rp810.500\",\"IsSelected\":false},{\"SubClass\":\"H\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":854500,\"selectedIDdep\":\"C227882081\",\"NTA\":827750,\"EstimationPrice\":831762,\"RealPrice\":831762,\"PriceCoret\":\"Rp854.500\",\"IsSelected\":false},{\"SubClass\":\"B\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":898500,\"selectedIDdep\":\"C227882082\",\"NTA\":869750,\"EstimationPrice\":874062,\"RealPrice\":874062,\"PriceCoret\":\"Rp898.500\",\"IsSelected\":false},{\"SubClass\":\"W\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":942500,\"selectedIDdep\":\"C227882083\",\"NTA\":911750,\"EstimationPrice\":916362,\"RealPrice\":916362,\"PriceCoret\":\"Rp942.500\",\"IsSelected\":false},{\"SubClass\":\"S\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":975500,\"selectedIDdep\":\"C227882084\",\"NTA\":943250,\"EstimationPrice\":948088,\"RealPrice\":948088,\"PriceCoret\":\"Rp975.500\",\"IsSelected\":false},{\"SubClass\":\"Y\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":1011800,\"selectedIDdep\":\"C227882085\",\"NTA\":977900,\"EstimationPrice\":982985,\"RealPrice\":982985,\"PriceCoret\":\"Rp1.011.800\",\"IsSelected\":false}],\"AirlineLogo\":\"https://www.gstatic.com/flights/airline_logos/70px/SJ.png\"},{\"FlightNo\":\"IN250\",\"AirlineCode\":\"IN\",\"AirlineName\":\"NAM Air\",\"Transit\":\"0\",\"STD\":\"SRG\",\"STA\":\"DPS\",\"ETD\":\"2018-09-09 14:05\",\"ETA\":\"2018-09-09 16:15\",\"Durasi\":\"70\",\"Fares\":[{\"SubClass\":\"D\",\"ClassLabel\":\"Business\",\"Ac\":\"IN\",\"SeatAvb\":2,\"TotalFare\":2018000,\"selectedIDdep\":\"C227882086\",\"NTA\":1934500,\"EstimationPrice\":1947025,\"RealPrice\":1947025,\"PriceCoret\":\"Rp2.018.000\",\"IsSelected\":true},{\"SubClass\":\"C\",\"ClassLabel\":\"Business\",\"Ac\":\"IN\",\"SeatAvb\":6,\"TotalFare\":2194000,\"selectedIDdep\":\"C227882087\",\"NTA\":2102500,\"EstimationPrice\":2116225,\"RealPrice\":2116225,\"PriceCoret\":\"Rp2.194.000\",\"IsSelected\":false}],\"AirlineLogo\":\"https://www.gstatic.com/flights/airline_logos/70px/IN.png\"}],\"FlightsIntl\":[]}";
                var depTicket = JsonConvert.DeserializeObject<FlightTicket>(resTicket);
                Flights = new CustomObservableCollection<FlightDom>(depTicket.FlightsDom);
                Ticket = depTicket;

                var ticket = "{\"BoardingTime\":\"2018-09-20 17:00\",\"DepartureTime\":\"2018-09-20 19:50\",\"BoardingAirport\":\"CGK\",\"DepartureAirport\":\"DPS\",\"FlightTime\":\"1jam 50 mnt\",\"Stops\":0,\"Duration\":110,\"IsDomestic\":true,\"StopsAirport\":\"Langsung\",\"Price\":768312,\"PriceCoret\":\"Rp788.500\",\"AirlineLogo\":\"https://www.gstatic.com/flights/airline_logos/70px/SJ.png\",\"AirlineCode\":\"SJ\",\"FlightNo\":\"SJ260\",\"AirlineName\":\"Sriwijaya Air\",\"FlightsDom\":[{\"FlightNo\":\"SJ260\",\"AirlineCode\":\"SJ\",\"AirlineName\":\"Sriwijaya Air\",\"Transit\":\"0\",\"STD\":\"CGK\",\"STA\":\"DPS\",\"ETD\":\"2018-09-20 17:00\",\"ETA\":\"2018-09-20 19:50\",\"Durasi\":\"110\",\"Fares\":[{\"SubClass\":\"V\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":788500,\"selectedIDdep\":\"D228214854\",\"NTA\":764750,\"EstimationPrice\":768312,\"RealPrice\":768312,\"PriceCoret\":\"Rp788.500\",\"IsSelected\":true},{\"SubClass\":\"T\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":843500,\"selectedIDdep\":\"D228214855\",\"NTA\":817250,\"EstimationPrice\":821188,\"RealPrice\":821188,\"PriceCoret\":\"Rp843.500\",\"IsSelected\":false},{\"SubClass\":\"Q\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":920500,\"selectedIDdep\":\"D228214856\",\"NTA\":890750,\"EstimationPrice\":895212,\"RealPrice\":895212,\"PriceCoret\":\"Rp920.500\",\"IsSelected\":false},{\"SubClass\":\"N\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":997500,\"selectedIDdep\":\"D228214857\",\"NTA\":964250,\"EstimationPrice\":969238,\"RealPrice\":969238,\"PriceCoret\":\"Rp997.500\",\"IsSelected\":false},{\"SubClass\":\"M\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":1096500,\"selectedIDdep\":\"D228214858\",\"NTA\":1058750,\"EstimationPrice\":1064412,\"RealPrice\":1064412,\"PriceCoret\":\"Rp1.096.500\",\"IsSelected\":false},{\"SubClass\":\"L\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":1195500,\"selectedIDdep\":\"D228214859\",\"NTA\":1153250,\"EstimationPrice\":1159588,\"RealPrice\":1159588,\"PriceCoret\":\"Rp1.195.500\",\"IsSelected\":false},{\"SubClass\":\"K\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":1294500,\"selectedIDdep\":\"D228214860\",\"NTA\":1247750,\"EstimationPrice\":1254762,\"RealPrice\":1254762,\"PriceCoret\":\"Rp1.294.500\",\"IsSelected\":false},{\"SubClass\":\"H\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":1393500,\"selectedIDdep\":\"D228214861\",\"NTA\":1342250,\"EstimationPrice\":1349938,\"RealPrice\":1349938,\"PriceCoret\":\"Rp1.393.500\",\"IsSelected\":false},{\"SubClass\":\"B\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":1492500,\"selectedIDdep\":\"D228214862\",\"NTA\":1436750,\"EstimationPrice\":1445112,\"RealPrice\":1445112,\"PriceCoret\":\"Rp1.492.500\",\"IsSelected\":false},{\"SubClass\":\"W\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":1591500,\"selectedIDdep\":\"D228214863\",\"NTA\":1531250,\"EstimationPrice\":1540288,\"RealPrice\":1540288,\"PriceCoret\":\"Rp1.591.500\",\"IsSelected\":false},{\"SubClass\":\"S\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":1663000,\"selectedIDdep\":\"D228214864\",\"NTA\":1599500,\"EstimationPrice\":1609025,\"RealPrice\":1609025,\"PriceCoret\":\"Rp1.663.000\",\"IsSelected\":false},{\"SubClass\":\"Y\",\"ClassLabel\":\"Economy\",\"Ac\":\"SJ\",\"SeatAvb\":9,\"TotalFare\":1723500,\"selectedIDdep\":\"D228214865\",\"NTA\":1657250,\"EstimationPrice\":1667188,\"RealPrice\":1667188,\"PriceCoret\":\"Rp1.723.500\",\"IsSelected\":false}],\"AirlineLogo\":\"https://www.gstatic.com/flights/airline_logos/70px/SJ.png\",\"SelectedPrice\":768312}],\"FlightsIntl\":[]}";
                var retTicket = JsonConvert.DeserializeObject<FlightTicket>(ticket);
                FlightsReturn = new ObservableCollection<FlightDom>(retTicket.FlightsDom);
                TicketReturn = retTicket;
                ReturnVisible = true;
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Outbound segments, one FlightDom per leg, each with its own Fares list. NextStep reads
        /// the first fare marked IsSelected in each segment.
        /// </summary>
        private CustomObservableCollection<FlightDom> _flights;
        public CustomObservableCollection<FlightDom> Flights
        {
            get { return _flights; }
            set { SetProperty(ref _flights, value); }
        }

        /// <summary>
        /// Return segments. Null on a one-way trip, which is how NextStep tells the two trip types
        /// apart.
        /// </summary>
        private ObservableCollection<FlightDom> _flightsRet;
        public ObservableCollection<FlightDom> FlightsReturn
        {
            get { return _flightsRet; }
            set { SetProperty(ref _flightsRet, value); }
        }

        private FlightTicket _ticket;
        public FlightTicket Ticket
        {
            get { return _ticket; }
            set { SetProperty(ref _ticket, value); }
        }

        private FlightTicket _ticketRet;
        public FlightTicket TicketReturn
        {
            get { return _ticketRet; }
            set { SetProperty(ref _ticketRet, value); }
        }

        private bool _isReturnVisible;
        public bool ReturnVisible
        {
            get { return _isReturnVisible; }
            set { SetProperty(ref _isReturnVisible, value); }
        }

        private DateTime _depDate;
        public DateTime DepDate
        {
            get { return _depDate; }
            set { SetProperty(ref _depDate, value); }
        }

        /// <summary>
        /// Set only in OnNavigatedTo. It is read by GetClassesForGaruda to build the class request
        /// and by NextStep to build the fare request and the summary parameters.
        /// </summary>
        public SearchDomestic FlightQuery { get; private set; }

        private DateTime? _retDate;
        public DateTime? RetDate
        {
            get { return _retDate; }
            set { SetProperty(ref _retDate, value); }
        }

        /// <summary>
        /// Shown while IsBusy is true. NextStep switches it to a second title before requesting
        /// fares.
        /// </summary>
        private string _loadingTitle = "Mengambil Data Kelas";
        public string LoadingTitle
        {
            get { return _loadingTitle; }
            set { SetProperty(ref _loadingTitle, value); }
        }

        private bool _isBusy = true;
        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        private DelegateCommand<FareDom> _classClicked;
        /// <summary>
        /// Created lazily on first access. Each tap passes the FareDom of the tapped outbound
        /// class.
        /// </summary>
        public DelegateCommand<FareDom> ClassClikced =>
            _classClicked ?? (_classClicked = new DelegateCommand<FareDom>(OnClassClikcedExecuted));

        /// <summary>
        /// Moves the selection within one outbound segment. The segment is found by FlightNo, the
        /// tapped fare by SelectedIDdep, and the previous choice by IsSelected. Example: fares [G
        /// selected, V, T] and the user taps T, giving currentFareIndex 2 and selectedFareIndex 0.
        /// T becomes selected, G is cleared, and both are reinserted at their own indexes.
        /// </summary>
        private void OnClassClikcedExecuted(FareDom fare)
        {
            // Only the first segment with a matching FlightNo is considered.
            var selectedFlight = Flights.FirstOrDefault(x => x.FlightNo.Equals(fare.FlightNo));
            var selectedFlightIndex = Flights.IndexOf(selectedFlight);

            System.Console.WriteLine($@"{selectedFlight.ScrollX} CLASS: {fare.ClassLabel} {fare.RealPrice} {fare.Ac} {selectedFlight.AirlineName} -{fare.SelectedIDdep}- ");

            var currentFare = selectedFlight.Fares.FirstOrDefault(x => x.SelectedIDdep.Equals(fare.SelectedIDdep));
            var selectedFare = selectedFlight.Fares.FirstOrDefault(x => x.IsSelected);

            var selectedFareIndex = selectedFlight.Fares.IndexOf(selectedFare);
            var currentFareIndex = selectedFlight.Fares.IndexOf(currentFare);

            // Tapping the already selected fare does nothing, so a segment cannot be left without
            // a selection this way. If no fare is selected, selectedFareIndex is -1 and only the
            // tapped fare changes.
            if (currentFareIndex == selectedFareIndex) return;

            currentFare.IsSelected = !currentFare.IsSelected;
            // Removing and reinserting the same object at the same index makes the collection
            // raise change notifications, so the list redraws that item with its new flag.
            selectedFlight.Fares.RemoveAt(currentFareIndex);
            selectedFlight.Fares.Insert(currentFareIndex, currentFare);
            if (selectedFareIndex >= 0)
            {
                selectedFare.IsSelected = false;
                selectedFlight.Fares.RemoveAt(selectedFareIndex);
                selectedFlight.Fares.Insert(selectedFareIndex, selectedFare);
            }

            // The segment's displayed price follows the tapped fare's RealPrice.
            selectedFlight.SelectedPrice = fare.RealPrice;

            // The segment is reinserted into Flights at the same index so the outbound list
            // redraws it with the updated fares.
            Flights.RemoveAt(selectedFlightIndex);
            Flights.Insert(selectedFlightIndex, selectedFlight);

            // The message name is the segment's FlightNo concatenated with its Std. It carries the
            // last offset recorded by ScrollClassDep, so only a subscriber registered for that
            // segment receives it.
            MessagingCenter.Send(this, selectedFlight.FlightNo + selectedFlight.Std, LastScrollDdep);
        }

        private DelegateCommand<FareDom> _classRetClicked;
        public DelegateCommand<FareDom> ClassRetClikced =>
            _classRetClicked ?? (_classRetClicked = new DelegateCommand<FareDom>(OnClassRetClikcedExecuted));

        /// <summary>
        /// Return-trip version of the outbound handler. It matches the tapped fare by
        /// SelectedIDRet, replaces items in FlightsReturn, and sends lastScrollRet.
        /// </summary>
        private void OnClassRetClikcedExecuted(FareDom fare)
        {
            var selectedFlight = FlightsReturn.FirstOrDefault(x => x.FlightNo.Equals(fare.FlightNo));
            var selectedFlightIndex = FlightsReturn.IndexOf(selectedFlight);

            System.Console.WriteLine($@"CLASS ret: {fare.ClassLabel} {fare.RealPrice} {fare.Ac} {selectedFlight.AirlineName} {selectedFlight.Fares.Count} -{fare.SelectedIDdep}- ");

            var currentFare = selectedFlight.Fares.FirstOrDefault(x => x.SelectedIDRet.Equals(fare.SelectedIDRet));
            var selectedFare = selectedFlight.Fares.FirstOrDefault(x => x.IsSelected);

            var selectedFareIndex = selectedFlight.Fares.IndexOf(selectedFare);
            var currentFareIndex = selectedFlight.Fares.IndexOf(currentFare);

            if (currentFareIndex == selectedFareIndex) return;

            currentFare.IsSelected = !currentFare.IsSelected;
            selectedFlight.Fares.RemoveAt(currentFareIndex);
            selectedFlight.Fares.Insert(currentFareIndex, currentFare);
            if (selectedFareIndex >= 0)
            {
                selectedFare.IsSelected = false;
                selectedFlight.Fares.RemoveAt(selectedFareIndex);
                selectedFlight.Fares.Insert(selectedFareIndex, selectedFare);
            }

            selectedFlight.SelectedPrice = fare.RealPrice;

            FlightsReturn.RemoveAt(selectedFlightIndex);
            FlightsReturn.Insert(selectedFlightIndex, selectedFlight);

            MessagingCenter.Send(this, selectedFlight.FlightNo + selectedFlight.Std, lastScrollRet);
        }

        private DelegateCommand<object> _scrollClassDep;
        public DelegateCommand<object> ScrollClassDep =>
            _scrollClassDep ?? (_scrollClassDep = new DelegateCommand<object>(OnScrollClassDepExecuted));

        /// <summary>
        /// obj must be a boxed double. Unboxing any other type throws InvalidCastException.
        /// </summary>
        private void OnScrollClassDepExecuted(object obj)
        {
            var newscroll = (double)obj;
            LastScrollDdep = (double)obj;
        }

        private DelegateCommand _nextStep;
        public DelegateCommand NextStep =>
            _nextStep ?? (_nextStep = new DelegateCommand(OnNextStepExecuted));

        /// <summary>
        /// async void, so anything thrown outside the try, such as in the id aggregation, is not
        /// caught here.
        /// </summary>
        private async void OnNextStepExecuted()
        {
            // Lazy queries with one entry per segment: the first selected fare, or null when none
            // is selected. They run when Aggregate enumerates them.
            var scheduleDataDep = Flights.Select(x => x.Fares.FirstOrDefault(y => y.IsSelected));
            var scheduleDataRet = (FlightsReturn != null)
                ? FlightsReturn.Select(x => x.Fares.FirstOrDefault(y => y.IsSelected))
                : null;

            // Aggregate without a seed returns the only fare unchanged for a one-segment ticket.
            // For segments with ids C1 and C2 it yields a new FareDom with "C1,C2" and the first
            // fare's Ac. An empty Flights makes it throw InvalidOperationException.
            var resDep = scheduleDataDep.Aggregate((i, j) =>
                new FareDom() { SelectedIDdep = i.SelectedIDdep + "," + j.SelectedIDdep, Ac = i.Ac }
            );

            // Same join over SelectedIDRet for the return segments. It is null on a one-way trip.
            var resRet = (FlightsReturn != null && scheduleDataRet != null)
                ? scheduleDataRet.Aggregate((i, j) =>
                    new FareDom() { SelectedIDRet = i.SelectedIDRet + "," + j.SelectedIDRet, Ac = i.Ac }
                )
                : null;

            System.Console.WriteLine("DEP = " + resDep.SelectedIDdep + " - " + resDep.Ac);
            if (FlightsReturn != null) System.Console.WriteLine("RET = " + resRet.SelectedIDRet + " - " + resRet.Ac);

            // Select-only mode sends every segment that has a selected fare under the message name
            // "class_data". It then removes each stacked page whose Title starts with "Pencarian"
            // or contains "Kelas", and does no fare request.
            if (_select_class_only)
            {
                var data = Flights.Where(x => x.Fares.Any(f => f.IsSelected));
                MessagingCenter.Send(this, "class_data", data.ToList());
                // Requires MainPage to be a NavigationPage, or the cast throws. ToList takes a
                // snapshot, so RemovePage does not change the sequence being iterated.
                foreach (var p in ((NavigationPage)Application.Current.MainPage).Navigation.NavigationStack.ToList())
                {
                    if (p != null)
                        if (p.Title.StartsWith("Pencarian", StringComparison.Ordinal) || p.Title.Contains("Kelas"))
                            ((NavigationPage)Application.Current.MainPage).Navigation.RemovePage(p);
                }

                return;
            }

            // Cancels any earlier fare or class request still running, then creates the token this
            // request will use.
            if (_ct != null) _ct.Cancel();
            _ct = new CancellationTokenSource();

            try
            {
                // The request starts from FlightSearchPageViewModel.Clone(FlightQuery), with the
                // carrier codes of the chosen tickets added.
                var postReq = FlightSearchPageViewModel.Clone(FlightQuery);
                postReq.AcDep = Ticket.FlightOriAc;
                System.Console.WriteLine("SELECTED: " + Ticket.FlightOriAc);
                if (FlightsReturn != null) postReq.AcRet = TicketReturn.FlightOriAc;

                // Strips leading and trailing commas left by null or empty ids: ",C1,C2," becomes
                // "C1,C2". Empty entries in the middle, as in "C1,,C3", are kept.
                postReq.SelectedIDdep = Regex.Replace(resDep.SelectedIDdep, "(^,+|,+$)", "");
                if (FlightsReturn != null) postReq.SelectedIDret = Regex.Replace(resRet.SelectedIDRet, "(^,+|,+$)", "");
                // AirlineCode is cleared on the request before it is posted.
                postReq.AirlineCode = null;

                IsBusy = true;
                LoadingTitle = "Mengambil Rincian Harga";
                // Uses the token created above. A later NextStep or Dispose cancels it, and the
                // exception lands in the catch below.
                var resp = await _api.GetFares(postReq, Constants.Authorization, _ct.Token);
                try
                {
                    // Runs after the fare response arrives and before its status is checked, so
                    // travelers are refreshed even when the fare status is not 200. Any exception
                    // from it is ignored.
                    await LoadData();
                }
                catch
                {

                }

                // On a non-200 status the first server message is shown and the user stays on this
                // page with IsBusy cleared.
                if (resp.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", resp.Status.Message[0] ?? "", "OK");
                    IsBusy = false;

                    return;
                }

                // The summary page receives the query, both tickets and the fare response.
                // TicketReturn is null on a one-way trip.
                var p = new NavigationParameters();
                p.Add(FlightSummaryPageViewModel.FLIGHT_QUERY_DOM, FlightQuery);
                p.Add(FlightSummaryPageViewModel.FLIGHT_DEP, Ticket);
                p.Add(FlightSummaryPageViewModel.FLIGHT_RET, TicketReturn);
                p.Add(FlightSummaryPageViewModel.FLIGHT_FARE, resp);
                IsBusy = false;
                await _navigationService.NavigateAsync("FlightSummaryPage", p);
            }
            catch (Exception e)
            {
                // Every failure is logged, reported through Utils.SendErrReport, and clears IsBusy
                // before the alert is chosen.
                System.Console.WriteLine("ERROR GET FARE: " + e.Message);
                Utils.Utils.SendErrReport(e);
                IsBusy = false;

                // For HTTP errors the body is read as ScheduleDomesticModel to show its first
                // message. If that read or the message lookup throws, the HTTP status is shown and
                // the page goes back.
                if (e is ApiException)
                {
                    try
                    {
                        var error = ((ApiException)e).GetContentAs<ScheduleDomesticModel>();
                        await _dialogService.DisplayAlertAsync("KESALAHAN", error.Status.Message[0] ?? "", "OK");
                    }
                    catch (Exception ex)
                    {
                        await _dialogService.DisplayAlertAsync("KESALAHAN",
                            "Terjadi kesalahan tak terduga, httpstatus: " +
                            ((ApiException)e).StatusCode.ToString(), "OK");
                        await _navigationService.GoBackAsync();
                    }
                }
                else
                {
                    // Cancellation is recognised by message text. A request superseded by a newer
                    // NextStep or stopped by Dispose returns without any alert.
                    if (e.Message.Contains("task was canceled."))
                    {
                        return;
                    }
                    else if (e.Message?.ToLower().Contains("the ssl") ?? false)
                    {
                        // Any message containing "the ssl" in any letter case is shown as a
                        // connection alert.
                        await _dialogService.DisplayAlertAsync("KESALAHAN",
                            "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
                        return;
                    }
                    else
                    {
                        // The remaining errors show their message text, unless the text contains
                        // "was canceled.".
                        if (!(e.Message ?? "").Contains("was canceled."))
                        {
                            await _dialogService.DisplayAlertAsync("KESALAHAN",
                                "Terjadi kesalahan tak terduga, errcode: " + e.Message, "OK");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Static, so it can run without an instance. It fetches the travelers for
        /// Constants.ClientId, flattens them, and stores them through SaveToDb. Every failure,
        /// whether network, status or storage, ends quietly with no result and no error.
        /// </summary>
        public static async Task LoadData()
        {
            var api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            try
            {
                var h = new ClientIdBody<string>(Constants.ClientId);
                var res = await api.GetTravelers(h, Constants.Authorization);
                // On a non-200 status nothing is saved, and the previously stored travelers stay
                // as they were.
                if (res.Status.Code == 200)
                {
                    var currentTravelers = new List<FlightTraveler>();
                    // Each passenger yields one entry per item in its Details, with Uid and
                    // UidTipe taken from that item.
                    foreach (var t in res.Details.Passengers)
                    {
                        foreach (var i in t.Details)
                        {
                            var tt = t.FliTraveler;
                            tt.Uid = i.Number;
                            tt.UidTipe = i.TipeId;
                            System.Console.WriteLine("DATA YG DISIMPAN: " + Newtonsoft.Json.JsonConvert.SerializeObject(tt));
                            currentTravelers.Add(tt);
                        }

                        // A passenger with no Details is still kept once, as received.
                        if (t.Details.Count == 0)
                        {
                            currentTravelers.Add(t.FliTraveler);
                        }
                    }

                    try
                    {
                        // A storage failure is swallowed here. Both paths then leave LoadData
                        // normally.
                        SaveToDb(currentTravelers);
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// Rewrites the "passengers" collection in the LiteDB file at Constants.LITEDB. The
        /// collection is emptied first, so only the list passed in remains, minus duplicates.
        /// ObjectId is the automatic id type for inserted documents.
        /// </summary>
        static void SaveToDb(List<FlightTraveler> currentTravelers)
        {
            using (var db = new LiteDatabase(Constants.LITEDB))
            {
                var col = db.GetCollection<FlightTraveler>("passengers", BsonAutoId.ObjectId);
                col.DeleteAll();
                foreach (var t in currentTravelers)
                {
                    bool isexists;
                    // Infants are treated as duplicates when Name and Birthday match. Everyone
                    // else is a duplicate when Name, UidTipe, Uid and Phone all match. For
                    // example, a second entry with the same name, id type, id number and phone is
                    // skipped.
                    if (t.Age == FlightTraveler.Ages.Infant)
                    {
                        var payload = t.Name + "-" + t.Birthday;
                        isexists = col.Exists(x => (x.Name + "-" + x.Birthday ).Equals(payload));
                    }
                    else
                    {
                        var payload = t.Name + "-" + t.UidTipe + "-" + t.Uid + "-" + t.Phone;
                        isexists = col.Exists(x => (x.Name + "-" + x.UidTipe + "-" + x.Uid + "-" + x.Phone).Equals(payload));
                    }

                    if (!isexists)
                    {
                        // The collection was emptied above, so FindById can only find a record
                        // inserted earlier in this same loop with the same Id. Otherwise the
                        // traveler is inserted.
                        if (col.FindById(t.Id) != null)
                        {
                            col.Update(t);
                        }
                        else
                        {
                            col.Insert(t);
                        }
                    }
                }
            }
        }

        private DelegateCommand<object> _scrollClassRet;
        public DelegateCommand<object> ScrollClassRet =>
            _scrollClassRet ?? (_scrollClassRet = new DelegateCommand<object>(OnScrollClassRetExecuted));

        /// <summary>
        /// Last offset reported by ScrollClassRet. OnClassRetClikcedExecuted sends it with each
        /// return class change.
        /// </summary>
        public double lastScrollRet { get; private set; }

        /// <summary>
        /// Last offset reported by ScrollClassDep. OnClassClikcedExecuted sends it with each
        /// outbound class change.
        /// </summary>
        public double LastScrollDdep { get; private set; }

        /// <summary>
        /// Same unboxing rule as the outbound scroll handler: obj must be a boxed double.
        /// </summary>
        private void OnScrollClassRetExecuted(object obj)
        {
            var newscroll = (double)obj;
            lastScrollRet = (double)obj;
        }

        /// <summary>
        /// async void, so exceptions from the class loading are not caught here. The select-only
        /// flag is false when the parameter is absent.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            _select_class_only = parameters.GetValue<bool>(FlightSearchResultViewModel.SEARCH_FORM_SELECT_CLASS_ONLY);

            if (parameters.ContainsKey(FLIGHTS_BACK_TO_SEARCHING))
            {
                // With the back-to-search flag set, the page leaves immediately and none of the
                // tickets are read.
                if (parameters.GetValue<bool>(FLIGHTS_BACK_TO_SEARCHING))
                {
                    await _navigationService.GoBackAsync();
                    return;
                }
            }

            var flightModel = parameters.GetValue<FlightTicket>(FLIGHTS_KEY);
            var flightModelRet = parameters.GetValue<FlightTicket>(FLIGHTS_KEY_RETURN);
            var queryModel = parameters.GetValue<SearchDomestic>(FLIGHTS_KEY_QUERY);
            var queryModelIntl = parameters.GetValue<SearchIntl>(FLIGHTS_KEY_QUERY_INTL);

            // Without an outbound ticket and a domestic query the method stops here, and IsBusy
            // keeps its constructor value of true.
            if (flightModel == null || queryModel == null)
                return;

            if (queryModel != null)
            {
                // FlightQuery must be assigned before GetClassesForGaruda runs, because that
                // method builds its request from it.
                RetDate = queryModel.ReturnDate;
                DepDate = queryModel.DepartDate;
                FlightQuery = queryModel;
            }
            if (flightModel != null)
            {
                // Mode 1 selects the outbound request shape, which reads SelectedIDdep. The ticket
                // is passed through FlightSearchPageViewModel.Clone first.
                var addtionals = await GetClassesForGaruda(FlightSearchPageViewModel.Clone(flightModel), 1);
                // The assignment is queued to the UI thread, not awaited, so it can run after
                // IsBusy and ReturnVisible are set below.
                Device.BeginInvokeOnMainThread(() =>
                {
                    Flights = new CustomObservableCollection<FlightDom>(addtionals.FlightsDom);
                    Ticket = FlightSearchPageViewModel.Clone(flightModel);
                });

            }



            if (flightModelRet != null)
            {
                // Mode 2 selects the return request shape. The received return ticket is passed as
                // is.
                var addtionalsRet = await GetClassesForGaruda(flightModelRet, 2);
                FlightsReturn = new ObservableCollection<FlightDom>(addtionalsRet.FlightsDom);
                TicketReturn = flightModelRet;

                System.Console.WriteLine("PASS PARAM RET:" + JsonConvert.SerializeObject(flightModelRet) + "-----" + JsonConvert.SerializeObject(addtionalsRet));
                System.Console.WriteLine("** RETURN MODE DETECTED");
            }

            IsBusy = false;
            // The return list is shown only when a return ticket came with the navigation
            // parameters.
            ReturnVisible = (flightModelRet != null);

        }

        /// <summary>
        /// Returns either the ticket as passed in or a ticket rebuilt from a class request made for
        /// carrier code "GA". mode 1 is outbound and any other value is return. On a failed request
        /// it pops the current page and still returns f.
        /// </summary>
        async Task<FlightTicket> GetClassesForGaruda(FlightTicket f, int mode)
        {
            // Yields one entry per segment. The entry is the segment's first fare when its
            // FlightNo starts with "GA" and it has at most one fare; otherwise it is null.
            var areolinedep = f.FlightsDom.Select(x => x.Fares.FirstOrDefault(y => x.FlightNo.StartsWith("GA", StringComparison.Ordinal) && !(x.Fares.Count > 1)));
            // ToList().Count is the number of segments, null entries included. So a ticket with at
            // least one segment is returned as passed in.
            if (areolinedep.ToList().Count > 0)
            {
                return f;
            }
            System.Console.WriteLine("LOLOS: " + (areolinedep == null));
            // A one-way class request using the search's route, date and passenger counts.
            var requestData = new ScheduleClass() { Ac = "GA", Org = FlightQuery.Origin, Des = FlightQuery.Destination, Flight = FlightModes.OneWay, DepartDate = FlightQuery.DepartDate, Adt = FlightQuery.Adult, Chd = FlightQuery.Child, Inf = FlightQuery.Infant };

            if (mode == 1)
            {
                requestData.SelectedIDdep = areolinedep.Aggregate((i, j) =>
                    new FareDom() { SelectedIDdep = i.SelectedIDdep + "," + j.SelectedIDdep, Ac = i.Ac }
                ).SelectedIDdep;
            }
            else
            {
                // For the return leg the route is reversed and ReturnDate is used. Value throws
                // InvalidOperationException when the query has no return date.
                requestData.Org = FlightQuery.Destination;
                requestData.Des = FlightQuery.Origin;
                requestData.DepartDate = FlightQuery.ReturnDate.Value;
                // The return ids are joined from SelectedIDRet but are sent in the request's
                // SelectedIDdep field.
                requestData.SelectedIDdep = areolinedep.Aggregate((i, j) =>
                    new FareDom() { SelectedIDRet = i.SelectedIDRet + "," + j.SelectedIDRet, Ac = i.Ac }
                ).SelectedIDRet;
            }

            System.Console.WriteLine("REQ CLASS: " + Newtonsoft.Json.JsonConvert.SerializeObject(requestData));

            try
            {
                // Uses the shared static token, so a NextStep or Dispose that cancels it also
                // cancels this request.
                var resp = await _api.GetScheduleClass(requestData, Constants.Authorization, _ct.Token);
                System.Console.WriteLine("CLASSES: ----- " + Newtonsoft.Json.JsonConvert.SerializeObject(resp));
                // On a non-200 status the first server message is shown, the current page is
                // popped, and the original ticket is returned.
                if (resp.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", resp.Status.Message[0] ?? "", "OK");
                    await Application.Current.MainPage.Navigation.PopAsync();

                    return f;
                }

                // For return classes the response is round-tripped through JSON with every
                // "selectedIDdep" text replaced by "selectedIDret". This is a plain string replace
                // over the whole serialized response, and it lets return fares carry their ids
                // under the return name read by OnClassRetClikcedExecuted.
                if (mode == 2)
                    resp = JsonConvert.DeserializeObject<ScheduleDomesticModel>(
                        JsonConvert.SerializeObject(resp).Replace("selectedIDdep", "selectedIDret"));
                // Only the first departure schedule in the response becomes the new ticket.
                var ticket = new FlightTicket(resp.Details.Schedule.Departure[0]);
                System.Console.WriteLine("NGGO RETURN: " + JsonConvert.SerializeObject(ticket));

                return ticket;
            }
            catch (Exception e)
            {
                // Same error classification as NextStep, but every path except cancellation also
                // pops the current page. All paths then reach the final return f.
                Utils.Utils.SendErrReport(e);

                IsBusy = false;

                if (e is ApiException)
                {
                    try
                    {
                        var error = ((ApiException)e).GetContentAs<ScheduleDomesticModel>();
                        await _dialogService.DisplayAlertAsync("KESALAHAN", error.Status.Message[0] ?? "", "OK");
                        await Application.Current.MainPage.Navigation.PopAsync();
                    }
                    catch (Exception ex)
                    {
                        await _dialogService.DisplayAlertAsync("KESALAHAN",
                            "Terjadi kesalahan tak terduga, errcode: " + ((ApiException)e).StatusCode.ToString(),
                            "OK");
                        await Application.Current.MainPage.Navigation.PopAsync();
                    }
                }
                else
                {
                    if (e.Message.Contains("task was canceled."))
                    {
                        return f;
                    }
                    else if (e.Message?.ToLower().Contains("the ssl") ?? false)
                    {
                        await _dialogService.DisplayAlertAsync("KESALAHAN",
                            "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
                        await Application.Current.MainPage.Navigation.PopAsync();
                        return f;
                    }
                    else
                    {
                        await _dialogService.DisplayAlertAsync("KESALAHAN",
                            "Terjadi kesalahan tak terduga, httpcode: " + e.Message, "OK");
                        await Application.Current.MainPage.Navigation.PopAsync();
                    }
                }
            }

            return f;
        }

        public void Dispose()
        {
            // Cancels whichever shared token source was assigned last, which stops an outstanding
            // class or fare request using it.
            _ct.Cancel();
            Console.WriteLine("TASK CANCELLED!");
        }


    }
}
