/*
 * Drives a three-level location picker: province, then city or regency, then subdistrict.
 * OnNavigatedTo chooses the starting level from parameters. LoadLocationData fetches that level,
 * sorts it by name and keeps an unfiltered copy that the search command filters against. Each
 * selection either loads the next level or, at subdistrict level, returns MyLocation to the
 * caller. MyLocation collects the chosen names along the way. Only the most recent load is kept,
 * because each call cancels the one before it through the shared token source.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TordaVia.Models.APIModels.Product;
using TordaVia.Resources;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Utils;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using Xamarin.Forms;

namespace TordaVia.ViewModels
{
    public class LocationSelectorPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Collects Province, City and SubDistric names as the user drills down. Id is set only
        /// when the final subdistrict is picked, and the whole object is returned under
        /// LOCATION_RETURN.
        /// </summary>
        public LocationObj MyLocation { get; set; } = new LocationObj();
        
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;

        /// <summary>
        /// PROV_ID and CITY_ID pick the list loaded on arrival, and LOAD_PROVINCE requests the
        /// province list when neither is given. LOCATION_RETURN carries the result back to the
        /// previous page.
        /// </summary>
        public static readonly string PROV_ID = "location.province.id";
        public static readonly string CITY_ID = "location.city.id";
        public static readonly string SUBDISTRIC_ID = "location.subdistric.id";
        public static readonly string LOAD_PROVINCE = "location.prov.startload";
        public static readonly string LOCATION_RETURN = "location.result";
        
        private bool _isBusy;
        private string _title = "...";
        private string _searchKw = "";

        /// <summary>
        /// Token source for the load in progress. It is replaced on every LoadLocationData call so
        /// that an older request can be cancelled.
        /// </summary>
        private CancellationTokenSource _ct;
        
        #region BindingProps

        public string Title
        {
            get => _title;
            set { SetProperty(ref _title, value); }
        }

        /// <summary>
        /// Reset to empty after each load. Filtering itself uses the search command's argument, not
        /// this property.
        /// </summary>
        public string SearchKW
        {
            get => _searchKw;
            set
            {
                SetProperty(ref _searchKw, value);
            }
        }
        
        public bool IsBusy
        {
            get => _isBusy;
            set { SetProperty(ref _isBusy, value); }
        }

        private ObservableCollection<LocationSelectorModel> _thisLocations;
        public ObservableCollection<LocationSelectorModel> ThisLocations
        {
            get => _thisLocations;
            set { SetProperty(ref _thisLocations, value);}
        }
        
        /// <summary>
        /// Unfiltered copy of the last loaded list. Every search rebuilds ThisLocations from it, so
        /// clearing the search restores the full list.
        /// </summary>
        private List<LocationSelectorModel> _thisLocationsClone;
        public List<LocationSelectorModel> ThisLocationsClone
        {
            get => _thisLocationsClone;
            set { SetProperty(ref _thisLocationsClone, value);}
        }
        #endregion

        public LocationSelectorPageViewModel(INavigationService navigationService,
            IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            // Location lookups go to API_ENDPOINT2, unlike the script endpoint used for feedback.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT2);

            // Design-time sample provinces, sorted by name like live data, so the list is ordered
            // alphabetically rather than by id.
            if (DesignMode.IsDesignModeEnabled)
            {
                var things =
                    JsonConvert.DeserializeObject<List<LocationSelectorModel>>(
                        "[    {        \"id\": 1,        \"name\": \"Bali\"    },    {        \"id\": 10,        \"name\": \"Jawa Tengah\"    },    {        \"id\": 11,        \"name\": \"Jawa Timur\"    },    {        \"id\": 12,        \"name\": \"Kalimantan Barat\"    },    {        \"id\": 13,        \"name\": \"Kalimantan Selatan\"    },    {        \"id\": 14,        \"name\": \"Kalimantan Tengah\"    },    {        \"id\": 15,        \"name\": \"Kalimantan Timur\"    },    {        \"id\": 16,        \"name\": \"Kalimantan Utara\"    },    {        \"id\": 17,        \"name\": \"Kepulauan Riau\"    },    {        \"id\": 18,        \"name\": \"Lampung\"    },    {        \"id\": 19,        \"name\": \"Maluku\"    },    {        \"id\": 2,        \"name\": \"Bangka Belitung\"    },    {        \"id\": 20,        \"name\": \"Maluku Utara\"    },    {        \"id\": 21,        \"name\": \"Nanggroe Aceh Darussalam (NAD)\"    },    {        \"id\": 22,        \"name\": \"Nusa Tenggara Barat (NTB)\"    },    {        \"id\": 23,        \"name\": \"Nusa Tenggara Timur (NTT)\"    },    {        \"id\": 24,        \"name\": \"Papua\"    },    {        \"id\": 25,        \"name\": \"Papua Barat\"    },    {        \"id\": 26,        \"name\": \"Riau\"    },    {        \"id\": 27,        \"name\": \"Sulawesi Barat\"    },    {        \"id\": 28,        \"name\": \"Sulawesi Selatan\"    },    {        \"id\": 29,        \"name\": \"Sulawesi Tengah\"    },    {        \"id\": 3,        \"name\": \"Banten\"    },    {        \"id\": 30,        \"name\": \"Sulawesi Tenggara\"    },    {        \"id\": 31,        \"name\": \"Sulawesi Utara\"    },    {        \"id\": 32,        \"name\": \"Sumatera Barat\"    },    {        \"id\": 33,        \"name\": \"Sumatera Selatan\"    },    {        \"id\": 34,        \"name\": \"Sumatera Utara\"    },    {        \"id\": 4,        \"name\": \"Bengkulu\"    },    {        \"id\": 5,        \"name\": \"DI Yogyakarta\"    },    {        \"id\": 6,        \"name\": \"DKI Jakarta\"    },    {        \"id\": 7,        \"name\": \"Gorontalo\"    },    {        \"id\": 8,        \"name\": \"Jambi\"    },    {        \"id\": 9,        \"name\": \"Jawa Barat\"    },    {        \"id\": 99,        \"name\": \"Silahkan Pilih Provinsi\"    }]");


                ThisLocations = new ObservableCollection<LocationSelectorModel>(
                    things.OrderBy(x => x.Name)
                );

            }
        }

        /// <summary>
        /// The argument combination selects the endpoint. No arguments loads provinces, prov alone
        /// loads that province's cities, and city alone loads that city's subdistricts.
        /// </summary>
        public async void LoadLocationData(string prov = null, string city = null)
        {
            
            // Cancels any earlier request before starting this one, so a slow earlier response
            // cannot replace the list for the level now being shown. The cancelled call ends in
            // the TaskCanceledException handler below.
            _ct?.Cancel();
            _ct = new CancellationTokenSource();
            
            IsBusy = true;
            try
            {
                List<LocationSelectorModel> flyingPeople = null;
                
                
                if ((city == null) && (prov == null))
                {
                    flyingPeople = await _api.GetProvince(_ct.Token);
                }
                else if (prov != null && city == null)
                {
                    flyingPeople = await _api.GetCities(prov, _ct.Token);
                }
                else if (prov == null && city != null)
                {
                    flyingPeople = await _api.GetSubdistrict(city, _ct.Token);
                }
                IsBusy = false;

                // Items are ordered by Name. For example, "Bali", "Banten" and "Bengkulu" appear
                // in that order whatever their ids.
                ThisLocations = new ObservableCollection<LocationSelectorModel>(
                    flyingPeople.OrderBy(x => x.Name)
                );
                // Keeps a separate list obtained from FlightSearchPageViewModel.Clone as the base
                // for search filtering.
                ThisLocationsClone = Flight.FlightSearchPageViewModel.Clone(ThisLocations.ToList());
                // Clears the search text so the newly loaded level starts unfiltered.
                SearchKW = "";
                
            }
            catch (ApiException apiEx)
            {
                // Tries to read the error body as a ProductCartModel. If it parses and carries a
                // status message, the first message is shown and no error report is sent. A
                // JsonException is ignored so malformed bodies fall through to the generic path.
                if (apiEx.HasContent)
                {
                    ProductCartModel errRes = null;
                    try { errRes = apiEx.GetContentAs<ProductCartModel>(); } catch (JsonException) { }
                    var firstMsg = errRes?.Status?.Message?.FirstOrDefault();

                    if (firstMsg != null)
                    {
                        await _dialogService.DisplayAlertAsync("KESALAHAN", firstMsg, "OK");
                        IsBusy = false;
                        return;
                    }
                }
                // Generic API failure: the error is reported and the raw response content is
                // shown, or an empty message when there is none.
                Utils.Utils.SendErrReport(apiEx);
                IsBusy = false;
                Console.WriteLine("API ERROR: " + apiEx.Content);
                await _dialogService.DisplayAlertAsync("KESALAHAN", apiEx.Content ?? "", "OK");
            }
            catch (TaskCanceledException)
            {
                // A cancelled, superseded load only clears the busy flag; no alert is shown.
                IsBusy = false;
            }
            catch(HttpRequestException e)
            {
                // HttpRequestException and WebException below are handled the same way: report,
                // log, and show a no-internet message with the exception text.
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                Console.WriteLine("HTTP ERROR: " + e.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. "  +  e.Message, "OK");
            }catch (WebException e) {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                Console.WriteLine("HTTP ERROR: " + e.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. "  +  e.Message, "OK");
            }
            
            return;
        }

        private DelegateCommand<object> _onSearchbarChanged;
        public DelegateCommand<object> OnSearchbarChanged =>
            _onSearchbarChanged ?? (_onSearchbarChanged = new DelegateCommand<object>(OnOnSearchbarChangedExecuted));

        /// <summary>
        /// Case-insensitive substring match on Name against the unfiltered copy. For example,
        /// "jawa" keeps Jawa Barat, Jawa Tengah and Jawa Timur. Null or empty text restores the
        /// whole copy, and nothing happens before the first load has finished.
        /// </summary>
        void OnOnSearchbarChangedExecuted(object oo)
        {
            string str = (string) oo;
            if (ThisLocationsClone == null) return;
            if (string.IsNullOrEmpty(str))
            {
                ThisLocations = new ObservableCollection<LocationSelectorModel>(ThisLocationsClone);
                return;
            }
            
            ThisLocations = new ObservableCollection<LocationSelectorModel>(
                ThisLocationsClone.Where(x => x.Name.ToLower().Contains(str.ToLower())
                ));
        }

        private DelegateCommand<LocationSelectorModel> _onLocationSelected;
        public DelegateCommand<LocationSelectorModel> OnLocationSelected =>
            _onLocationSelected ?? (_onLocationSelected = new DelegateCommand<LocationSelectorModel>(OnOnLocationSelectedExecuted));

        /// <summary>
        /// The level is inferred from the picked item. An item with neither ProvinceId nor CityId
        /// is a province, an item with CityId is a subdistrict, and an item with only ProvinceId is
        /// a city. CityId is checked first, so an item carrying both ids ends the selection.
        /// </summary>
        void OnOnLocationSelectedExecuted(LocationSelectorModel location)
        {
            if (location.ProvinceId == null && location.CityId == null)
            {
                Title = "Pilih Kota/Kabupaten";
                // Emptying the list right away keeps the previous level's items from being tapped
                // while the next level loads.
                ThisLocations.Clear();
                MyLocation.Province = location.Name;
                LoadLocationData(location.Id.ToString() ?? "");
                return;
            }

            // Final step: the subdistrict's name and id complete MyLocation, which is sent back to
            // the calling page.
            if (location.CityId != null)
            {
                MyLocation.SubDistric = location.Name;
                MyLocation.Id = location.Id.ToString() ?? "";
                var param = new NavigationParameters();
                param.Add(LOCATION_RETURN, MyLocation);
                _navigationService.GoBackAsync(param);
                
                return;
            }

            if (location.ProvinceId != null)
            {
                Title = "Pilih Kecamatan";
                ThisLocations.Clear();
                MyLocation.City = location.Name;
                // The city id goes in the second argument, so LoadLocationData fetches
                // subdistricts rather than cities.
                LoadLocationData(null, location.Id.ToString() ?? "");

            }

        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            
        }

        /// <summary>
        /// Parameters are read on every arrival. When none of the three ids is present, provinces
        /// are loaded only if LOAD_PROVINCE is true; otherwise nothing loads and Title stays "...".
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var prov = parameters.GetValue<string>(PROV_ID);
            var city = parameters.GetValue<string>(CITY_ID);
            var subdistric = parameters.GetValue<string>(SUBDISTRIC_ID);
            
            //Load Provinces or results in constant
            if(prov == null && city == null && subdistric == null){
                if (parameters.GetValue<bool>(LOAD_PROVINCE))
                {
                    LoadLocationData();
                    // LoadLocationData is async void and returns at its first await, so the title
                    // is set while the request is still running.
                    Title = "Pilih Provinsi";
                }
                return;
            }
            // When both PROV_ID and CITY_ID are given, the province takes precedence and the city
            // list is loaded.
            if (prov != null)
            {
                Title = "Pilih Kota/Kabupaten";
                LoadLocationData(prov:prov);
                return;
            }

            if (city != null)
            {
                Title = "Pilih Kecamatan";
                LoadLocationData(city: city);
            }
        }
    }
}
