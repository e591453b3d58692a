/*
 * Lists train stations for the search form and returns the one picked. OnNavigatedTo records which
 * field opened the picker, sets the title and calls LoadStations. LoadStations fetches the station
 * list only when the shared static cache is empty. ShowStations then filters and groups that cache
 * on every change of the search text. A pick goes back through GoBackAsync with the same type
 * label, so the form knows which field to fill.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TordaVia.Models.Train;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Views.Train;

namespace TordaVia.ViewModels.Train
{
    /// <summary>
    /// The station picker of the train search form. The stations are loaded once from the backend and kept in
    /// TrainSearchPage.StationsMaster; the list shows them grouped by city, filtered by the search text, and a pick goes
    /// back with the field it was opened for ("1" origin, "2" destination).
    /// </summary>
    public class StationSelectionPageViewModel : BindableBase, INavigatedAware
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        /// <summary>
        /// This page uses API_ENDPOINT2, while the other pages here use API_ENDPOINT.
        /// </summary>
        private readonly IGrassAPI _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT2);
        /// <summary>
        /// The type defaults to the origin field when the caller passes none.
        /// </summary>
        private string _type = TrainSearchPageViewModel.FORM_PARAMETER_FIRST;
        private string _keyword;
        private string _title;
        private bool _isBusy;
        private bool _isEmpty;
        private ObservableCollection<StationGrouped> _stationGroupedData;
        private DelegateCommand<string> _searchbarAction;
        private DelegateCommand<TrainStation> _onStationSelected;

        public StationSelectionPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            Title = "Pilih Stasiun";
        }

        public string Title { get => _title; set => SetProperty(ref _title, value); }
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }
        public bool IsEmpty { get => _isEmpty; set => SetProperty(ref _isEmpty, value); }
        public ObservableCollection<StationGrouped> StationGroupedData { get => _stationGroupedData; set => SetProperty(ref _stationGroupedData, value); }

        public DelegateCommand<string> SearchbarAction =>
            _searchbarAction ?? (_searchbarAction = new DelegateCommand<string>(text =>
            {
                // Each change of the text re-filters the cached list; no request is made.
                _keyword = text;
                ShowStations();
            }));

        public DelegateCommand<TrainStation> OnStationSelected =>
            _onStationSelected ?? (_onStationSelected = new DelegateCommand<TrainStation>(async station =>
            {
                var param = new NavigationParameters();
                // The type that opened the picker goes back with the station, so the form fills
                // the right field.
                param.Add(TrainSearchPageViewModel.STATION_TYPE_LABEL, _type);
                param.Add(TrainSearchPageViewModel.STATION_TYPE_DATA, station);
                await _navigationService.GoBackAsync(param);
            }));

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.ContainsKey(TrainSearchPageViewModel.STATION_TYPE_LABEL))
                _type = (string)parameters[TrainSearchPageViewModel.STATION_TYPE_LABEL];
            // Any type other than the second one, including the default, gets the origin title.
            Title = _type == TrainSearchPageViewModel.FORM_PARAMETER_SECOND ? "Stasiun Tujuan" : "Stasiun Asal";
            await LoadStations();
        }

        private async Task LoadStations()
        {
            // StationsMaster is static and shared across page instances. A failed or empty load
            // leaves it null or empty, so the next opening tries again.
            if (TrainSearchPage.StationsMaster == null || TrainSearchPage.StationsMaster.Count == 0)
            {
                IsBusy = true;
                try
                {
                    TrainSearchPage.StationsMaster = await _api.GetTrainStations(default);
                }
                catch (Exception e) when (e is ApiException || e is HttpRequestException || e is TaskCanceledException)
                {
                    Utils.Utils.SendErrReport(e);
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal memuat daftar stasiun. Cek koneksi Internet dan coba lagi.", "OK");
                }
                // After a failure ShowStations still runs on whatever is cached, which shows the
                // empty state.
                IsBusy = false;
            }
            ShowStations();
        }

        /// <summary>
        /// Groups the stations whose name, city or code holds the search text by city, e.g. "band" keeps Bandung and
        /// Kiaracondong (Bandung).
        /// </summary>
        private void ShowStations()
        {
            // Null search text counts as empty and lists every station.
            var key = (_keyword ?? "").Trim().ToLower();
            // Names and cities match anywhere in the text, codes only as a whole, all ignoring
            // case. For example, the key "ba" matches a station whose name contains "ba", but a
            // code only if the whole code is "BA".
            var groups = (TrainSearchPage.StationsMaster ?? new System.Collections.Generic.List<TrainStation>())
                .Where(s => key.Length == 0 || (s.StationName ?? "").ToLower().Contains(key) || (s.CityName ?? "").ToLower().Contains(key) || (s.StationCode ?? "").ToLower() == key)
                .GroupBy(s => s.CityName)
                .OrderBy(g => g.Key)
                .Select(g =>
                {
                    // ShortName, the city's first letter, is the group's short label.
                    var group = new StationGrouped { LongName = g.Key, ShortName = g.Key.Substring(0, 1) };
                    foreach (var s in g.OrderBy(s => s.StationName))
                        group.Add(s);
                    return group;
                }).ToList();
            StationGroupedData = new ObservableCollection<StationGrouped>(groups);
            IsEmpty = groups.Count == 0;
        }
    }
}
