/*
 * Backs a ship-schedule search screen. The constructor seeds a ShipScheduleSearch with default
 * ports, a departure date and zero passengers, and the port and calendar commands then overwrite
 * fields of that model in place. Passenger counts live in a separate PassengerForm, Passenger,
 * which is merged into a copy of the search only at submit time. Submit checks for at least one
 * adult and the minimum-notice rule from UserCfg.pelni, optionally swaps the ports, and navigates
 * to "PelniSearchResult" with the copy under PelniSearchResultViewModel.SEARCH_QUERY. The same
 * notice rule is also applied when a date is picked.
 */
using System;
using Prism.Mvvm;
using Prism.Services;
using Prism.Navigation;
using TordaVia.Models;
using TordaVia.Models.APIModels.Ship;
using static TordaVia.Services.Constants;
using Prism.Commands;
using TordaVia.Views;
using TordaVia.Views.Ship;
using TordaVia.ViewModels.Flight;
using Acr.UserDialogs;
using static TordaVia.Models.APIModels.Ship.ShipModel;

namespace TordaVia.ViewModels.Ship
{
    public class PelniSearchPageViewModel : BindableBase
    {
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private PassengerForm _passengerPop;
        private PassengerForm _passenger;
        DelegateCommand _shipSearchSubmit;
        DelegateCommand _purcaseHistoryAction;
        DelegateCommand _selectOriginPorts;
        DelegateCommand _selectDestPorts;
        DelegateCommand _calendarSelection;

        private ShipScheduleSearch _sheduleSearch;
        public PelniSearchPageViewModel(INavigationService navigationService,IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;

            var tmp = new PortModel() { 
                Name = "TANJUNG PRIOK", Code = "431"
            };
            var tmp2 = new PortModel()
            {
                Name = "SURABAYA", Code = "563"
            };
            // The default departure keeps the current time of day and moves UserCfg.pelni.day days
            // ahead, or 1 day when there is no config. It therefore already meets the notice check
            // in submit, which compares against midnight plus the same number of days.
            DateTime dTime = DateTime.Now;
            if(UserCfg.pelni != null)
            {
                dTime = dTime.AddDays(UserCfg.pelni.day);
            }
            else
            {
                dTime = dTime.AddDays(1);
            }
            Console.WriteLine("pelni cfg= "+ UserCfg.pelni?.ToString());
            ScheduleSearch = new ShipScheduleSearch()
            {
                Origin = tmp,
                Destination = tmp2,
                AdtF = 0,
                AdtM = 0,
                Inf = 0,
                ClientId = TordaVia.Services.Constants.ClientId,
                TglDep = dTime,

            };
            // Counts start at zero from ScheduleSearch, so submit refuses to proceed until an
            // adult count is entered. Passenger, not PassengerPop, is what submit reads.
            PassengerPop = new PassengerForm()
            {
                Adult = (int)ScheduleSearch.AdtM,
                AdultF = (int)ScheduleSearch.AdtF,
                Baby = (int)ScheduleSearch.Inf,
                IsPelni = true,
            };
            Passenger = FlightSearchPageViewModel.Clone(PassengerPop);
        }

        /// <summary>
        /// Plain property with no change notification. When true, only the model sent to the
        /// results page has its ports swapped.
        /// </summary>
        public bool IsTravelReversed { get; set; } = false;

        public PassengerForm PassengerPop 
        { 
            get => _passengerPop;
            set => SetProperty(ref _passengerPop, value);
        }
        public PassengerForm Passenger
        {
            get => _passenger;
            set => SetProperty(ref _passenger, value);
        }

