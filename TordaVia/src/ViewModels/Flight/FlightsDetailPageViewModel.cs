/*
 * Shows the flight legs of one selected ticket with its price and included items. OnNavigatedTo
 * reads the ticket, an optional show-next flag and an optional search query. For a domestic ticket
 * it marks the last leg, resolves airport names and computes the stopover time between consecutive
 * legs. For an international ticket it copies each leg into a FlightDom with a computed flight
 * duration and no stopover values. The continue command goes back to the previous page, passing
 * ThisTicket under the search result page's selection key. In design mode the constructor fills
 * the same properties from a sample domestic ticket.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Models.Flight;
using TordaVia.Services;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Flight
{
    public class FlightsDetailPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Navigation keys: the ticket to show, and a bool that drives ShowNextStepButton.
        /// </summary>
        public static readonly string FLIGHT_TICKET = "flight.ticket";
        public static readonly string FLIGHT_SHOW_NEXT = "flight.ticket.show_next";
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private ObservableCollection<FlightDom> _flights;
        private DelegateCommand _contineuAction;
        private long _ticketPrice;

        /// <summary>
        /// Price text with "Rp" replaced by "IDR " before display.
        /// </summary>
        private string _ticketPriceCoret;
        private bool _showNextStepButton;

        public FlightsDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            FillInDesign();
        }

        private void FillInDesign()
        {
            // Sample data is used only in the designer; at run time everything comes from
            // OnNavigatedTo.
            if (DesignMode.IsDesignModeEnabled)
            {
                var json = "{\"BoardingTime\":\"2018-10-10 13:00\",\"DepartureTime\":\"2018-10-10 18:40\",\"BoardingAirport\":\"CGK\",\"DepartureAirport\":\"DPS\",\"FlightTime\":\"2jam 45mnt\",\"Stops\":2,\"Duration\":165,\"IsDomestic\":true,\"StopsAirport\":\"1 kali Transit\",\"Price\":2776100,\"PriceCoret\":\"\",\"AirlineLogo\":\"https://www.gstatic.com/flights/airline_logos/70px/GA.png\",\"AirlineCode\":\"GA\",\"FlightNo\":\"GA210,GA252\",\"AirlineName\":\"Garuda Indonesia\",\"FlightsDom\":[{\"FlightNo\":\"GA210\",\"AirlineCode\":\"GA\",\"AirlineName\":\"Garuda Indonesia\",\"Transit\":\"0\",\"STD\":\"CGK\",\"STA\":\"JOG\",\"ETD\":\"2018-10-10 13:00\",\"ETA\":\"2018-10-10 14:20\",\"Durasi\":\"80\",\"Fares\":[{\"SubClass\":\"Y\",\"ClassLabel\":\"Economy\",\"Ac\":\"GA\",\"FlightNo\":\"GA210\",\"SeatAvb\":9,\"TotalFare\":1232800,\"selectedIDdep\":\"238778464\",\"NTA\":0,\"EstimationPrice\":1232800,\"RealPrice\":1232800,\"PriceCoret\":\"\",\"IsSelected\":true,\"IsEmpty\":false}],\"AirlineLogo\":\"https://www.gstatic.com/flights/airline_logos/70px/GA.png\",\"SelectedPrice\":1232800,\"ScrollX\":0.0,\"IsLast\":false},{\"FlightNo\":\"GA252\",\"AirlineCode\":\"GA\",\"AirlineName\":\"Garuda Indonesia\",\"Transit\":\"0\",\"STD\":\"JOG\",\"STA\":\"DPS\",\"ETD\":\"2018-10-10 16:15\",\"ETA\":\"2018-10-10 18:40\",\"Durasi\":\"85\",\"Fares\":[{\"SubClass\":\"Y\",\"ClassLabel\":\"Economy\",\"Ac\":\"GA\",\"FlightNo\":\"GA252\",\"SeatAvb\":9,\"TotalFare\":1543300,\"selectedIDdep\":\"238778465\",\"NTA\":0,\"EstimationPrice\":1543300,\"RealPrice\":1543300,\"PriceCoret\":\"\",\"IsSelected\":true,\"IsEmpty\":false}],\"AirlineLogo\":\"https://www.gstatic.com/flights/airline_logos/70px/GA.png\",\"SelectedPrice\":1543300,\"ScrollX\":0.0,\"IsLast\":false}],\"FlightsIntl\":[]}";
                var data = JsonConvert.DeserializeObject<FlightTicket>(json);
                ThisTicket = data; 
                var flts = data.FlightsDom.Select(x =>
                {
                    // IsLast is true for the leg whose position equals the last index; the binding
                    // uses it for the final leg.
                    x.IsLast = data.FlightsDom.IndexOf(x) == data.FlightsDom.Count - 1;
                    x.StdAir = Constants.AirportCodeToName(x.Std);
                    x.StaAir = Constants.AirportCodeToName(x.Sta);
                    return x;
                }).ToList();
                // Stops one short of the end because each stopover is measured to the following
                // leg, so the last leg gets no stopover values.
                for (var jj = 0; jj < flts.Count - 1; jj++)
                {
                    var x = flts[jj];
                    // Stopover = next departure minus this arrival; for example, arriving 10:00
                    // and leaving 10:45 gives " 0j 45m", which the replacements reduce to " 45m",
                    // and a 2h 0m gap becomes " 2j".
                    var stTime = flts[jj + 1].Etd - x.Eta;
                    var durstring = $" {stTime.Hours}j {stTime.Minutes}m";
                    flts[jj].DurasiTransitLabel = durstring.Replace(" 0j ", " ").Replace(" 0m", "");
                    // Whole stopover minutes, rounded to the nearest value by Convert.ToInt64.
                    flts[jj].DurasiTransit = Convert.ToInt64(stTime.TotalMinutes);
                }


                Flights = new ObservableCollection<FlightDom>(flts);
                TicketPrice = data.Price;
                TicketPriceCoret = data.PriceCoret.Replace("Rp", "IDR ");
            }
        }

        public ObservableCollection<FlightDom> Flights
        {
            get => _flights;
            set => SetProperty(ref _flights, value);
        }

        /// <summary>
        /// Bound continue command, created on first access and reused afterwards.
        /// </summary>
        public DelegateCommand ContinueAction => _contineuAction ?? (_contineuAction = new DelegateCommand(OnContinueActionExecuted));

        private async void OnContinueActionExecuted()
        {
            var navp = new NavigationParameters
            {
                {FlightSearchResultViewModel.SEARCH_FLIGHT_SELECTED, ThisTicket}
            };
            // Returns the full ticket under the search result page's selection key rather than
            // opening a new page.
            await _navigationService.GoBackAsync(navp);
        }
        public long TicketPrice
        {
            get => _ticketPrice;
            set => SetProperty(ref _ticketPrice, value);
        }

        public string TicketPriceCoret
        {
            get => _ticketPriceCoret;
            set => SetProperty(ref _ticketPriceCoret, value);
        }

        private string _incl = "";
        public string Includes
        {
            get => _incl;
            set => SetProperty(ref _incl, value);
        }

        public bool ShowNextStepButton
        {
            get => _showNextStepButton;
            set => SetProperty(ref _showNextStepButton, value);
        }
        public FlightTicket ThisTicket { get; private set; }
        public SearchDomestic ThisQuery { get; private set; }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Without a ticket the page keeps its current state and returns before reading the
            // other parameters.
            var ticket = parameters.GetValue<FlightTicket>(FLIGHT_TICKET);
            if (ticket == null)
            {
                return;
            }

            var showNext = parameters.GetValue<bool>(FLIGHT_SHOW_NEXT);
            // The query is replaced only when one is passed, so an earlier ThisQuery survives
            // navigations without it.
            var query = parameters.GetValue<SearchDomestic>(ClassSelectorPageViewModel.FLIGHTS_KEY_QUERY);
            if (query != null)
            {
                ThisQuery = query;
            }

            ThisTicket = ticket;
            Includes = ThisTicket.Includes;
            ShowNextStepButton = showNext;
            if (ticket != null)
            {
                TicketPrice = ticket.Price;
                TicketPriceCoret = ticket.PriceCoret.Replace("Rp", "IDR ");
                // Domestic tickets use FlightsDom as is; international tickets go through the
                // conversion below.
                if (ticket.IsDomestic)
                {
                    var flts = ticket.FlightsDom.Select(x =>
                    {
                        x.IsLast = ticket.FlightsDom.IndexOf(x) == ticket.FlightsDom.Count - 1;
                        x.StdAir = Constants.AirportCodeToName(x.Std);
                        x.StaAir = Constants.AirportCodeToName(x.Sta);
                        return x;
                    }).ToList();
                    for (var jj = 0; jj < flts.Count - 1; jj++)
                    {
                        var x = flts[jj];
                        var stTime = flts[jj + 1].Etd - x.Eta;
                        var durstring = $" {stTime.Hours}j {stTime.Minutes}m";
                        // Logs the city of each stopover together with its duration.
                        System.Console.WriteLine("TANSIT DI " + x.StaAir.City + " sktr " + durstring);
                        flts[jj].DurasiTransitLabel = durstring.Replace(" 0j ", " ").Replace(" 0m", "");
                        flts[jj].DurasiTransit = Convert.ToInt64(stTime.TotalMinutes);
                    }


                    Flights = new ObservableCollection<FlightDom>(flts);
                }
                else
                {
                    // International legs get IsLast and airport names the same way, but no
                    // stopover label or minutes.
                    var fltsx = ticket.FlightsIntl.Select(x =>
                    {
                        x.IsLast = ticket.FlightsIntl.IndexOf(x) == ticket.FlightsIntl.Count - 1;
                        x.StdAir = Constants.AirportCodeToName(x.Std);
                        x.StaAir = Constants.AirportCodeToName(x.Sta);
                        return x;
                    }).ToList();

                    var lll = new List<FlightDom>();
                    foreach (var abc in fltsx)
                    {
                        // Copies only the fields the leg list shows into a new FlightDom, with
                        // Transit fixed at 0.
                        lll.Add(new FlightDom
                        {
                            FlightNo = abc.FlightNo,
                            Transit = 0,
                            Std = abc.Std,
                            Sta = abc.Sta,
                            Eta = abc.Eta,
                            Etd = abc.Etd,
                            Durasi = Convert.ToInt64(FlightTicket.getIntlFlightDur(abc).TotalMinutes),
                            IsLast = abc.IsLast,
                            StdAir = abc.StdAir,
                            StaAir = abc.StaAir
                        });
                    }
                    Flights = new ObservableCollection<FlightDom>(lll);

                }
            }

        }
    }
}
