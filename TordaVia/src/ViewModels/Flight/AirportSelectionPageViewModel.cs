/*
 * Lets the user pick a departure or destination airport from a searchable list and hands the
 * choice back to the previous page. The constructor either reuses the airport list cached in
 * static fields on FlightSearchPage or, after a one-second delay, loads it through the REST
 * client, clones each entry and stores the result back into that cache. Search keystrokes filter
 * the cached master list through ToGroupAirport. A tap sends the airport plus a "1" or "2"
 * direction label back through GoBackAsync. OnNavigatedTo supplies IsDomestic and the title, and
 * the title later decides which label is returned.
 */
using Prism.Commands;
using Prism.Navigation;
using Refit;
using TordaVia.Models.Flight;
using TordaVia.Resources;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Views.Flight;
using Prism.Mvvm;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Flight
{
    public class AirportSelectionPageViewModel : BindableBase, INavigatedAware
    {

        private ObservableCollection<Airport> _airportdata;
        private IPageDialogService _dialogService;
        private ObservableCollection<Airport> _airGroupedData;
        private IGrassAPI _api;
        /// <summary>
        /// Collects clones from every fetch. fetchAirportData appends to this list without clearing
        /// it, then publishes the same list into FlightSearchPage.AirportsMaster.
        /// </summary>
        public List<Airport> AirportsMaster { get; set; } = new List<Airport>();
        /// <summary>
        /// Starts true so the list shows as loading until the cache is applied or the fetch
        /// finishes; search input is ignored during that time.
        /// </summary>
        private bool _isBusy = true;
        private bool _isEmpty;
        private string _title = "...";
        public AirportSelectionPageViewModel(IPageDialogService dialogService, INavigationService navigationService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            AirGroupedData = new ObservableCollection<Airport>();
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT2);
            // With an empty cache the fetch waits one second. IsDomestic is only assigned in
            // OnNavigatedTo, so the endpoint the fetch uses depends on that call having run before
            // the timer fires. Each timer callback returns false, so it fires only once.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (FlightSearchPage.AirportData == null)
                {
                    Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                    {
                        fetchAirportData();
                        return false;
                    });
                }
                else
                {
                    AirGroupedData = FlightSearchPage.AirportData;
                    // With cached data, iOS clears the busy flag at once, while other platforms
                    // wait 800 ms before hiding the loading state.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        IsBusy = false;
                    }
                    else
                    {
                        Device.StartTimer(TimeSpan.FromMilliseconds(800), () =>
                        {
                            //fixing bugs in android
                            IsBusy = false;
                            return false;
                        });
                    }
                }
            });
        }
        private async void fetchAirportData()
        {
            try
            {
                IsBusy = true;
                List<Airport> Airports = await (IsDomestic ? _api.GetDomesticAirport() : _api.GetIntlAirport());
                foreach (Airport i in Airports)
                {
                    var airportClone = FlightSearchPageViewModel.Clone(i);
                    AirportsMaster.Add(airportClone);
                }
                // No keyword is passed, so every airport is kept and this call only sorts the
                // master list by Distance.
                AirGroupedData = ToGroupAirport(AirportsMaster);
                FlightSearchPage.AirportsMaster = AirportsMaster;
                FlightSearchPage.AirportData = AirGroupedData;
                IsBusy = false;
            }
            catch (ApiException e)
            {
                // API and HTTP failures show an alert and leave the page. A cancelled request only
                // clears the busy flag and leaves the list as it was.
                IsBusy = false;
                System.Console.WriteLine("API ERROR: " + e.Content);
                await _dialogService.DisplayAlertAsync("KESALAHAN", e.Content ?? "", "OK");
                await _navigationService.GoBackAsync();
            }
            catch (TaskCanceledException)
            {
                IsBusy = false;
            }
            catch (HttpRequestException e)
            {
                IsBusy = false;
                System.Console.WriteLine("HTTP ERROR: " + e.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal memuat daftar bandara. " + e.Message, "OK");
                await _navigationService.GoBackAsync();
            }
        }

        /// <summary>
        /// Returns a new collection of the airports whose Name, City or Code contains the keyword,
        /// ignoring case, ordered by ascending Distance. A null keyword becomes empty, and an empty
        /// keyword matches every entry; for example "jak" keeps an airport whose City is "Jakarta".
        /// </summary>
        private ObservableCollection<Airport> ToGroupAirport(List<Airport> airports, string keyword = null)
        {
            if (keyword == null) keyword = "";
            var grouped = new AirportGrouped()
            {
                LongName = "Bandara",
                ShortName = AppResource.FlightDomestic.Substring(0, 1),
            };
            var grouped1 = new AirportGrouped()
            {
                LongName = AppResource.FlightInternational,
                ShortName = AppResource.FlightInternational.Substring(0, 1),
            };
            var result = new ObservableCollection<Airport>();
            int count = 0;

            foreach (Airport i in airports.OrderBy(i => i.Distance))
            {
                if (keyword == null || i.Name.ToLower().Contains(keyword.ToLower()) || i.City.ToLower().Contains(keyword.ToLower()) || i.Code.ToLower().Contains(keyword.ToLower()))
                {
                    result.Add(i);
                    count++;
                }
            }

            return result;
        }
        public ObservableCollection<Airport> AirportData {
            get => _airportdata;
            set => SetProperty(ref _airportdata, value);
        }
        public ObservableCollection<Airport> AirGroupedData
        {
            get => _airGroupedData;
            set => SetProperty(ref _airGroupedData, value);
        }

        public bool IsBusy {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public bool IsEmpty {
            get => _isEmpty;
            set => SetProperty(ref _isEmpty, value);
        }
        private DelegateCommand<Airport> _OnAirportSelected;

        /// <summary>
        /// OnAirportSelected will be fired when user touch the Airport list.
        /// </summary>
        public DelegateCommand<Airport> OnAirportSelected =>
            _OnAirportSelected ?? (_OnAirportSelected = new DelegateCommand<Airport>(ExecuteOnAirportSelected));
        INavigationService _navigationService;
        void ExecuteOnAirportSelected(Airport airport)
        {
            var parameters = new NavigationParameters();
            parameters.Add(FlightSearchPageViewModel.AIRPORT_TYPE_DATA, airport);
            // Encodes the direction as "1" when the title is the departure title and "2"
            // otherwise, the same mapping OnNavigatedTo uses to pick the title.
            parameters.Add(FlightSearchPageViewModel.AIRPORT_TYPE_LABEL, Title.Equals(AppResource.FlightFormFromTitle) ? "1" : "2");
            _navigationService.GoBackAsync(parameters);
        }
        private DelegateCommand<string> _searchBar;
        public DelegateCommand<string> SearchbarAction => _searchBar ?? (_searchBar = new DelegateCommand<string>(ExecuteSearchbarAction));

        public bool IsDomestic { get; private set; }
        private void ExecuteSearchbarAction(string kw)
        {
            // Searches the shared static master list rather than this instance's copy. Does
            // nothing while loading or before any list has been cached.
            if (IsBusy || FlightSearchPage.AirportsMaster == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(kw))
            {
                IsEmpty = false;
                AirGroupedData = ToGroupAirport(FlightSearchPage.AirportsMaster);
            } else
            {
                AirGroupedData = ToGroupAirport(FlightSearchPage.AirportsMaster, kw);
                // IsEmpty is raised only for a non-empty keyword with no matches; clearing the box
                // always resets it.
                IsEmpty = AirGroupedData.Count < 1;
            }
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // IsDomestic picks the domestic or international endpoint in fetchAirportData. Label
            // "1" selects the departure title, and any other value selects the destination title.
            IsDomestic = parameters.GetValue<bool>(FlightSearchPageViewModel.AIRPORT_TYPE_DOMESTIC);
            Title = parameters.GetValue<string>(FlightSearchPageViewModel.AIRPORT_TYPE_LABEL).Equals("1") ? AppResource.FlightFormFromTitle : AppResource.FlightFormDestTitle;
        }
    }
}