        public DelegateCommand ShipSearchSubmit =>
            _shipSearchSubmit ?? (_shipSearchSubmit = new DelegateCommand(OnShipSearchSubmitExecuted));
        void OnShipSearchSubmitExecuted()
        {
            // Either male or female adults are enough to pass, but infants alone are rejected.
            if (Passenger.AdultF < 1 && Passenger.Adult < 1)
            {
                _dialogService.DisplayAlertAsync("PERINGATAN", "Mohon isi jumlah penumpang dewasa", "OK");
                return;
            }
            if (UserCfg.pelni != null)
            {
                var tmp = ScheduleSearch.TglDep;
                var tm = DateTime.Now;
                // The earliest allowed departure is today's midnight plus day days. With day = 2,
                // anything before midnight two days from now is rejected, and the message reports
                // 3x24 hours (3 days), since it shows day + 1.
                if(tmp < (new DateTime(tm.Year, tm.Month, tm.Day, 0, 0, 0)).AddDays(UserCfg.pelni.day))
                {
                    _dialogService.DisplayAlertAsync("INFO PELNI", $"Pembelian tiket pelni maksimal {UserCfg.pelni.day+1}x24 jam ({UserCfg.pelni.day+1} hari) sebelum keberangkatan.", "OK");
                    return;
                }
            }
            // Working on a copy from FlightSearchPageViewModel.Clone keeps the passenger counts
            // and any swap out of the bound ScheduleSearch.
            var tmpSearchModel = FlightSearchPageViewModel.Clone(ScheduleSearch);

            tmpSearchModel.AdtF = Passenger.AdultF;
            tmpSearchModel.AdtM = Passenger.Adult;
            tmpSearchModel.Inf = Passenger.Baby;
            if (IsTravelReversed)
            {
                // The destination is set aside first because Destination is overwritten on the
                // next line.
                var tmpPorts = FlightSearchPageViewModel.Clone(tmpSearchModel.Destination);

                tmpSearchModel.Destination = tmpSearchModel.Origin;

                tmpSearchModel.Origin = tmpPorts;
            }
            Console.WriteLine("SEARCH: " + Newtonsoft.Json.JsonConvert.SerializeObject(tmpSearchModel));
            NavigationParameters parameters = new NavigationParameters();

            // The key constant is shared with the results view model, which reads the query under
            // that name.
            parameters.Add(PelniSearchResultViewModel.SEARCH_QUERY, tmpSearchModel);
            _navigationService.NavigateAsync("PelniSearchResult",parameters);
        }

        public DelegateCommand PurcaseHistoryAction =>
            _purcaseHistoryAction ?? (_purcaseHistoryAction = new DelegateCommand(OnPurcaseHistoryActionExecuted));

        async void OnPurcaseHistoryActionExecuted()
        {
            await _navigationService.NavigateAsync(nameof(PelniReportPage));
        }
        public DelegateCommand SelectOriginPorts =>
            _selectOriginPorts ?? (_selectOriginPorts = new DelegateCommand(OnSelectOriginPortsExecuted));
        async void OnSelectOriginPortsExecuted()
        {
            var selector = new PelniPortSelector()
                .SetTitle("Pelabuhan Asal");
            PortModel port = await selector.SelectPorts();

            // A null result leaves the current port unchanged.
            if (port != null)
            {
                ScheduleSearch.Origin = port;

            }
        }
        public DelegateCommand SelectDestPorts =>
            _selectDestPorts ?? (_selectDestPorts = new DelegateCommand(OnSelectDestPortsExecuted));
        async void OnSelectDestPortsExecuted()
        {
            var selector = new PelniPortSelector()
                .SetTitle("Pelabuhan Tujuan");
            PortModel port = await selector.SelectPorts();

            if (port != null)
            {
                ScheduleSearch.Destination = port;

            }
        }


        public DelegateCommand CalendarSelection =>
            _calendarSelection ?? (_calendarSelection = new DelegateCommand(OnCalendarSelectionExecuted));
        async void OnCalendarSelectionExecuted()
        {
            var selector = new CalendarSelectorPage()
                .HandleInit()
                .SetTitle("Tanggal Berangkat");
            DateTime dt = await selector.SelectDate();

            // A date whose year lies 100 years ahead is treated as no selection and leaves the
            // search unchanged.
            if (dt.Year != DateTime.Now.AddYears(100).Year)
            {
                if (UserCfg.pelni != null)
                {
                    var tmp = dt;
                    var tm = DateTime.Now;
                    // Same notice rule as submit. A too-early date is rejected after the alert is
                    // dismissed, and the previous TglDep stays.
                    if (tmp < (new DateTime(tm.Year, tm.Month, tm.Day, 0, 0, 0)).AddDays(UserCfg.pelni.day))
                    {
                        await _dialogService.DisplayAlertAsync("INFO PELNI", $"Pembelian tiket pelni maksimal {UserCfg.pelni.day + 1}x24 jam ({UserCfg.pelni.day + 1} hari) sebelum keberangkatan.", "OK");
                        return;
                    }
                }

                ScheduleSearch.TglDep = dt;


            }
        }
        /// <summary>
        /// Bound search model. The commands mutate its Origin, Destination and TglDep directly
        /// rather than replacing it.
        /// </summary>
        public ShipScheduleSearch ScheduleSearch
        {
            get => _sheduleSearch;
            set => SetProperty(ref _sheduleSearch, value);
        }
    }
}
