using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services;
using Refit;
using TordaVia.Models.APIModels.Train;
using TordaVia.Models.Flight;
using TordaVia.Models.Train;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Views.Train;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Train
{
    /// <summary>
    /// The seat map of SeatSelectorPage: the wagons of one leg, and a seat per traveler (infants sit on a lap). The
    /// travelers start on the first free seats; a tapped traveler becomes the active one and a tapped free seat becomes
    /// theirs. Departure seats come from /trains/get_seat, which also gives the return wagons of a round trip; those
    /// wait in SeatSelectorPage.return_seats_data for the return page.
    /// </summary>
    public class SeatSelectorPageViewModel : BindableBase
    {
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
        private ObservableCollection<TravelerSeat> _travelerSeats;
        private ObservableCollection<TrainWagon> _trainWagons;
        private bool _isBusy;
        private double _scrollY;
        private DelegateCommand<TravelerSeat> _travelerSeatClick;
        private DelegateCommand<object> _updateSeatScrollY;
        private DelegateCommand<Seat> _seatClicked;

        public SeatSelectorPageViewModel(IPageDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        public ObservableCollection<TravelerSeat> TravelerSeats { get => _travelerSeats; set => SetProperty(ref _travelerSeats, value); }
        public ObservableCollection<TrainWagon> TrainWagons { get => _trainWagons; set => SetProperty(ref _trainWagons, value); }
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }

        /// <summary>
        /// The departure leg: loads the seat maps of the fares in the query.
        /// </summary>
        public async void GetSeats(List<FlightTraveler> travelers, TrainScheduleQuery query)
        {
            IsBusy = true;
            try
            {
                var res = await _api.TrainGetSeats(query, Constants.Authorization, default);
                IsBusy = false;
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message?.FirstOrDefault() ?? "", "OK");
                    return;
                }
                SeatSelectorPage.return_seats_data = res.Details.Seat.Return == null ? null : Wagons(res.Details.Seat.Return);
                TrainWagons = new ObservableCollection<TrainWagon>(Wagons(res.Details.Seat.Departure));
                SeatTravelers(travelers);
                MessagingCenter.Send(this, "zoomtrain");
            }
            catch (Exception e) when (e is ApiException || e is HttpRequestException)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal memuat kursi. " + e.Message, "OK");
            }
        }

        /// <summary>
        /// The return leg, on the wagons the departure page loaded.
        /// </summary>
        public void GetSeats(List<TrainWagon> returndata, List<FlightTraveler> travelers)
        {
            SeatSelectorPage.return_seats_data = null;
            TrainWagons = new ObservableCollection<TrainWagon>(returndata);
            SeatTravelers(travelers);
        }

        /// <summary>
        /// Each wagon as rows of its seats (columns A, B, ...), the aisle after the first half of the columns showing
        /// the row number; avl lists the free seats as [row, column].
        /// </summary>
        private static List<TrainWagon> Wagons(TrainSeatDeparture leg)
        {
            var wagons = new List<TrainWagon>();
            foreach (var map in leg.SeatMap ?? new List<TrainSeatMap>())
            {
                var free = new HashSet<string>((map.Avl ?? new List<List<string>>()).Select(a => string.Concat(a)));
                var seats = new List<Seat>();
                for (int row = 1; row <= map.JmlRow; row++)
                {
                    for (int col = 0; col < map.JmlCol; col++)
                    {
                        if (col == map.JmlCol / 2)
                            seats.Add(new Seat { Type = -1, Label = row.ToString(), Wagon = wagons.Count });
                        var label = row + ((char)('A' + col)).ToString();
                        seats.Add(new Seat
                        {
                            Type = 1,
                            Index = seats.Count,
                            Label = label,
                            SeatRow = row,
                            SeatColumn = ((char)('A' + col)).ToString(),
                            Available = free.Contains(label),
                            Class = leg.SubClass,
                            WagonKode = map.KodeWagon,
                            WagonNo = map.NoWagon,
                            WagonNoInt = map.NoWagonInt,
                            Wagon = wagons.Count,
                        });
                    }
                }
                wagons.Add(new TrainWagon
                {
                    Label = Utils.Utils.TrainClassReadable(map.KodeWagon) + " " + map.NoWagonInt,
                    Seats = seats,
                    WagonColumn = (int)map.JmlCol + 1,
                });
            }
            return wagons;
        }

        /// <summary>
        /// Puts each traveler but infants on the next free seat; the first one is active.
        /// </summary>
        private void SeatTravelers(List<FlightTraveler> travelers)
        {
            var free = TrainWagons.SelectMany(w => w.Seats).Where(s => s.Type == 1 && s.Available).GetEnumerator();
            var seats = new List<TravelerSeat>();
            foreach (var traveler in travelers.Where(t => t.Age != FlightTraveler.Ages.Infant))
            {
                var ts = new TravelerSeat { Traveler = traveler };
                if (free.MoveNext())
                    Take(ts, free.Current);
                seats.Add(ts);
            }
            if (seats.Count > 0)
                seats[0].IsSelected = true;
            Refresh(seats);
        }

        private void Take(TravelerSeat ts, Seat seat)
        {
            if (ts.Seat != null)
            {
                ts.Seat.Available = true;
                ts.Seat.IsSelected = false;
                ts.Seat.IsActive = false;
                ts.Seat.Owner = null;
            }
            seat.Available = false;
            seat.IsSelected = true;
            seat.Owner = ts;
            seat.OwnerId = ts.Traveler.Ids;
            seat.PosY = _scrollY;
            ts.Seat = seat;
            ts.SeatId = seat.Label;
            ts.WagonClass = seat.WagonKode;
            ts.WagonNumber = (int)seat.WagonNoInt;
            ts.PosY = _scrollY;
        }

        /// <summary>
        /// Marks the active traveler's seat and shows the changed seats again (the items don't notify).
        /// </summary>
        private void Refresh(IEnumerable<TravelerSeat> seats)
        {
            var list = seats.ToList();
            foreach (var ts in list.Where(t => t.Seat != null))
                ts.Seat.IsActive = ts.IsSelected;
            TravelerSeats = new ObservableCollection<TravelerSeat>(list);
            TrainWagons = new ObservableCollection<TrainWagon>(TrainWagons);
        }

        public DelegateCommand<TravelerSeat> TravelerSeatClick =>
            _travelerSeatClick ?? (_travelerSeatClick = new DelegateCommand<TravelerSeat>(ts =>
            {
                foreach (var t in TravelerSeats)
                    t.IsSelected = t == ts;
                Refresh(TravelerSeats);
                if (ts.Seat != null)
                    MessagingCenter.Send(this, "scrollto", ts.Seat);
            }));

        public DelegateCommand<object> UpdateSeatScrollY =>
            _updateSeatScrollY ?? (_updateSeatScrollY = new DelegateCommand<object>(y => _scrollY = Convert.ToDouble(y)));

        /// <summary>
        /// A free seat goes to the active traveler, who leaves their seat; a taken one, or an aisle, does nothing.
        /// </summary>
        public DelegateCommand<Seat> SeatClicked =>
            _seatClicked ?? (_seatClicked = new DelegateCommand<Seat>(seat =>
            {
                var active = TravelerSeats?.FirstOrDefault(t => t.IsSelected);
                if (active == null || seat.Type != 1 || !seat.Available)
                    return;
                Take(active, seat);
                Refresh(TravelerSeats);
            }));
    }
}
