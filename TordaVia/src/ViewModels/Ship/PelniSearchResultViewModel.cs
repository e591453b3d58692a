/*
 * Shows the Pelni fares found for a search and passes a picked fare on. OnNavigatedTo takes the
 * query once, builds the subtitle and starts LoadSchedules. LoadSchedules flattens each sailing's
 * fares into one list and marks each row as available or not. OnShipTicketSelectedExecuted ignores
 * taps while loading and refuses unavailable rows. Otherwise it opens PelniSummaryPage with the
 * same query and the chosen fare. The query in _query and the IsBusy flag are the state that the
 * loading and selection paths share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TordaVia.Converters;
using TordaVia.Services;
using TordaVia.Services.API;
using static TordaVia.Models.APIModels.Ship.ShipModel;

namespace TordaVia.ViewModels.Ship
{
    /// <summary>
    /// The Pelni sailings found for the query that the search form hands on under SEARCH_QUERY: one row per class with
    /// its fares and seats left; a row without seats for the query's men and women is dimmed. A picked fare goes on to
    /// the summary with the query (PelniSummaryPage, under SEARCH_QUERY and SELECTED_FARE).
    /// </summary>
    public class PelniSearchResultViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// These keys are shared with PelniSummaryPageViewModel, which reads the query and the fare
        /// back under the same strings.
        /// </summary>
        public static string SEARCH_QUERY = "pelni.search.query";
        public static string SELECTED_FARE = "pelni.search.fare";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
        private ShipScheduleSearch _query;
        private string _subtitle;
        private bool _isNoData;
        private bool _isBusy;
        /// <summary>
        /// This stays null until a search succeeds, so the list has no rows before then or after a
        /// failed search.
        /// </summary>
        private List<ShipScheduleFare> _shipSchedules;
        private DelegateCommand<ShipScheduleFare> _onShipTicketSelected;

        public PelniSearchResultViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
        }

        public string Subtitle { get => _subtitle; set => SetProperty(ref _subtitle, value); }
        public bool IsNoData { get => _isNoData; set => SetProperty(ref _isNoData, value); }
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }
        public List<ShipScheduleFare> ShipSchedules { get => _shipSchedules; set => SetProperty(ref _shipSchedules, value); }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Coming back from the summary keeps the list as it was.
            if (_query != null || !parameters.ContainsKey(SEARCH_QUERY))
                return;
            // The query is kept in _query for the seat test in LoadSchedules and is passed on to
            // the summary unchanged.
            _query = parameters.GetValue<ShipScheduleSearch>(SEARCH_QUERY);
            Subtitle = $"{_query.Origin.Name} → {_query.Destination.Name} • {_query.TglDep:ddd, dd MMM yyyy} • "
                + new PassengerFormConverter().Convert(_query, typeof(string), "1", null);
            LoadSchedules();
        }

        private async void LoadSchedules()
        {
            IsBusy = true;
            try
            {
                var res = await _api.PelniScheduleSearch(_query, Constants.Authorization, CancellationToken.None);
                // IsBusy drops as soon as the reply arrives, before any alert, so fare taps are
                // accepted again.
                IsBusy = false;
                // A non-200 reply shows the first server message and leaves ShipSchedules and
                // IsNoData as they were.
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message?.FirstOrDefault() ?? "", "OK");
                    return;
                }
                // The fares carry their sailing's ship and times.
                var fares = new List<ShipScheduleFare>();
                foreach (var sailing in res.Details.Schedules?.Departure ?? new List<ShipScheduleDeparture>())
                {
                    foreach (var fare in sailing.Fares ?? new List<ShipScheduleFare>())
                    {
                        fare.ShipNo = sailing.ShipNo;
                        fare.ShipName = sailing.ShipName;
                        fare.Etd = sailing.Etd;
                        fare.Eta = sailing.Eta;
                        // Only the adult men and women are compared with the class's seats;
                        // infants are not counted. For example, AdtM 2 and AdtF 1 against SeatAvbM
                        // 3 and SeatAvbF 0 gives false, so the row is dimmed even though there are
                        // enough seats for the men.
                        fare.IsAvailable = fare.SeatAvbM >= _query.AdtM && fare.SeatAvbF >= _query.AdtF;
                        fares.Add(fare);
                    }
                }
                ShipSchedules = fares;
                // A null departure list or null fares produce an empty list here, which shows the
                // no-data state rather than an error.
                IsNoData = fares.Count == 0;
            }
            catch (ApiException e)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", e.Content ?? "", "OK");
            }
            catch (HttpRequestException e)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + e.Message, "OK");
            }
        }

        public DelegateCommand<ShipScheduleFare> OnShipTicketSelected =>
            _onShipTicketSelected ?? (_onShipTicketSelected = new DelegateCommand<ShipScheduleFare>(OnShipTicketSelectedExecuted));

        private async void OnShipTicketSelectedExecuted(ShipScheduleFare fare)
        {
            // Taps are ignored while a search is still loading.
            if (fare == null || IsBusy)
                return;
            // A dimmed row can still be tapped, but it only raises an alert and never reaches the
            // summary.
            if (!fare.IsAvailable)
            {
                await _dialogService.DisplayAlertAsync("KURSI TIDAK CUKUP", $"Kursi {fare.ClassLabel} {fare.ShipName} tidak cukup untuk penumpang Anda, silahkan pilih yang lain", "OK");
                return;
            }
            var param = new NavigationParameters();
            param.Add(SEARCH_QUERY, _query);
            param.Add(SELECTED_FARE, fare);
            await _navigationService.NavigateAsync("PelniSummaryPage", param);
        }
    }
}
