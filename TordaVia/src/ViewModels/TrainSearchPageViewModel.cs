/*
 * Backs the train search form. It starts with default stations, a departure tomorrow, a return
 * three days after that and one adult. Station and date picking are handed to other pages through
 * navigation parameters. Those pages come back with a label naming the field picked, and
 * OnNavigatedTo writes the value into the matching property, taking the IsReversed swap into
 * account. TrainSearchSubmit turns the form into a TrainScheduleQuery and navigates to the result
 * page with it and the passenger counts.
 */
using System;
using Prism;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TordaVia.Models;
using TordaVia.Models.Train;
using TordaVia.Models.APIModels.Train;
using TordaVia.Services;
using Xamarin.Forms;
using System.Text.Json;
using Newtonsoft.Json;

namespace TordaVia.ViewModels
{
    public class TrainSearchPageViewModel : BindableBase, INavigatedAware
    {
        private DelegateCommand<string> _selectStationCommand;
        private DelegateCommand<string> _CalendarSelection;
        private DelegateCommand _switchFlight;
        private DelegateCommand _trainSearchSubmit;
        /// <summary>
        /// The label keys carry "1" or "2" for the first or second field. The data keys carry the
        /// picked station or date.
        /// </summary>
        public static string STATION_TYPE_LABEL = "type_station";
        public static string STATION_TYPE_DATA = "station";
        public static string DATE_TYPE_LABEL = "type_date";
        public static string DATE_TYPE_DATA = "date";
        public static string FORM_PARAMETER_FIRST = "1";
        public static string FORM_PARAMETER_SECOND = "2";
        public static string FORM_TRAIN_PARAMETER_PASSENGER = "train_passanger";
        public static string FORM_TRAIN_PARAMETER_TICKET = "train_ticket";
        private DelegateCommand _purcaseHistoryAction;
        bool _isRoundTrip;
        TrainStation _fromStation;
        bool _isReversed;
        private TrainStation _destStation;
        private DateTime _deptDate;
        private DateTime _retDate;
        private PassengerForm _passenger;
        private INavigationService _navigationService;
        private IPageDialogService _dialogService;
        private PassengerForm _passengerPop;

        public TrainSearchPageViewModel(IPageDialogService dialogService, INavigationService navigationService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;

            // The defaults are Gambir to Bandung. Departure is now plus one day and return is now
            // plus four days, both keeping the current time of day.
            FromStation = new TrainStation()
            {
                StationName = "Gambir",
                StationCode = "GMR",
                BusinessLat = -6.174465,
                BusinessLong = 106.822745,
                CityName = "Jakarta"
            };
            DestStation = new TrainStation()
            {
                StationName = "Bandung",
                StationCode = "BD",
                BusinessLat = -6.917464,
                BusinessLong = 107.619123,
                CityName = "Bandung"
            };
            DeptDate = DateTime.Now.AddDays(1);
            RetDate = DateTime.Now.AddDays(4);
            Passenger = new PassengerForm {
                Adult = 1, 
                Child = 0, 
                Baby = 0};

            // A separate object with the same starting counts, so changes to one never reach the
            // other. Only Passenger feeds the query.
            PassengerPop = new PassengerForm
            {
                Adult = 1,
                Child = 0,
                Baby = 0
            };

        }

        public DelegateCommand<string> SelectStationCommand => 
            _selectStationCommand ??(_selectStationCommand = new DelegateCommand<string>(SelectStationCommandCommand));

        /// <summary>
        /// The argument is passed through as the station label. OnNavigatedTo reads the same label
        /// back to decide which station to set.
        /// </summary>
        void SelectStationCommandCommand(string args)
        {
            NavigationParameters param = new NavigationParameters();
            param.Add(STATION_TYPE_LABEL, args);
            // Not awaited. The command returns as soon as navigation starts.
            _navigationService.NavigateAsync("StationSelectionPage", param);
        }

        public DelegateCommand<string> CalendarSelection =>
            _CalendarSelection ?? (_CalendarSelection = new DelegateCommand<string>(ExecuteCalendarSelection));

        void ExecuteCalendarSelection(string type)
        {
            NavigationParameters param = new NavigationParameters();
            param.Add(DATE_TYPE_LABEL, type);
            _navigationService.NavigateAsync("CalendarSelectorPage", param);
        }

        public DelegateCommand SwitchFlight =>
            _switchFlight ?? (_switchFlight = new DelegateCommand(ExecuteSwitchFlight));

