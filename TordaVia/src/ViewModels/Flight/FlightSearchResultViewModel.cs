/*
 * Loads the flight schedules for one search, domestic or international, and lists them with quick
 * dates, sort, airline, transit and budget filters. OnNavigatedTo takes the query once and calls
 * Load. Load fetches the schedules, keeps the departures and returns in _legTickets and
 * _returnTickets, and passes the departures to ShowLeg. ShowLeg rebuilds the filters and price
 * bounds and calls Apply, which writes the filtered, ordered tickets to TikcetResults. Filter and
 * sort edits stay in the bound collections until DoFiltering or DoSortBy save and apply them, and
 * the cancel commands restore the saved state. A domestic round-trip pick stores the departure and
 * shows the returns; the next pick, or a one-way pick, goes to ClassSelectorPage, while an
 * international pick opens FlightsDetailPage.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TordaVia.Models;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Models.Flight;
using TordaVia.Services;
using TordaVia.Services.API;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Flight
{
    /// <summary>
    /// The schedules found for the search form's route and date (FlightSearchResult): quick dates, sort, airline,
    /// transit and price filters. A round trip lists the departures, then the returns; the pick goes on to the
    /// class selector.
    /// </summary>
    public class FlightSearchResultViewModel : BindableBase, INavigatedAware, IDisposable
    {
        /// <summary>
        /// Navigation parameter keys read in OnNavigatedTo. SEARCH_FORM_SELECT_CLASS_ONLY is also
        /// passed on to ClassSelectorPage with the pick.
        /// </summary>
        public static readonly string SEARCH_QUERY = "flight.search.query";
        public static readonly string SEARCH_DOMESTIC = "flight.search.domestic";
        public static readonly string SEARCH_FORM_SELECT_CLASS_ONLY = "flight.search.class_only";
        public static readonly string SEARCH_FLIGHT_SELECTED = "flight.search.selected";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        /// <summary>
        /// Every schedule request uses this token, and Dispose cancels it. Load's catch filter
        /// leaves out TaskCanceledException, so a cancelled request shows no error dialog.
        /// </summary>
        private readonly CancellationTokenSource _ct = new CancellationTokenSource();
        /// <summary>
        /// The leg on screen, which Apply filters. ShowLeg replaces it with the returns once a
        /// round-trip departure is picked.
        /// </summary>
        private List<FlightTicket> _legTickets = new List<FlightTicket>();
        private List<FlightTicket> _returnTickets = new List<FlightTicket>();
        /// <summary>
        /// The departure picked in a round trip. It is null until the first pick, and Load resets
        /// it. While it is set, the next pick is taken as the return.
        /// </summary>
        private FlightTicket _depTicket;
        /// <summary>
        /// The sort in force. Ticks in TicketSortBy become this sort only through DoSortBy, and
        /// CancelSortBy re-ticks it.
        /// </summary>
        private AirlineFilter _sortBy;
        /// <summary>
        /// Snapshots of the last applied airline and transit choices, which CancelFilter restores.
        /// </summary>
        private List<AirlineFilter> _airlinesSaved = new List<AirlineFilter>();
        private List<AirlineFilter> _transitSaved = new List<AirlineFilter>();
        /// <summary>
        /// Only _budgetSaved gets the initializer; _minPrice and _maxPrice start at 0. ShowLeg sets
        /// all three from the prices of the leg shown.
        /// </summary>
        private double _minPrice, _maxPrice, _budgetSaved = double.MaxValue;
        private ScrollView _datePicker;

        public FlightSearchResultViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            // The first sort entry is index 0, which Apply's switch sends to its default case,
            // price ascending.
            _sortBy = DummyData.TicketSortBy[0];
            TicketSortBy = Choices(DummyData.TicketSortBy, _sortBy.Name);
        }

        public SearchDomestic Query { get; private set; }

        private ObservableCollection<FlightTicket> _tickets = new ObservableCollection<FlightTicket>();
        public ObservableCollection<FlightTicket> TikcetResults { get => _tickets; set => SetProperty(ref _tickets, value); }

        private ObservableCollection<DateHorizontal> _futureDates;
        public ObservableCollection<DateHorizontal> FutureDates { get => _futureDates; set => SetProperty(ref _futureDates, value); }

        private ObservableCollection<AirlineFilter> _ticketSortBy;
        public ObservableCollection<AirlineFilter> TicketSortBy { get => _ticketSortBy; set => SetProperty(ref _ticketSortBy, value); }

        private ObservableCollection<AirlineFilter> _airlinesFilter = new ObservableCollection<AirlineFilter>();
        public ObservableCollection<AirlineFilter> AirlinesFilter { get => _airlinesFilter; set => SetProperty(ref _airlinesFilter, value); }

        private ObservableCollection<AirlineFilter> _transitFilter = new ObservableCollection<AirlineFilter>();
        public ObservableCollection<AirlineFilter> TransitFilter { get => _transitFilter; set => SetProperty(ref _transitFilter, value); }

        private bool _isDomestic = true;
        public bool IsDomestic { get => _isDomestic; set => SetProperty(ref _isDomestic, value); }

        private bool _isReturnMode;
        public bool IsReturnMode { get => _isReturnMode; set => SetProperty(ref _isReturnMode, value); }

        /// <summary>
        /// Starts true, so SelectQuickDate and TicketChosen ignore taps until the first leg is
        /// shown.
        /// </summary>
        private bool _isBusy = true;
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }

        private bool _noResults;
        public bool NoResults { get => _noResults; set => SetProperty(ref _noResults, value); }

        private string _title = "Pencarian Pergi";
        public string Title { get => _title; set => SetProperty(ref _title, value); }

        private string _subtitle;
        public string Subtitle { get => _subtitle; set => SetProperty(ref _subtitle, value); }

        /// <summary>
        /// Slider position from 0 to 100. PriceRangeChanged maps it onto the leg's price range to
        /// give BudgetValue, and CancelFilter maps it back.
        /// </summary>
        private double _priceRangePercent = 100;
        public double PriceRangePercent { get => _priceRangePercent; set => SetProperty(ref _priceRangePercent, value); }

        private double _budgetValue;
        public double BudgetValue { get => _budgetValue; set => SetProperty(ref _budgetValue, value); }

        /// <summary>
        /// The applied setting, while the clone below holds its negation for the open filter panel.
        /// DoFiltering commits the clone and CancelFilter resets it, so the two stay inverse.
        /// </summary>
        private bool _isPriceShowPaxpaid = true;
        public bool IsPriceShowPaxpaid { get => _isPriceShowPaxpaid; set => SetProperty(ref _isPriceShowPaxpaid, value); }

        private bool _isPriceShowPaxpaidClone;
        public bool IsPriceShowPaxpaidClone { get => _isPriceShowPaxpaidClone; set => SetProperty(ref _isPriceShowPaxpaidClone, value); }

        private double _priceVisibility = 1;
        public double PriceVisibility { get => _priceVisibility; set => SetProperty(ref _priceVisibility, value); }

        /// <summary>
        /// Set when the search only picks a class for a booking made elsewhere; the pages bind it by this name.
        /// </summary>
        public bool _select_class_only { get; set; }

        /// <summary>
        /// Each command property builds a new DelegateCommand on every read.
        /// </summary>
        public DelegateCommand<FlightTicket> OnFlightTicketSelected => new DelegateCommand<FlightTicket>(TicketChosen);

        public DelegateCommand<FlightTicket> FlightOptions => new DelegateCommand<FlightTicket>(ticket => _navigationService.NavigateAsync("FlightsDetailPage", new NavigationParameters
        {
            { FlightsDetailPageViewModel.FLIGHT_TICKET, ticket },
            { FlightsDetailPageViewModel.FLIGHT_SHOW_NEXT, ticket.IsDomestic },
            { ClassSelectorPageViewModel.FLIGHTS_KEY_QUERY, Query },
        }));

        /// <summary>
        /// Ignored while loading or when the tapped date is already the departure date. Example:
        /// departure on the 10th with return on the 11th, then a tap on the 13th, moves the return
        /// to the 13th so it never precedes the departure. Load then runs the search again.
        /// </summary>
        public DelegateCommand<DateHorizontal> SelectQuickDate => new DelegateCommand<DateHorizontal>(date =>
        {
            if (IsBusy || date.Date.Date == Query.DepartDate.Date)
                return;
            Query.DepartDate = date.Date.Date;
            if (Query.ReturnDate < Query.DepartDate)
                Query.ReturnDate = Query.DepartDate;
            Load();
        });

        /// <summary>
        /// Toggle returns a new collection, so assigning it raises the change for the bound list.
        /// </summary>
        public DelegateCommand<AirlineFilter> AirlineSelectionCommand => new DelegateCommand<AirlineFilter>(f => AirlinesFilter = Toggle(AirlinesFilter, f));
        public DelegateCommand<AirlineFilter> TransitSelectionCommand => new DelegateCommand<AirlineFilter>(f => TransitFilter = Toggle(TransitFilter, f));

        public DelegateCommand<object> PriceRangeChanged => new DelegateCommand<object>(v =>
        {
            PriceRangePercent = Convert.ToDouble(v);
            // Example: with min 500000, max 1500000 and the slider at 25, the budget is 500000 +
            // 1000000 × 25 / 100 = 750000. Math.Ceiling rounds any fraction up, so the dearest
            // ticket inside the range is not cut off.
            BudgetValue = Math.Ceiling(_minPrice + (_maxPrice - _minPrice) * PriceRangePercent / 100);
        });

        public DelegateCommand<object> OnNRAPricePrimaryChanged => new DelegateCommand<object>(v => IsPriceShowPaxpaidClone = (bool)v);

        public DelegateCommand DoSortBy => new DelegateCommand(() =>
        {
            // If nothing is ticked, the previous sort stays.
            _sortBy = TicketSortBy.FirstOrDefault(x => x.IsSelected) ?? _sortBy;
            Apply();
        });

        public DelegateCommand CancelSortBy => new DelegateCommand(() => TicketSortBy = Choices(TicketSortBy, _sortBy.Name));

        public DelegateCommand DoFiltering => new DelegateCommand(() =>
        {
            // Saves copies, so the snapshot are separate objects from the ones on screen.
            _airlinesSaved = AirlinesFilter.Select(x => FlightSearchPageViewModel.Clone(x)).ToList();
            _transitSaved = TransitFilter.Select(x => FlightSearchPageViewModel.Clone(x)).ToList();
            _budgetSaved = BudgetValue;
            // The panel's clone holds the negation, so it is negated again to commit.
            IsPriceShowPaxpaid = !IsPriceShowPaxpaidClone;
            Apply();
        });

        public DelegateCommand CancelFilter => new DelegateCommand(() =>
        {
            AirlinesFilter = new ObservableCollection<AirlineFilter>(_airlinesSaved.Select(x => FlightSearchPageViewModel.Clone(x)));
            TransitFilter = new ObservableCollection<AirlineFilter>(_transitSaved.Select(x => FlightSearchPageViewModel.Clone(x)));
            // The restored budget is capped at the leg's current maximum.
            BudgetValue = Math.Min(_budgetSaved, _maxPrice);
            // The inverse of PriceRangeChanged: a budget of 750000 in a 500000 to 1500000 range
            // gives 25. When min equals max, such as with one price or an empty leg, it uses 100
            // and does not divide by zero.
            PriceRangePercent = _maxPrice > _minPrice ? (BudgetValue - _minPrice) * 100 / (_maxPrice - _minPrice) : 100;
            IsPriceShowPaxpaidClone = !IsPriceShowPaxpaid;
        });

        public void SetDatePickerScroller(ScrollView scrollView)
        {
            _datePicker = scrollView;
        }

        /// <summary>
        /// A tap on a sort option ticks it (and only it) until DoSortBy applies it.
        /// </summary>
        public void OnSortBySelected(ListView list, AirlineFilter choice)
        {
            // A null choice leaves the ticks as they are.
            if (choice != null)
                TicketSortBy = Choices(TicketSortBy, choice.Name);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // A ticket passed in under SEARCH_FLIGHT_SELECTED is handled as if it had been tapped
            // in the list.
            if (parameters.GetValue<FlightTicket>(SEARCH_FLIGHT_SELECTED) is FlightTicket chosen)
            {
                TicketChosen(chosen);
                return;
            }
            var query = parameters.GetValue<SearchDomestic>(SEARCH_QUERY);
            // The query is taken only once. A later arrival without a new query, or with a query
            // after the first, keeps the results already shown.
            if (query == null || Query != null)
                return;
            Query = query;
            // The search counts as domestic when the key is absent; otherwise the key's value
            // decides.
            IsDomestic = !parameters.ContainsKey(SEARCH_DOMESTIC) || parameters.GetValue<bool>(SEARCH_DOMESTIC);
            _select_class_only = parameters.GetValue<bool>(SEARCH_FORM_SELECT_CLASS_ONLY);
            Load();
        }

        /// <summary>
        /// Resets the page to the departure leg before fetching, so a reload from a quick date
        /// drops any picked departure and any return mode.
        /// </summary>
        private async void Load()
        {
            IsBusy = true;
            NoResults = false;
            IsReturnMode = false;
            _depTicket = null;
            Title = "Pencarian Pergi";
            TikcetResults = new ObservableCollection<FlightTicket>();
            // The quick dates run from 3 days before to 3 days after the departure, and days
            // before today are dropped. Example: with departure tomorrow, the range is today−2 to
            // today+4, and today to today+4 remains (5 dates), with tomorrow selected.
            FutureDates = new ObservableCollection<DateHorizontal>(Enumerable.Range(-3, 7).Select(i => Query.DepartDate.Date.AddDays(i))
                .Where(d => d >= DateTime.Today).Select(d => new DateHorizontal { Date = d, IsAvb = true, IsSelected = d == Query.DepartDate.Date }));
            Subtitle = Subtitles(false);
            try
            {
                if (IsDomestic)
                {
                    // A status other than 200 goes to Refused, which alerts and leaves the page.
                    var res = await _api.GetScheduleDomestic(Query, Constants.Authorization, _ct.Token);
                    if (res.Status.Code != 200)
                    {
                        await Refused(res.Status.Message);
                        return;
                    }
                    _legTickets = res.Details.Schedule.Departure.Select(x => new FlightTicket(x)).ToList();
                    // A one-way result has no Return list, so an empty list stands in and
                    // TicketChosen never reads null.
                    _returnTickets = (res.Details.Schedule.Return ?? new List<FlightObjDom>()).Select(x => new FlightTicket(x)).ToList();
                }
                else
                {
                    // The international request copies the query's route, dates, trip type and
                    // passenger counts into a SearchIntl with an empty AirlineCode.
                    var intl = FlightSearchPageViewModel.Clone(new SearchIntl
                    {
                        ClientId = Query.ClientId, Origin = Query.Origin, Destination = Query.Destination, AirlineCode = "",
                        Flight = Query.Flight, DepartDate = Query.DepartDate, ReturnDate = Query.ReturnDate,
                        Adult = Query.Adult, Child = Query.Child, Infant = Query.Infant,
                    });
                    var resp = await _api.GetScheduleIntl(intl, Constants.Authorization, _ct.Token);
                    // The body is read as text and parsed by ScheduleIntlModel.FromJson, not by
                    // the Refit return type as on the domestic path.
                    var res = ScheduleIntlModel.FromJson(await resp.Content.ReadAsStringAsync());
                    if (res.Status.Code != 200)
                    {
                        await Refused(res.Status.Message);
                        return;
                    }
                    _legTickets = res.Details.Schedule.Departure.Select(x => new FlightTicket(x)).ToList();
                    _returnTickets = (res.Details.Schedule.Return ?? new List<FlightObjIntl>()).Select(x => new FlightTicket(x)).ToList();
                }
                // Departures are shown first. The returns wait in _returnTickets until a
                // round-trip departure is picked.
                ShowLeg(_legTickets);
            }
            catch (Exception e) when (!(e is TaskCanceledException))
            {
                // Cancellation is outside this handler's filter. Any other failure is reported and
                // then shown before leaving the page.
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                // For an ApiException, the error body is read as a ScheduleDomesticModel to get
                // the server's message. Otherwise, or when that yields nothing, a fixed text with
                // the exception message is used.
                var message = (e as ApiException)?.GetContentAs<ScheduleDomesticModel>()?.Status?.Message;
                await Refused(message ?? new List<string> { "Gagal memuat jadwal penerbangan. " + e.Message });
            }
        }

        /// <summary>
        /// Clears IsBusy, shows the first message or an empty one, then navigates back.
        /// </summary>
        private async Task Refused(List<string> message)
        {
            IsBusy = false;
            await _dialogService.DisplayAlertAsync("KESALAHAN", message?.FirstOrDefault() ?? "", "OK");
            await _navigationService.GoBackAsync();
        }

        private string Subtitles(bool ret)
        {
            // The city name is used when the airport object is present, else the raw origin or
            // destination value.
            var from = Query.OrgAir?.City ?? Query.Origin;
            var to = Query.DesAir?.City ?? Query.Destination;
            // ReturnDate.Value requires a return date. The true case comes only from the
            // round-trip branch of TicketChosen.
            var date = ret ? Query.ReturnDate.Value : Query.DepartDate;
            // Example: 2 adults, no child and 1 infant give "2 Dewasa, 1 Bayi". Zero counts of
            // children or infants are left out.
            var pax = Query.Adult + " Dewasa" + (Query.Child > 0 ? ", " + Query.Child + " Anak" : "") + (Query.Infant > 0 ? ", " + Query.Infant + " Bayi" : "");
            // The return leg reverses the route. The date is formatted in Indonesian.
            return (ret ? to + " → " + from : from + " → " + to) + " · " + date.ToString("ddd, dd MMM yyyy", CultureInfo.GetCultureInfo("id-ID")) + " · " + pax;
        }

        /// <summary>
        /// Lists one leg's tickets with the filters set afresh from them.
        /// </summary>
        private void ShowLeg(List<FlightTicket> tickets)
        {
            _legTickets = tickets;
            // The airline choices are the distinct airline names of this leg, none of them ticked.
            AirlinesFilter = new ObservableCollection<AirlineFilter>(tickets.Select(x => x.AirlineName).Distinct().Select(n => new AirlineFilter { Name = n }));
            TransitFilter = new ObservableCollection<AirlineFilter>(DummyData.TransitFilters.Select(x => FlightSearchPageViewModel.Clone(x)));
            // The saved state is reset to this fresh set, so cancelling after a leg change cannot
            // bring back the other leg's airlines.
            _airlinesSaved = AirlinesFilter.ToList();
            _transitSaved = TransitFilter.ToList();
            _minPrice = tickets.Count > 0 ? tickets.Min(x => x.Price) : 0;
            _maxPrice = tickets.Count > 0 ? tickets.Max(x => x.Price) : 0;
            PriceRangePercent = 100;
            // The budget and its snapshot are set to the leg's highest price, so no ticket is
            // hidden by price at first.
            BudgetValue = _budgetSaved = _maxPrice;
            Apply();
            IsBusy = false;
        }

        /// <summary>
        /// Transits are segments minus one. Domestic tickets count FlightsDom and international
        /// tickets count FlightsIntl.
        /// </summary>
        private static int Transits(FlightTicket t) => (t.IsDomestic ? t.FlightsDom.Count : t.FlightsIntl.Count) - 1;

        /// <summary>
        /// The leg's tickets that pass the ticked airlines and transits (none ticked passes all) and the budget, in
        /// the chosen order.
        /// </summary>
        private void Apply()
        {
            var airlines = AirlinesFilter.Where(x => x.IsSelected).Select(x => x.Name).ToList();
            // Transit choices are matched by position against the transit count capped at 2: index
            // 0 matches one-segment flights, index 1 one stop, and index 2 two or more. Example: a
            // 4-segment ticket has 3 transits, capped to 2, so it matches the third entry.
            var transits = TransitFilter.Where(x => x.IsSelected).Select(x => TransitFilter.IndexOf(x)).ToList();
            var list = _legTickets.Where(t => airlines.Count == 0 || airlines.Contains(t.AirlineName))
                .Where(t => transits.Count == 0 || transits.Contains(Math.Min(Transits(t), 2)))
                .Where(t => t.Price <= BudgetValue);
            // The sort is picked by the position of _sortBy's name in DummyData.TicketSortBy: 1 is
            // earliest boarding, 2 latest boarding, 3 shortest duration, and any other index,
            // including 0 and −1 for not found, is cheapest first.
            switch (DummyData.TicketSortBy.ToList().FindIndex(x => x.Name == _sortBy.Name))
            {
                case 1: list = list.OrderBy(t => t.BoardingTime); break;
                case 2: list = list.OrderByDescending(t => t.BoardingTime); break;
                case 3: list = list.OrderBy(t => t.Duration); break;
                default: list = list.OrderBy(t => t.Price); break;
            }
            TikcetResults = new ObservableCollection<FlightTicket>(list);
            // NoResults is set from the filtered count, so filters that exclude every ticket also
            // show the empty state.
            NoResults = TikcetResults.Count == 0;
        }

        private static ObservableCollection<AirlineFilter> Choices(IEnumerable<AirlineFilter> list, string chosen)
        {
            // Builds new entries with the same names and ticks those whose Name equals chosen, so
            // with distinct names one option ends up ticked.
            return new ObservableCollection<AirlineFilter>(list.Select(x => new AirlineFilter { Name = x.Name, IsSelected = x.Name == chosen }));
        }

        private static ObservableCollection<AirlineFilter> Toggle(IEnumerable<AirlineFilter> list, AirlineFilter tapped)
        {
            // Flips the entries whose name matches the tapped one and copies the rest unchanged,
            // as new objects in a new collection.
            return new ObservableCollection<AirlineFilter>(list.Select(x => new AirlineFilter { Name = x.Name, IsSelected = x.Name == tapped.Name ? !x.IsSelected : x.IsSelected }));
        }

        /// <summary>
        /// A picked departure of a round trip lists the returns; otherwise the pick goes on to its classes.
        /// </summary>
        private async void TicketChosen(FlightTicket ticket)
        {
            // Ignored while loading.
            if (ticket == null || IsBusy)
                return;
            // International picks open FlightsDetailPage through FlightOptions and never enter
            // return mode here.
            if (!ticket.IsDomestic)
            {
                FlightOptions.Execute(ticket);
                return;
            }
            // The first pick of a domestic round trip stores the departure, switches to return
            // mode and lists the returns with fresh filters.
            if (Query.Flight == FlightModes.RoundTrip && !IsReturnMode)
            {
                _depTicket = ticket;
                IsReturnMode = true;
                Title = "Pencarian Pulang";
                Subtitle = Subtitles(true);
                ShowLeg(_returnTickets);
                return;
            }
            // One-way: _depTicket is null, so the pick is sent as the departure and the return is
            // null. Round trip: the stored departure is sent with the current pick as the return.
            await _navigationService.NavigateAsync("ClassSelectorPage", new NavigationParameters
            {
                { ClassSelectorPageViewModel.FLIGHTS_KEY, _depTicket ?? ticket },
                { ClassSelectorPageViewModel.FLIGHTS_KEY_RETURN, _depTicket != null ? ticket : null },
                { ClassSelectorPageViewModel.FLIGHTS_KEY_QUERY, Query },
                { SEARCH_FORM_SELECT_CLASS_ONLY, _select_class_only },
            });
        }

        public void Dispose()
        {
            // Ends any schedule request still pending when the page is disposed.
            _ct.Cancel();
        }
    }
}
