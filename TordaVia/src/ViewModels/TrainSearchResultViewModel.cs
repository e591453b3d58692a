/*
 * Fetches the train schedules for a search query once per page instance and lists them as flat
 * fare rows. OnNavigatedTo stores the query and the passenger form, and LoadSchedules requests the
 * schedules and hands the departure trains to ShowFares. ShowFares copies each train's details
 * onto its fares. OnFareSelected then either switches the same list to the return trains, on the
 * first pick of a round trip, or collects the picked fares and sends them to TrainSummaryPage. The
 * query goes with them, now carrying the picked fare ids, along with the passenger form.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TordaVia.Models;
using TordaVia.Models.APIModels.Train;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.ViewModels.Train;

namespace TordaVia.ViewModels
{
    /// <summary>
    /// The train schedule list ("TrainSearchResult"); the search form hands it the query under SEARCH_QUERY. It shows
    /// each fare of the trains found for the departure date; on a round trip a picked departure fare brings the return
    /// trains next. The picked fares go on to the summary.
    /// </summary>
    public class TrainSearchResultViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Navigation key also read by TrainSummaryPageViewModel, which receives the same query
        /// object.
        /// </summary>
        public static string SEARCH_QUERY = "train.search.query";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
        private TrainScheduleQuery _query;
        private PassengerForm _passenger;
        /// <summary>
        /// The whole response is kept, so the return trains can be shown later without a second
        /// request.
        /// </summary>
        private TrainSchedules _schedules;
        /// <summary>
        /// Holds the departure pick of a round trip until the return fare is picked.
        /// </summary>
        private TrainFare _departureFare;
        private string _title;
        private string _subTitle;
        private bool _isBusy;
        private bool _isNotFound;
        /// <summary>
        /// Once set it is never cleared in this class, so every later pick is treated as the return
        /// fare.
        /// </summary>
        private bool _isReturnStep;
        private ObservableCollection<TrainFare> _fares;
        private DelegateCommand<TrainFare> _fareSelected;

        public TrainSearchResultViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            Title = "Pilih Kereta Pergi";
        }

        public string Title { get => _title; set => SetProperty(ref _title, value); }
        public string SubTitle { get => _subTitle; set => SetProperty(ref _subTitle, value); }
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }
        public bool IsNotFound { get => _isNotFound; set => SetProperty(ref _isNotFound, value); }
        public bool IsReturnStep { get => _isReturnStep; set => SetProperty(ref _isReturnStep, value); }
        public ObservableCollection<TrainFare> Fares { get => _fares; set => SetProperty(ref _fares, value); }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Coming back from the summary keeps the list as it was.
            if (_query != null || !parameters.ContainsKey(SEARCH_QUERY))
                return;
            _query = (TrainScheduleQuery)parameters[SEARCH_QUERY];
            // Not used here; it is passed on unchanged to the summary.
            _passenger = (PassengerForm)parameters[TrainSummaryPageViewModel.TICKET_PASSENGER_PARAM];
            LoadSchedules();
        }

        private async void LoadSchedules()
        {
            IsBusy = true;
            try
            {
                // The query object itself is sent as the request body.
                var res = await _api.TrainSearchSchedule(_query, Constants.Authorization, default);
                IsBusy = false;
                // With an error status there is nothing to list, so the page goes back after the
                // alert.
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message?.FirstOrDefault() ?? "", "OK");
                    await _navigationService.GoBackAsync();
                    return;
                }
                _schedules = res.Details.Schedules;
                // Departure rows run origin to destination on the departure date; a null station
                // gives an empty name in the subtitle.
                ShowFares(_schedules.Departure, _query.OriginStation?.StationName, _query.DestinationStation?.StationName, _query.TglDep);
            }
            catch (ApiException e)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                // An API error shows the raw response content, or an empty message when there is
                // none.
                await _dialogService.DisplayAlertAsync("KESALAHAN", e.Content ?? "", "OK");
            }
            catch (HttpRequestException e)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + e.Message, "OK");
            }
        }

        /// <summary>
        /// One row per fare, carrying its train's number, name, stations and times.
        /// </summary>
        private void ShowFares(List<TrainDeparture> trains, string from, string to, DateTimeOffset date)
        {
            var fares = new List<TrainFare>();
            // Null train or fare lists count as empty, so they add no rows and end in IsNotFound.
            foreach (var train in trains ?? new List<TrainDeparture>())
            {
                foreach (var fare in train.Fares ?? new List<TrainFare>())
                {
                    // The fare objects from the response are changed in place, so each row, and
                    // later the summary, can show its train without the train object.
                    fare.TrainNo = train.TrainNo;
                    fare.TrainName = train.TrainName;
                    fare.Origin = train.Origin;
                    fare.Destination = train.Destination;
                    fare.Etd = train.Etd;
                    fare.Eta = train.Eta;
                    fares.Add(fare);
                }
            }
            // The date appears as an abbreviated day name, a two-digit day, an abbreviated month
            // and a four-digit year, formatted for the current culture.
            SubTitle = $"{from} → {to} • {date:ddd, dd MMM yyyy}";
            Fares = new ObservableCollection<TrainFare>(fares);
            IsNotFound = fares.Count == 0;
        }

        public DelegateCommand<TrainFare> FareSelected =>
            _fareSelected ?? (_fareSelected = new DelegateCommand<TrainFare>(OnFareSelected));

        private async void OnFareSelected(TrainFare fare)
        {
            // Taps are ignored while the schedules are loading.
            if (fare == null || IsBusy)
                return;
            if (fare.SeatAvb == 0)
            {
                await _dialogService.DisplayAlertAsync("KURSI HABIS", $"Kursi {fare.Class} {fare.TrainName} sudah habis, silahkan pilih yang lain", "OK");
                return;
            }
            // The first pick of a round trip records the departure fare and its id, then shows the
            // return trains on the same page with the stations swapped and the return date.
            if (_query.Trip == TripModes.RoundTrip && !IsReturnStep)
            {
                _departureFare = fare;
                _query.SelectedIDDep = fare.FareId;
                IsReturnStep = true;
                Title = "Pilih Kereta Pulang";
                ShowFares(_schedules.Return, _query.DestinationStation?.StationName, _query.OriginStation?.StationName, _query.TglRet);
                return;
            }
            // The departure fare comes first, so a return pick gives two tickets and a one-way
            // pick gives one, which the summary reads as a one-way trip.
            var tickets = new List<TrainFare>();
            if (IsReturnStep)
            {
                _query.SelectedIDRet = fare.FareId;
                tickets.Add(_departureFare);
            }
            else
            {
                _query.SelectedIDDep = fare.FareId;
            }
            tickets.Add(fare);
            var param = new NavigationParameters();
            // The query now carries SelectedIDDep, and SelectedIDRet on a round trip, which the
            // summary sends when it issues the ticket.
            param.Add(SEARCH_QUERY, _query);
            param.Add(TrainSummaryPageViewModel.TICKET_PASSENGER_PARAM, _passenger);
            param.Add(TrainSearchPageViewModel.FORM_TRAIN_PARAMETER_TICKET, tickets);
            await _navigationService.NavigateAsync("TrainSummaryPage", param);
        }
    }
}
