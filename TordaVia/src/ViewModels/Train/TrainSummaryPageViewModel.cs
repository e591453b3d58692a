/*
 * Builds the train booking summary from what the schedule list hands over: the query, the
 * passenger counts and the picked fares. OnNavigatedTo runs once. It turns the counts into unnamed
 * traveler rows and sums the fares into TotalFare. TravelerTapped fills a row, and
 * SelectSeatCommand keeps the departure and return seats, which are matched back to rows by their
 * Ids. OnIssue checks that every row has a name and asks for confirmation. It then flattens the
 * query, rows and seats into form fields with a per-passenger index suffix and posts them; on
 * success it opens TrainTicketDetailPage with the transaction id.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TordaVia.Models;
using TordaVia.Models.APIModels.Train;
using TordaVia.Models.Flight;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Views.Flight;
using TordaVia.Views.Train;

namespace TordaVia.ViewModels.Train
{
    /// <summary>
    /// The train booking summary: the picked fares, a row per passenger (the passenger counts of the search form travel
    /// under TICKET_PASSENGER_PARAM), their seats from SeatSelectorPage and the total. Issuing sends the passengers and
    /// seats to /trains/booking_issued, which takes the total from the deposit; the issued ticket opens next.
    /// </summary>
    public class TrainSummaryPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Navigation key shared with TrainSearchResultViewModel, which passes the PassengerForm on
        /// under it together with the query and the fares.
        /// </summary>
        public static string TICKET_PASSENGER_PARAM = "train.ticket.passenger";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        /// <summary>
        /// A Refit client built for each instance; every call on it also passes
        /// Constants.Authorization.
        /// </summary>
        private readonly IGrassAPI _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
        /// <summary>
        /// Besides stopping OnNavigatedTo from running twice, the query supplies the trip mode, the
        /// picked fare ids and the passenger counts that OnIssue sends.
        /// </summary>
        private TrainScheduleQuery _query;
        /// <summary>
        /// Null until the departure seat page returns, in which case OnIssue sends no departure
        /// seat fields.
        /// </summary>
        private List<FlightTraveler> _departureSeats;
        /// <summary>
        /// Null on a one-way trip, and also when the return seat page gives no result.
        /// </summary>
        private List<FlightTraveler> _returnSeats;
        private List<TrainFare> _tickets;
        private ObservableCollection<FlightTraveler> _travelers;
        private long _totalFare;
        /// <summary>
        /// Starts at the same text SeatLabel gives for a null list, so an unpicked leg and a
        /// cleared leg read alike.
        /// </summary>
        private string _departureSeatLabel = "Dipilih otomatis";
        /// <summary>
        /// Stays null on a one-way trip and is set only when there are two fares.
        /// </summary>
        private string _returnSeatLabel;
        private bool _isBusy;
        private DelegateCommand _selectSeatCommand;
        private DelegateCommand _issueCommand;
        private DelegateCommand<FlightTraveler> _travelerTapped;

        public TrainSummaryPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
        }

        public List<TrainFare> Tickets { get => _tickets; set => SetProperty(ref _tickets, value); }
        public ObservableCollection<FlightTraveler> Travelers { get => _travelers; set => SetProperty(ref _travelers, value); }
        public long TotalFare { get => _totalFare; set => SetProperty(ref _totalFare, value); }
        public string DepartureSeatLabel { get => _departureSeatLabel; set => SetProperty(ref _departureSeatLabel, value); }
        public string ReturnSeatLabel { get => _returnSeatLabel; set => SetProperty(ref _returnSeatLabel, value); }
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Only the first arrival that carries a query builds the rows; any later arrival keeps
            // the filled rows and picked seats.
            if (_query != null || !parameters.ContainsKey(TrainSearchResultViewModel.SEARCH_QUERY))
                return;
            _query = (TrainScheduleQuery)parameters[TrainSearchResultViewModel.SEARCH_QUERY];
            var passenger = (PassengerForm)parameters[TICKET_PASSENGER_PARAM];
            Tickets = (List<TrainFare>)parameters[TrainSearchPageViewModel.FORM_TRAIN_PARAMETER_TICKET];
            // Tickets holds one fare per leg, so on a round trip fares of 150000 and 175000 give a
            // TotalFare of 325000.
            TotalFare = Tickets.Sum(t => t.TotalFare);
            // Two fares mean a round trip, whose return label starts from the same default text.
            if (Tickets.Count > 1)
                ReturnSeatLabel = DepartureSeatLabel;

            // Adults, then children, then infants, each counted from 0; Ids tell them apart.
            var travelers = new List<FlightTraveler>();
            // With 2 adults, 1 child and 1 infant the rows are Adult Index 0 Ids 1, Adult Index 1
            // Ids 2, Child Index 0 Ids 3 and Infant Index 0 Ids 4. Every row starts with UidTipe
            // "ktp" and no name.
            foreach (var (age, count) in new[] { (FlightTraveler.Ages.Adult, passenger.Adult), (FlightTraveler.Ages.Child, passenger.Child), (FlightTraveler.Ages.Infant, passenger.Baby) })
                for (int i = 0; i < count; i++)
                    travelers.Add(new FlightTraveler { Age = age, Index = i, Ids = travelers.Count + 1, UidTipe = "ktp" });
            Travelers = new ObservableCollection<FlightTraveler>(travelers);
        }

        /// <summary>
        /// The traveler form on the tapped passenger's row (a train asks for the identity number, NIK); the filled
        /// passenger takes the row's place.
        /// </summary>
        public DelegateCommand<FlightTraveler> TravelerTapped =>
            _travelerTapped ?? (_travelerTapped = new DelegateCommand<FlightTraveler>(async traveler =>
            {
                // A null result leaves the row as it was; replacing the element by index keeps its
                // place and raises the collection change, so the list redraws that row.
                var filled = await FlightTravelerFiller.Fill(traveler, false, true, false);
                if (filled != null)
                    Travelers[Travelers.IndexOf(traveler)] = filled;
            }));

        public DelegateCommand SelectSeatCommand =>
            _selectSeatCommand ?? (_selectSeatCommand = new DelegateCommand(OnSelectSeat));

        /// <summary>
        /// The departure seats, then on a round trip the return seats (that page can't be cancelled).
        /// </summary>
        private async void OnSelectSeat()
        {
            // The seat page gets a copy of the rows as a new list; a null result means no pick,
            // and the earlier seats and label stay.
            var departure = await new SeatSelectorPage(Travelers.ToList(), _query).SelectSeat();
            if (departure == null)
                return;
            _departureSeats = departure.Travelers;
            DepartureSeatLabel = SeatLabel(_departureSeats);
            // For a round trip the return page starts from the travelers the departure page
            // returned, together with its ReturnData.
            if (departure.IsReturnData)
            {
                var ret = await new SeatSelectorPage(departure.Travelers, _query, departure.ReturnData).SelectSeat();
                // A null return result clears the return seats, so the label falls back to the
                // default text.
                _returnSeats = ret?.Travelers;
                ReturnSeatLabel = SeatLabel(_returnSeats);
            }
        }

        /// <summary>
        /// Joins wagon code, wagon number and seat number with dashes, for example K1-2-10A; a null
        /// traveler or an empty seat number gives null.
        /// </summary>
        private static string Seat(FlightTraveler t) => string.IsNullOrEmpty(t?.TrainSeatNo) ? null : $"{t.TrainWagonKode}-{t.TrainWagonNO}-{t.TrainSeatNo}";

        /// <summary>
        /// Travelers without a seat are skipped, so a list in which nobody has a seat gives an
        /// empty label rather than the default.
        /// </summary>
        private static string SeatLabel(List<FlightTraveler> seats) =>
            seats == null ? "Dipilih otomatis" : string.Join(", ", seats.Select(Seat).Where(s => s != null));

        public DelegateCommand IssueCommand =>
            _issueCommand ?? (_issueCommand = new DelegateCommand(OnIssue));

        private async void OnIssue()
        {
            // A second tap while a request is running does nothing.
            if (IsBusy)
                return;
            // Rows start without a name, and only the traveler form fills one in, so each
            // passenger must have been tapped and filled.
            if (Travelers.Any(t => string.IsNullOrEmpty(t.Name)))
            {
                await _dialogService.DisplayAlertAsync("DATA PENUMPANG", "Mohon lengkapi data semua penumpang", "OK");
                return;
            }
            // The confirmation text formats TotalFare by calling RupiahFormatConverter directly,
            // outside any binding.
            var total = (string)new Converters.RupiahFormatConverter().Convert(TotalFare, typeof(string), null, null);
            // Declining stops here, before IsBusy is set or anything is sent.
            if (!await _dialogService.DisplayAlertAsync("TERBITKAN TIKET", $"Saldo deposit Anda akan dipotong IDR {total}. Lanjutkan?", "YA", "BATAL"))
                return;

            // The passenger counts are taken from the query, not from the rows.
            var data = new Dictionary<string, string>
            {
                { "client_id", Constants.ClientId },
                { "trip", _query.Trip.ToString() },
                { "fare_departure_id", _query.SelectedIDDep },
                { "adt", _query.Adt.ToString() },
                { "chd", _query.Chd.ToString() },
                { "inf", _query.Inf.ToString() },
            };
            // The return fare id is added only for a round trip.
            if (_query.Trip == TripModes.RoundTrip)
                data.Add("fare_return_id", _query.SelectedIDRet);
            // Per-passenger fields use the row's position from 0 as a suffix, so the third row
            // sends name_2, identity_number_2 and phone_2. A missing identity number or phone is
            // sent as an empty string.
            for (int i = 0; i < Travelers.Count; i++)
            {
                var t = Travelers[i];
                data.Add("name_" + i, t.Name);
                data.Add("identity_number_" + i, t.Uid ?? "");
                data.Add("phone_" + i, t.Phone ?? "");
                // Seats are found by Ids rather than by position. A seat field is added only when
                // that row has a seat on that leg.
                if (Seat(_departureSeats?.FirstOrDefault(x => x.Ids == t.Ids)) is string dep)
                    data.Add("seat_departure_" + i, dep);
                if (Seat(_returnSeats?.FirstOrDefault(x => x.Ids == t.Ids)) is string ret)
                    data.Add("seat_return_" + i, ret);
            }

            // IsBusy stays set until one of the branches below clears it, before that branch shows
            // its alert.
            IsBusy = true;
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Menerbitkan tiket...");
            try
            {
                // Passing default sends no cancellation token.
                var res = await _api.TrainBookingIssued(data, Constants.Authorization, default);
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                IsBusy = false;
                // The booking has a Departure leg and, when Return is present, a second one; the
                // alert shows both PNR codes separated by a slash.
                var booking = res.Response.Booking;
                await _dialogService.DisplayAlertAsync("BERHASIL", res.Status.Message.FirstOrDefault() + ". Kode booking " + booking.Departure.Pnr
                    + (booking.Return != null ? " / " + booking.Return.Pnr : ""), "OK");
                var param = new NavigationParameters();
                // The detail page loads the ticket again from this id.
                param.Add(TrainTicketDetailPageViewModel.TRANSACTION_ID, res.Response.Transaction.Id);
                await _navigationService.NavigateAsync("TrainTicketDetailPage", param);
            }
            catch (ApiException e)
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                IsBusy = false;
                string message;
                // The error body is read as a TrainIssuedModel for its first status message. Any
                // failure there, such as no body, another shape or an empty list, falls back to
                // the raw content, or to the exception message when there is no content.
                try
                {
                    message = JsonConvert.DeserializeObject<TrainIssuedModel>(e.Content).Status.Message[0];
                }
                catch (Exception)
                {
                    message = e.Content ?? e.Message;
                }
                await _dialogService.DisplayAlertAsync("GAGAL", message, "OK");
            }
            catch (HttpRequestException e)
            {
                // A connection failure is reported first, then the loading overlay is hidden and
                // the alert is shown.
                Utils.Utils.SendErrReport(e);
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + e.Message, "OK");
            }
        }
    }
}