        void ExecuteSwitchFlight()
        {
            // Only the flag flips and both station properties stay as they are. The swap is
            // applied when the query is built and when a picked station is stored.
            IsReversed = !IsReversed;
        }
        public DelegateCommand TrainSearchSubmit =>
            _trainSearchSubmit ?? (_trainSearchSubmit = new DelegateCommand(TrainSearchSubmitCommand));

        void TrainSearchSubmitCommand()
        {
            NavigationParameters param = new NavigationParameters();

            // With From GMR, Dest BD and IsReversed true, Org becomes BD, Des becomes GMR and
            // OriginStation is the Bandung station.
            TrainScheduleQuery query = new TrainScheduleQuery()
            {
                Org = IsReversed ? DestStation.StationCode : FromStation.StationCode,
                Des = IsReversed ? FromStation.StationCode : DestStation.StationCode,
                ClientId = Services.Constants.ClientId,
                Trip = (IsRoundTrip ? TripModes.RoundTrip : TripModes.OneWay),
                Adt = Passenger.Adult,
                Chd = Passenger.Child,
                Inf = Passenger.Baby,
                TglDep = DeptDate,
                OriginStation = IsReversed ? DestStation : FromStation,
                DestinationStation = IsReversed ? FromStation : DestStation
            };

            // TglRet is set only for a round trip. A one-way query leaves it at its default.
            if (IsRoundTrip)
            {

                query.TglRet = RetDate;
            }

            // The passenger counts travel under a key owned by TrainSummaryPageViewModel, next to
            // the query itself.
            param.Add(Train.TrainSummaryPageViewModel.TICKET_PASSENGER_PARAM, Passenger);
            param.Add(TrainSearchResultViewModel.SEARCH_QUERY, query);

            System.Console.WriteLine("TRAIN QUERY: " + JsonConvert.SerializeObject(query));

            _navigationService.NavigateAsync("TrainSearchResult", param);
        }

        public DelegateCommand PurcaseHistoryAction =>
            _purcaseHistoryAction ?? (_purcaseHistoryAction = new DelegateCommand(OnPurcaseHistoryActionExecuted));

        async void OnPurcaseHistoryActionExecuted()
        {
            await _navigationService.NavigateAsync("TrainReportPage");
        }

        public bool IsRoundTrip { get => _isRoundTrip; set => SetProperty(ref _isRoundTrip, value); }
        
        public TrainStation FromStation { get => _fromStation; set => SetProperty(ref _fromStation, value); }

        public bool IsReversed { get => _isReversed; set => SetProperty(ref _isReversed, value); }

        public TrainStation DestStation { get => _destStation; set => SetProperty(ref _destStation, value); }
        public DateTime DeptDate { get => _deptDate; set => SetProperty(ref _deptDate, value); }
        public DateTime RetDate { get => _retDate; set => SetProperty(ref _retDate, value); }
        public PassengerForm Passenger { get => _passenger; set => SetProperty(ref _passenger, value); }
        public PassengerForm PassengerPop { get => _passengerPop; set => SetProperty(ref _passengerPop, value); }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// A returning page sets either a station label or a date label, and the station branch is
        /// checked first. A station label of "1" fills FromStation normally, or DestStation when
        /// the stations are reversed. Any other label fills the opposite station.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey(STATION_TYPE_LABEL))
            {
                if(parameters[STATION_TYPE_LABEL].Equals(FORM_PARAMETER_FIRST))
                {
                    if (!IsReversed)
                    {
                        FromStation = (TrainStation) parameters[STATION_TYPE_DATA];
                    }
                    else
                    {
                        DestStation = (TrainStation)parameters[STATION_TYPE_DATA];
                    }
                }
                else
                {
                    if (!IsReversed)
                    {
                        DestStation = (TrainStation)parameters[STATION_TYPE_DATA];
                    }
                    else
                    {
                        FromStation = (TrainStation)parameters[STATION_TYPE_DATA];
                    }
                }
            }
            


            else if (parameters.ContainsKey(DATE_TYPE_LABEL))
            {
                // The date is unboxed from DATE_TYPE_DATA, so the returning page must put a
                // DateTime there.
                var d = (DateTime)parameters[DATE_TYPE_DATA];

                if (parameters[DATE_TYPE_LABEL].Equals(FORM_PARAMETER_FIRST))
                {
                    DeptDate = d;
                    // A departure on or after the current return pushes the return to three days
                    // after the departure. For example, a departure on the 10th with a return on
                    // the 8th moves the return to the 13th.
                    if (DeptDate.CompareTo(RetDate)>=0)
                    {
                        RetDate = DeptDate.AddDays(3);
                    }
                }
                else
                {
                    // A picked return date is stored as is, with no comparison against the
                    // departure.
                    RetDate = d;
                }
            }
        }
    }
}
