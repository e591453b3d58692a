/*
 * Drives the hotel search results page: it loads result pages from the search API, appends them to
 * HotelResult and runs a sort-and-filter sheet. LoadingHotel2 is the main loader, and an
 * unfiltered reply fills the sort options and splits the filters into checkbox and min/max lists.
 * These are kept in three sets: Ori (as that reply sent them), Cur (last applied) and the bound
 * lists the sheet edits. ApplySortFiler, UndoSortFiler and ResetSortFiler move values between the
 * sets, and DoSortFilter turns Cur into a sort_by/filter_by payload for a new search. Scrolling to
 * the last item requests the next page, and each successful search is saved to a ten-entry history
 * in Preferences.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Models.APIModels.Hotel;
using TordaVia.Models.Hotel;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Utils;
using TordaVia.ViewModels.Flight;
using TordaVia.Views.Hotel;
using Newtonsoft.Json;
using Plugin.Multilingual;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Hotel
{
    /// <summary>
    /// Prism supplies the navigation and dialog services to the constructor, and INavigatedAware
    /// provides OnNavigatedTo, where the search query arrives and the first load starts.
    /// </summary>
    public class HotelSearchResultPageViewModel : BindableBase, INavigatedAware
    {
        INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        /// <summary>
        /// Refit client built in the constructor; every request from LoadingHotel2 and
        /// LoadingHotelz goes through it with Constants.Authorization.
        /// </summary>
        private readonly IGrassAPI _api;
        /// <summary>
        /// LoadingHotel2 switches this to "Sort" when a reply carries no filters.
        /// </summary>
        string _sortFilterLabel = "Sort & Filter";
        public string SortFilterLabel
        {
            get
            {
                return _sortFilterLabel;
            }
            set
            {
                _sortFilterLabel = value;
                this.OnPropertyChanged(nameof(SortFilterLabel));
            }
        }
        /// <summary>
        /// Follows details.name == 1 on a successful reply; after a failed reply it is true only
        /// when a keyword was searched.
        /// </summary>
        bool _isSearchByNameVisible;
        public bool IsSearchByNameVisible
        {
            get
            {
                return _isSearchByNameVisible;
            }
            set
            {
                _isSearchByNameVisible = value;
                this.OnPropertyChanged(nameof(IsSearchByNameVisible));
            }
        }
        /// <summary>
        /// True only when a search with no keyword and no sort/filter payload came back empty, or a
        /// reply failed while no keyword was set.
        /// </summary>
        bool _itsPermanentlyEmpty;
        public bool ItsPermanentlyEmpty
        {
            get
            {
                return _itsPermanentlyEmpty;
            }
            set
            {
                _itsPermanentlyEmpty = value;
                this.OnPropertyChanged(nameof(ItsPermanentlyEmpty));
            }
        }
        /// <summary>
        /// Hidden after a failed reply or an empty unfiltered search; an empty filtered search
        /// keeps it, so the filters can still be changed.
        /// </summary>
        bool _isFilterFabVisible = true;
        public bool IsFilterFabVisible
        {
            get
            {
                return _isFilterFabVisible;
            }
            set
            {
                _isFilterFabVisible = value;
                this.OnPropertyChanged(nameof(IsFilterFabVisible));
            }
        }
        HotelSort _selectedSort;
        public HotelSort SelectedSort
        {
            get
            {
                return _selectedSort;
            }
            set
            {
                _selectedSort = value;
                this.OnPropertyChanged(nameof(SelectedSort));
            }
        }
        /// <summary>
        /// "x" is the no-sort value: LoadingHotel2 appends a preselected HotelSort option with
        /// value "x", and DoSortFilter sends no sort_by for it.
        /// </summary>
        string _selectedSortVal = "x";
        public string SelectedSortVal
        {
            get
            {
                return _selectedSortVal;
            }
            set
            {
                _selectedSortVal = value;
                this.OnPropertyChanged(nameof(SelectedSortVal));
            }
        }
        /// <summary>
        /// The checkbox filters the sheet edits; HotelFilterInputLst holds the min/max ones. Edits
        /// here take effect only once ApplySortFiler copies them into the Cur lists.
        /// </summary>
        ObservableCollection<HotelFilter> _hotelFilterLst;
        ObservableCollection<HotelSort> _hotelSortLst;
        public ObservableCollection<HotelFilter> HotelFilterLst
        {
            get
            {
                return _hotelFilterLst;
            }
            set
            {
                _hotelFilterLst = value;
                this.OnPropertyChanged(nameof(HotelFilterLst));
            }
        }
        public ObservableCollection<HotelSort> HotelSortLst
        {
            get
            {
                return _hotelSortLst;
            }
            set
            {
                _hotelSortLst = value;
                this.OnPropertyChanged(nameof(HotelSortLst));
            }
        }
        ObservableCollection<HotelFilter> _hotelFilterInputLst;
        public ObservableCollection<HotelFilter> HotelFilterInputLst
        {
            get
            {
                return _hotelFilterInputLst;
            }
            set
            {
                _hotelFilterInputLst = value;
                this.OnPropertyChanged(nameof(HotelFilterInputLst));
            }
        }

        /// <summary>
        /// Besides showing the reset button, this flag marks that a sort or filter is applied:
        /// IsFilterSortChanged then compares against Cur instead of Ori, and load-more goes through
        /// DoSortFilter.
        /// </summary>
        bool _isResetFilterVisible;
        public bool IsResetFilterVisible
        {
            get
            {
                return _isResetFilterVisible;
            }
            set
            {
                _isResetFilterVisible = value;
                this.OnPropertyChanged(nameof(IsResetFilterVisible));
            }
        }
        /// <summary>
        /// Cur lists hold the last applied state that DoSortFilter reads; Ori lists hold the
        /// filters as the last unfiltered reply sent them, the target of a reset.
        /// </summary>
        public List<HotelFilter> CurHotelFilterLst { get; set; }
        public List<HotelFilter> CurHotelFilterInputLst { get; set; }
        public List<HotelFilter> OriHotelFilterLst { get; set; }
        public List<HotelFilter> OriHotelFilterInputLst { get; set; }
        public string CurSelectedSortVal { get; set; }
        /// <summary>
        /// Page number of the last request, starting at 1; OnHotelScrollingExecuted raises it and
        /// LoadingHotel2 lowers it again when a load-more fails.
        /// </summary>
        public int CurPage { get; set; } = 1;
        /// <summary>
        /// Puts the sheet back to the Ori lists, and does nothing before an unfiltered reply has
        /// arrived (Ori still null). With resetonly the applied Cur state and the reset flag stay
        /// as they are, so only the sheet changes; needreload then searches through DoSortFilter.
        /// </summary>
        internal void ResetSortFiler(bool needreload = true, bool resetonly = false)
        {   
            if(OriHotelFilterLst == null)
            {
                return;
            }
            HotelFilterLst = new ObservableCollection<HotelFilter>(FlightSearchPageViewModel.Clone(OriHotelFilterLst));
            HotelFilterInputLst = new ObservableCollection<HotelFilter>(FlightSearchPageViewModel.Clone(OriHotelFilterInputLst));

            // The sort choice has no Ori copy; a reset always returns it to the "x" no-sort value.
            SelectedSortVal = "x";

            if (!resetonly)
            {
                CurHotelFilterInputLst = FlightSearchPageViewModel.Clone(OriHotelFilterInputLst);
            }
            if (!resetonly)
            {
                CurHotelFilterLst = FlightSearchPageViewModel.Clone(OriHotelFilterLst);
            }
            if (!resetonly)
            {
                // SelectedSortVal was just set to "x", so "x" is stored, which DoSortFilter treats
                // as no sort.
                CurSelectedSortVal = SelectedSortVal ?? "";
            }
            if (!resetonly)
            {
                IsResetFilterVisible = false;
            }
            // The reload passes a non-null payload, so LoadingHotel2 keeps the current sort and
            // filter lists instead of rebuilding them from the reply.
            if (needreload)
                DoSortFilter();
        }
        /// <summary>
        /// Drops unapplied sheet edits by rebuilding the bound lists from Cur; the sort value is
        /// set to "x" whatever sort was applied.
        /// </summary>
        internal void UndoSortFiler()
        {
            Console.WriteLine("--cururutkan: " + CurSelectedSortVal);
            Console.WriteLine("--curfilter: " + Newtonsoft.Json.JsonConvert.SerializeObject(CurHotelFilterLst));
            Console.WriteLine("--curfilter input: " + Newtonsoft.Json.JsonConvert.SerializeObject(CurHotelFilterInputLst));
            HotelFilterLst = new ObservableCollection<HotelFilter>(FlightSearchPageViewModel.Clone(CurHotelFilterLst));
            HotelFilterInputLst = new ObservableCollection<HotelFilter>(FlightSearchPageViewModel.Clone(CurHotelFilterInputLst));
            SelectedSortVal = "x";
        }
        /// <summary>
        /// Commits the sheet: the bound lists go into Cur, the applied flag is set and a new search
        /// runs from page 1. GoFilterViewCommand calls it only when IsFilterSortChanged reports a
        /// difference.
        /// </summary>
        internal void ApplySortFiler()
        {
            // ToList turns the bound ObservableCollection into the List type the Cur fields hold.
            CurHotelFilterLst = FlightSearchPageViewModel.Clone(HotelFilterLst.ToList());
            CurHotelFilterInputLst = FlightSearchPageViewModel.Clone(HotelFilterInputLst.ToList());
            CurSelectedSortVal = SelectedSortVal ?? "";
            IsResetFilterVisible = true;

            DoSortFilter();
            Console.WriteLine("urutkan: " + SelectedSortVal);
            Console.WriteLine("filter: " + Newtonsoft.Json.JsonConvert.SerializeObject(HotelFilterLst));
            Console.WriteLine("filter input: " + Newtonsoft.Json.JsonConvert.SerializeObject(HotelFilterInputLst));
        }

        /// <summary>
        /// The page hands over its search form here; GoChangeCommand, OnSearchExecuted and
        /// OnNavigatedTo all work through SearchUi.
        /// </summary>
        internal void SetSearchUi(HotelSearchPagePopup searchui)
        {
            SearchUi = searchui;
        }

        bool _isFilterShow;
        /// <summary>
        /// The sort and filter sheet is open.
        /// </summary>
        public bool IsFilterShow { get => _isFilterShow; set => SetProperty(ref _isFilterShow, value); }

        /// <summary>
        /// These properties are expression-bodied, so every read builds a new Command; opening the
        /// sheet only sets IsFilterShow and touches no lists.
        /// </summary>
        public ICommand GoSortFilterCommand => new Command(() => IsFilterShow = true);

        /// <summary>
        /// Closes the sheet, dropping the choices not applied.
        /// </summary>
        public ICommand CloseFilterCommand => new Command(() =>
        {
            // Undoing before closing means the sheet shows the applied state the next time it
            // opens.
            UndoSortFiler();
            IsFilterShow = false;
        });

        /// <summary>
        /// "Terapkan": searches again with the sheet's choices when they differ from what is applied.
        /// </summary>
        public ICommand GoFilterViewCommand => new Command(() =>
        {
            // Without a difference the sheet just closes and the same search is not sent again.
            if (IsFilterSortChanged())
                ApplySortFiler();
            IsFilterShow = false;
        });

        /// <summary>
        /// Uses the defaults: Cur also returns to Ori, the reset flag clears and the results
        /// reload.
        /// </summary>
        public ICommand HotelSearchResetFilterCommand => new Command(() => ResetSortFiler());

        public ICommand GoBackFucCommand => new Command(async () => await _navigationService.GoBackAsync());

        /// <summary>
        /// "GANTI": shows the search form over the results; the page runs it off the main thread.
        /// </summary>
        public ICommand GoChangeCommand => new Command(() => Device.BeginInvokeOnMainThread(() => SearchUi.Show()));

        /// <summary>
        /// Moves the search form up 1000 units over 100 ms and logs the query; this command starts
        /// no search itself.
        /// </summary>
        public ICommand OnSearchExecuted
        {
            get
            {
                return new Command((c) =>
                {
                    if (SearchUi != null)
                        SearchUi?.TranslateTo(0, -1000, 100);
                    if (c is HotelSearchQuery hq)
                    {
                        Console.WriteLine("query: " + JsonConvert.SerializeObject(hq));

                    }
                });
            }
        }

        /// <summary>
        /// Builds the payload from the Cur lists, never from the bound sheet lists, then searches.
        /// Example: checkbox filter "star" with options 4 and 5 ticked and min/max filter "price"
        /// with min "500000", max "" give {"filter_by": {"star": "4,5", "price": "500000,"}}, plus
        /// sort_by when a sort is applied. A run not from load-more clears the list, sets busy and
        /// restarts at page 1.
        /// </summary>
        private void DoSortFilter(int page = 1, bool fromloadmore = false)
        {
            Dictionary<string, object> filtersort = new Dictionary<string, object>();
            Dictionary<string, string> modfilter = new Dictionary<string, string>();
            // A sort/filter search always runs without a keyword; LoadingHotel2 receives this
            // emptied value.
            HotelSearchKeyword = "";
            foreach (var f in CurHotelFilterLst)
            {
                // Unticked options are skipped and a filter with none ticked is left out.
                // Dictionary.Add throws if two filters, across both lists, share a filter_by key.
                var selected = string.Join(",", f.options.Where((x) => x.IsChecked).Select((x) => x.value));
                if (!string.IsNullOrEmpty(selected))
                    modfilter.Add(f.filter_by, selected);
            }
            foreach (var f in CurHotelFilterInputLst)
            {
                // A range counts when either bound parses as a number above zero; both strings are
                // then sent as typed, even if one is empty. Min "0" with max "0" sends nothing.
                if ((long.TryParse(f.min, out long min) && min > 0) || (long.TryParse(f.max, out long max) && max > 0))
                    modfilter.Add(f.filter_by, f.min + "," + f.max);
            }
            // Empty or "x" means no sort, so sort_by is left out.
            if (!string.IsNullOrEmpty(CurSelectedSortVal))
            {
                if (CurSelectedSortVal != "x")
                    filtersort.Add("sort_by", CurSelectedSortVal);
            }
            // An empty payload is still passed on rather than null, so LoadingHotel2 treats the
            // run as filtered.
            if (modfilter.Count > 0)
            {
                filtersort.Add("filter_by", modfilter);
            }
            Console.WriteLine("filtersort payload: " + Newtonsoft.Json.JsonConvert.SerializeObject(filtersort));

            // Load-more keeps the list, busy state and page number, so the new page is appended.
            if (!fromloadmore)
                HotelResult = new ObservableCollection<HotelItem>();
            if (!fromloadmore)
                IsBusy = true;
            if (!fromloadmore)
                CurPage = 1;
            LoadingHotel2(HotelQuery, HotelSearchKeyword, page, filtersort, fromloadmore);
        }
        /// <summary>
        /// IsBusy starts true and stays so until LoadingHotel2 gets a reply; no request is sent
        /// here, the first load waits for OnNavigatedTo.
        /// </summary>
        public HotelSearchResultPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            IsBusy = true;


            // Only in the Xamarin.Forms designer: the list is filled from embedded sample data
            // instead of the API.
            if (Xamarin.Forms.DesignMode.IsDesignModeEnabled)

            {
                IsBusy = false;
                var res = JsonConvert.DeserializeObject<HotelSearchModel>(@"{
  ""status"": {
    ""code"": 200,
    ""confirm"": ""success"",
    ""message"": [
      ""Success search hotel""
    ]
  },
  ""details"": {
    ""des"": ""WSASIDBDO"",
    ""checkin"": ""2018-09-20"",
    ""checkout"": ""2018-09-23"",
    ""room"": ""1"",
    ""adt"": ""2"",
    ""chd"": ""1"",
    ""jml"": ""20"",
    ""next"": ""1287871"",
    ""hotels"": [
      {
        ""name"": ""Grand Mercure Bandung Setiabudi"",
        ""address"": ""Jl Dr Setiabudi No 269, Setiabudi, Bandung, Indone  "",
        ""star"": ""5"",
        ""kurs"": ""IDR"",
        ""price"": 978263.33333333,
        ""nta"": ""938263.33333333"",
        ""image"": ""hotel.example/storage/images/grand-mercure-bandung-setiabudi/thumb/xGBQXlh4edtaiXrQO3XY2DB8XRoI6F.jpeg"",
        ""selectedID"": ""1287852"",
        ""EstimationPrice"": 968263.33333333
      },
      {
        ""name"": ""Aryaduta Bandung (Formerly Hyatt Regency Bandung)"",
        ""address"": ""Jl. Sumatera No. 51 PO Box 1431 "",
        ""star"": ""5"",
        ""kurs"": ""IDR"",
        ""price"": 1064085,
        ""nta"": ""1024085"",
        ""image"": ""hotel.example/storage/images/aryaduta-bandung-formerly-hyatt-regency-bandung/thumb/zIVPBrYwXRYmtJCFcKbWJHVS9qUTXS.jpeg"",
        ""selectedID"": ""1287853"",
        ""EstimationPrice"": 1054085
      },
      {
        ""name"": ""Sheraton Bandung and Towers"",
        ""address"": ""Jl. Ir H Juanda No. 390  "",
        ""star"": ""5"",
        ""kurs"": ""IDR"",
        ""price"": 1328594.6666667,
        ""nta"": ""1288594.6666667"",
        ""image"": ""hotel.example/storage/images/sheraton-bandung-and-towers/thumb/T2qb5Q5qrWwd3Tj9goVbvoNMDxcMUu.jpeg"",
        ""selectedID"": ""1287854"",
        ""EstimationPrice"": 1318594.6666667
      },
      {
        ""name"": ""The Papandayan Bandung"",
        ""address"": ""JI. Jend. Gatot Subroto 83  "",
        ""star"": ""5"",
        ""kurs"": ""IDR"",
        ""price"": 1362963,
        ""nta"": ""1322963"",
        ""image"": ""hotel.example/storage/images/the-papandayan-bandung/thumb/aRmvsO4yjFbFZAQqmWedlh5BdchsD0.jpeg"",
        ""selectedID"": ""1287855"",
        ""EstimationPrice"": 1352963
      },
      {
        ""name"": ""Crowne Plaza Bandung"",
        ""address"": ""Jalan Lembong No. 19  "",
        ""star"": ""5"",
        ""kurs"": ""IDR"",
        ""price"": 1460486.6666667,
        ""nta"": ""1420486.6666667"",
        ""image"": ""hotel.example/storage/images/crowne-plaza-bandung/thumb/5mikZHsaZc9UuWXbPY2d8QS6UFC5O5.jpeg"",
        ""selectedID"": ""1287856"",
        ""EstimationPrice"": 1450486.6666667
      },
      {
        ""name"": ""Hilton Bandung"",
        ""address"": ""HOS Tjokroaminoto No. 41-43  "",
        ""star"": ""5"",
        ""kurs"": ""IDR"",
        ""price"": 1856318.3333333,
        ""nta"": ""1816318.3333333"",
        ""image"": ""hotel.example/storage/images/hilton-bandung/thumb/B9fzHC5XAS0FX7E0J4xn4OXjvBztEc.jpeg"",
        ""selectedID"": ""1287857"",
        ""EstimationPrice"": 1846318.3333333
      },
      {
        ""name"": ""The Trans Luxury Hotel"",
        ""address"": ""Jl. Gatot Subroto No.289  "",
        ""star"": ""5"",
        ""kurs"": ""IDR"",
        ""price"": 2154626.3333333,
        ""nta"": ""2114626.3333333"",
        ""image"": ""hotel.example/storage/images/the-trans-luxury-hotel/thumb/5h1vZE5EIxKh7NmqzEODIpvmxazHLR.jpeg"",
        ""selectedID"": ""1287858"",
        ""EstimationPrice"": 2144626.3333333
      },
      {
        ""name"": ""GH Universal Bandung"",
        ""address"": "" "",
        ""star"": ""5"",
        ""kurs"": ""IDR"",
        ""price"": 1466666.6666667,
        ""nta"": ""1426666.6666667"",
        ""image"": ""hotel.example/storage/images/default-hotel/thumb/jB034KleSAYbMPStdtS4gu4T1guKDX.jpeg"",
        ""selectedID"": ""1287859"",
        ""EstimationPrice"": 1456666.6666667
      },
      {
        ""name"": ""Moxy Hotel Bandung"",
        ""address"": "" "",
        ""star"": ""4"",
        ""kurs"": ""IDR"",
        ""price"": 706123.66666667,
        ""nta"": ""666123.66666667"",
        ""image"": ""hotel.example/storage/images/moxy-hotel-bandung/thumb/PYhwC5BqbuX0yZza3ECTCs2Emm0MYf.jpeg"",
        ""selectedID"": ""1287860"",
        ""EstimationPrice"": 696123.66666667
      },
      {
        ""name"": ""Grand Asrilia Hotel Convention and Restaurant"",
        ""address"": ""Jl. Pelajar Pejuang ‘45 No. 123.  "",
        ""star"": ""4"",
        ""kurs"": ""IDR"",
        ""price"": 709845.66666667,
        ""nta"": ""669845.66666667"",
        ""image"": ""hotel.example/storage/images/grand-asrilia-hotel-convention-and-restaurant/thumb/3Ibbmf7Qws3fj9lPLnhIBohBjq7izc.jpeg"",
        ""selectedID"": ""1287861"",
        ""EstimationPrice"": 699845.66666667
      },
      {
        ""name"": ""Sheo Resort Bandung"",
        ""address"": ""Jl.Ciumbuleuit No 152  "",
        ""star"": ""4"",
        ""kurs"": ""IDR"",
        ""price"": 717253.33333333,
        ""nta"": ""677253.33333333"",
        ""image"": ""hotel.example/storage/images/grand-ardjuna-bandung-formerly-sheo-resort/thumb/S7PVjOs2LhyxMQyhllW1bdxvOBQhKf.jpeg"",
        ""selectedID"": ""1287862"",
        ""EstimationPrice"": 707253.33333333
      },
      {
        ""name"": ""Grand Tebu"",
        ""address"": ""Jl.LLRE Martadinata No.207 Riau  "",
        ""star"": ""4"",
        ""kurs"": ""IDR"",
        ""price"": 724758.33333333,
        ""nta"": ""684758.33333333"",
        ""image"": ""hotel.example/storage/images/grand-tebu/thumb/9jLfTHSq662IYUwDlpo8dBFUw1FMqi.jpeg"",
        ""selectedID"": ""1287863"",
        ""EstimationPrice"": 714758.33333333
      },
      {
        ""name"": ""Mercure Bandung City Center"",
        ""address"": "" "",
        ""star"": ""4"",
        ""kurs"": ""IDR"",
        ""price"": 725000,
        ""nta"": ""685000"",
        ""image"": ""hotel.example/storage/images/mercure-bandung-city-center/thumb/VPknajVcqIyz6mr8D6S9O79XvM4OHo.jpeg"",
        ""selectedID"": ""1287864"",
        ""EstimationPrice"": 715000
      },
      {
        ""name"": ""Aston Tropicana Hotel Bandung"",
        ""address"": ""Jl. Cihampelas 125 - 129  Bandung"",
        ""star"": ""4"",
        ""kurs"": ""IDR"",
        ""price"": 754874,
        ""nta"": ""714874"",
        ""image"": ""hotel.example/storage/images/aston-tropicana-hotel-bandung/thumb/7fzCIrSMmR1N8trn206WvbLMUAVHdo.jpeg"",
        ""selectedID"": ""1287865"",
        ""EstimationPrice"": 744874
      },
      {
        ""name"": ""Galeri Ciumbuleuit and Apartment"",
        ""address"": ""Jl. Ciumbuleuit No. 42A  Bandung"",
        ""star"": ""4"",
        ""kurs"": ""IDR"",
        ""price"": 762639,
        ""nta"": ""722639"",
        ""image"": ""hotel.example/storage/images/galeri-ciumbuleuit-and-apartment/thumb/rY20MsexygERNxwYMumDVoqamP4LFA.jpeg"",
        ""selectedID"": ""1287866"",
        ""EstimationPrice"": 752639
      },
      {
        ""name"": ""Gino Feruci Kebon Jati Bandung"",
        ""address"": ""Jl. Kebon Jati No. 71-75  "",
        ""star"": ""4"",
        ""kurs"": ""IDR"",
        ""price"": 776512.33333333,
        ""nta"": ""736512.33333333"",
        ""image"": ""hotel.example/storage/images/gino-feruci-kebon-jati-bandung/thumb/QrkvXfwkgoTNGEWzzN1MRsv8tLDxF4.jpeg"",
        ""selectedID"": ""1287867"",
        ""EstimationPrice"": 766512.33333333
      },
      {
        ""name"": ""El Royale Hotel Bandung (Formerly Grand Royal Pang"",
        ""address"": ""Jl. Merdeka No. 2  "",
        ""star"": ""4"",
        ""kurs"": ""IDR"",
        ""price"": 783032.33333333,
        ""nta"": ""743032.33333333"",
        ""image"": ""hotel.example/storage/images/el-royale-hotel-bandung-formerly-grand-royal-pang/thumb/u484Tf73m6Won0SJbspvB2Dz7bDIkj.jpeg"",
        ""selectedID"": ""1287868"",
        ""EstimationPrice"": 773032.33333333
      },
      {
        ""name"": ""Sutan Raja Hotel and Convention Centre"",
        ""address"": ""Jl. Raya Soreang No. 10 Km. 17, Soreang  "",
        ""star"": ""4"",
        ""kurs"": ""IDR"",
        ""price"": 804290.33333333,
        ""nta"": ""764290.33333333"",
        ""image"": ""hotel.example/storage/images/sutan-raja-hotel-and-convention-centre/thumb/9oZY5W89fov9LpgEIRY52nBFt2y6Tu.jpeg"",
        ""selectedID"": ""1287869"",
        ""EstimationPrice"": 794290.33333333
      },
      {
        ""name"": ""Grandia Hotel"",
        ""address"": ""JL CIHAMPELAS NO.82 BANDUNG  "",
        ""star"": ""4"",
        ""kurs"": ""IDR"",
        ""price"": 805712.33333333,
        ""nta"": ""765712.33333333"",
        ""image"": ""hotel.example/storage/images/grandia-hotel/thumb/3SrvUfHskSWNGnh5qdC8TVsSGGWtvs.jpeg"",
        ""selectedID"": ""1287870"",
        ""EstimationPrice"": 795712.33333333
      },
      {
        ""name"": ""Grand Pasundan Convention"",
        ""address"": ""Jl. Peta No.147 -149 ( Lingkar selatan ) Lingkar Selatan "",
        ""star"": ""4"",
        ""kurs"": ""IDR"",
        ""price"": 835544,
        ""nta"": ""795544"",
        ""image"": ""hotel.example/storage/images/grand-pasundan-convention/thumb/N9izeVJ6HVEQD9TRL45gnpPwlJAMkm.jpeg"",
        ""selectedID"": ""1287871"",
        ""EstimationPrice"": 825544
      }
    ]
  }
}
");
                // The sample uses the HotelSearchModel shape read by LoadingHotelz, where hotels
                // sit directly in Details.Hotels.
                HotelResult = new ObservableCollection<HotelItem>(res.Details.Hotels);
                NextCode = res.Details.Next;
                IsBusy = false;
            }
        }
        /// <summary>
        /// async void, so callers cannot await it and failures are reported here through the catch.
        /// Parameters come from the query and keyword, the payload is added on first-page requests,
        /// and the reply sets the empty state, labels and paging. A null filters argument marks an
        /// unfiltered search, which also rebuilds the sort and filter lists.
        /// </summary>
        public async void LoadingHotel2(HotelSearchQuery query, string kw = "", int page = 1, Dictionary<string, object> filters = null, bool fromnext = false)
        {
            try
            {

                var ps = new Dictionary<string, object>()
                 {
                       { "id" , query.City.Id },
                       { "q" , kw},
                       { "checkin" , query.Checkin },
                       { "checkout" , query.Checkout },
                       { "room" , query.Room },
                       { "adt" , query.Adult },
                       { "chd" , query.Child },
                 };
                // HotelNextId is the server's "next" value from an earlier reply; it is sent
                // whenever set, on first pages too, until OnSearchClearedCommand empties it.
                if (!string.IsNullOrEmpty(HotelNextId))
                    ps.Add("next", HotelNextId);

                // On load-more calls (fromnext) the payload is not merged; the request carries the
                // page number and the "next" value.
                if (filters != null && !fromnext)
                {
                    foreach (var p in filters)
                    {
                        ps.Add(p.Key, p.Value);
                    }
                }
                HotelSearchListResult res;
                // City.Type 2 selects the by-city endpoint and any other type the by-country one;
                // page travels as its own argument, not inside ps.
                if (query.City.Type == 2)
                {

                    res = await _api.HotelSearchByCity(ps, page, Constants.Authorization);
                }
                else
                {
                    res = await _api.HotelSearchByCountry(ps, page, Constants.Authorization);
                }
                // Busy is cleared before the status check, so every path after a reply ends with
                // the spinner off.
                IsBusy = false;
                // A non-200 status shows the empty state; without a keyword it counts as
                // permanently empty, with one the name search stays visible.
                if (res.status.code != 200)
                {
                    IsNotFound = true;
                    ItsPermanentlyEmpty = string.IsNullOrEmpty(HotelSearchKeyword);
                    IsFilterFabVisible = false;
                    IsSearchByNameVisible = !string.IsNullOrEmpty(HotelSearchKeyword);
                    return;
                }
                IsSearchByNameVisible = res.details.name == 1;
                // Example: filter null or [] gives "Sort"; a reply with one filter gives "Sort &
                // Filter".
                SortFilterLabel = res.details.filter == null || res.details.filter.Count < 1 ? "Sort" : "Sort & Filter";
                // An empty "next" keeps the previous HotelNextId.
                if (!string.IsNullOrEmpty(res.details.next))
                    HotelNextId = res.details.next;
                
                // Only unfiltered searches rebuild the sheet: the first load, keyword searches and
                // load-more without an applied filter all replace the bound lists and both Cur and
                // Ori from this reply.
                if (filters == null)
                {
                    // The appended "x" entry is the preselected no-sort option matching
                    // SelectedSortVal's default.
                    res.details.sort.Add(new HotelSort()
                    {
                        IsSelected = true,
                        name = "",
                        value = "x"
                    });
                    HotelSortLst = new ObservableCollection<HotelSort>(res.details.sort);
                    // Filters are split by type: "checkbox" into the option lists DoSortFilter
                    // joins, "minmax" into the range lists; any other type is dropped.
                    HotelFilterLst = new ObservableCollection<HotelFilter>(res.details.filter.Where((x) => x.type == "checkbox"));
                    CurHotelFilterLst = FlightSearchPageViewModel.Clone(res.details.filter.Where((x) => x.type == "checkbox").ToList());
                    OriHotelFilterLst = FlightSearchPageViewModel.Clone(res.details.filter.Where((x) => x.type == "checkbox").ToList());
                    HotelFilterInputLst = new ObservableCollection<HotelFilter>(res.details.filter.Where((x) => x.type == "minmax"));
                    CurHotelFilterInputLst = FlightSearchPageViewModel.Clone(res.details.filter.Where((x) => x.type == "minmax").ToList());
                    OriHotelFilterInputLst = FlightSearchPageViewModel.Clone(res.details.filter.Where((x) => x.type == "minmax").ToList());
                }

                // Reached only after a successful status; the load-more spinner is hidden even
                // when hotels is null.
                LoadmoreLoadingVisible = false;

                // Each entry wraps its HotelItem in .hotel. The null branch runs only if
                // HotelResult was set to null, since it starts as an empty collection.
                if (res.details.hotels != null)
                {
                    if (HotelResult == null)
                        HotelResult = new ObservableCollection<HotelItem>(res.details.hotels.Select((c) => c.hotel));
                    else
                    {
                        foreach (var d in res.details.hotels.Select((c) => c.hotel))
                            HotelResult.Add(d);
                    }
                    // The flags use the total count, so an empty later page does not show "not
                    // found". Example: 20 shown, next page empty: Count stays 20, IsNotFound
                    // false.
                    IsNotFound = HotelResult.Count < 1;
                    ItsPermanentlyEmpty = (HotelResult.Count < 1 && string.IsNullOrEmpty(kw) && filters == null);
                    IsFilterFabVisible = (HotelResult.Count > 0 || filters != null);

                    // History is saved on each successful page that is not permanently empty,
                    // load-more pages included; SaveHistorySearches removes the matching entry, so
                    // the search just moves to the end.
                    if (!ItsPermanentlyEmpty)
                        SaveHistorySearches(query, HotelItem);

                    // CanLoadMore is held false and set once, a second later, from this reply's
                    // "next"; the timer callback returns false so it does not repeat. Scroll
                    // events in that second start no page.
                    CanLoadMore = false;
                    Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                    {
                        CanLoadMore = !string.IsNullOrEmpty(res.details.next);
                        return false; // True = Repeat again, False = Stop the timer
                    });
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                LoadmoreLoadingVisible = false;
                // A failed load-more rolls the page back and re-enables loading, so the next
                // scroll to the end asks for the same page. Example: page 3 fails, CurPage returns
                // to 2, the next scroll asks for 3 again.
                if (fromnext)
                {
                    CurPage--;
                    CanLoadMore = true;
                }
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat memuat hotel, " + ex.Message, "OK");
            }

        }

        /// <summary>
        /// Tells whether the sheet differs from what is in force: with nothing applied the baseline
        /// is Ori and "x", otherwise Cur and CurSelectedSortVal.
        /// </summary>
        public bool IsFilterSortChanged()
        {
            Console.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(CurHotelFilterLst).GetHashCode().ToString() + "/ cur filter: " + Newtonsoft.Json.JsonConvert.SerializeObject(CurHotelFilterLst));
            Console.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(OriHotelFilterLst).GetHashCode().ToString() + "/ ori filter: " + Newtonsoft.Json.JsonConvert.SerializeObject(OriHotelFilterLst));
            Console.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(CurHotelFilterInputLst).GetHashCode().ToString() + "/ inpcur filter: " + Newtonsoft.Json.JsonConvert.SerializeObject(CurHotelFilterInputLst));
            Console.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(OriHotelFilterInputLst).GetHashCode().ToString() + "/ inpori filter: " + Newtonsoft.Json.JsonConvert.SerializeObject(OriHotelFilterInputLst));
            Console.WriteLine("ui: " + SelectedSortVal + " / cur: " + CurSelectedSortVal);

            var rori = OriHotelFilterLst;
            var riori = OriHotelFilterInputLst;
            string oosort = "x";
            if (IsResetFilterVisible)
            {
                rori = CurHotelFilterLst;
                riori = CurHotelFilterInputLst;
                oosort = CurSelectedSortVal;
            }
            // Lists are compared by the hash codes of their JSON, so a changed tick or min/max
            // text counts while object identity does not; the ObservableCollection and the List
            // baselines both serialize as JSON arrays, so their types do not matter.
            return (
                SelectedSortVal != oosort
                || Newtonsoft.Json.JsonConvert.SerializeObject(HotelFilterLst).GetHashCode() != Newtonsoft.Json.JsonConvert.SerializeObject(rori).GetHashCode()
                || Newtonsoft.Json.JsonConvert.SerializeObject(HotelFilterInputLst).GetHashCode() != Newtonsoft.Json.JsonConvert.SerializeObject(riori).GetHashCode()
);
        }
        /// <summary>
        /// Loader working on HotelSearchModel and NextCode rather than HotelNextId. Each call
        /// cancels the request still running from the call before through _ct, so only the newest
        /// reply fills the list.
        /// </summary>
        public async void LoadingHotelz(string keyword = null, string next = null, string sort = null, string sortype = "ASC", bool needloadbloking = false)
        {
            if (_ct != null)
                _ct.Cancel();
            _ct = new CancellationTokenSource();
            if (needloadbloking != IsBusy)
                IsBusy = needloadbloking;
            // Keyword, next, sort and direction are set on the object Clone returns rather than on
            // HotelQuery.
            var nquery = FlightSearchPageViewModel.Clone(HotelQuery);
            nquery.Keyword = keyword;
            nquery.Next = next;
            nquery.SortBy = sort;
            nquery.Type = sortype;
            try
            {
                HttpResponseMessage _res = null;
                // With a NextCode and no keyword, a sort goes to the sort endpoint and anything
                // else to next; a keyword goes to the keyword endpoint; otherwise the plain
                // search.
                if (!string.IsNullOrEmpty(NextCode) && string.IsNullOrEmpty(keyword))
                {
                    this.Title = "Hasil Pencarian";
                    if (sort != null)
                    {
                        Console.WriteLine(NextCode + " *** SEARCH SORT, " + JsonConvert.SerializeObject(nquery));
                        _res = await _api.HotelSearchSort(nquery, Constants.Authorization, _ct.Token);
                    }
                    else
                    {
                        Console.WriteLine(NextCode + " *** SEARCH next");
                        _res = await _api.HotelSearchNext(nquery, Constants.Authorization, _ct.Token);
                    }
                }
                else if (!string.IsNullOrEmpty(keyword))
                {
                    Console.WriteLine(NextCode + " *** SEARCH KW");
                    _res = await _api.HotelSearchKW(nquery, Constants.Authorization, _ct.Token);
                    this.Title = "Hasil \"" + this.HotelSearchKeyword + "\"";
                }
                else
                {
                    _res = await _api.HotelSearch(nquery, Constants.Authorization, _ct.Token);
                }
                // The body is read as text and parsed with Json.NET, so a body that is not JSON
                // ends in the JsonReaderException handler.
                var _respraw = await _res.Content.ReadAsStringAsync();
                Console.WriteLine("RESP RAW: " + _respraw);
                var res = JsonConvert.DeserializeObject<HotelSearchModel>(_respraw);
                LoadmoreLoadingVisible = false;
                Console.WriteLine("RESP PLIST: " + JsonConvert.SerializeObject(res));

                IsBusy = false;
                if (res.Status.Code != 200)
                {
                    // Only the first status message is shown and the list is left unchanged.
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    return;
                }
                if (!string.IsNullOrEmpty(res.Details.Next))
                    NextCode = res.Details.Next;
                
                if (res.Details.Hotels.Count > 0)
                {
                    if (HotelResult == null)
                        HotelResult = new ObservableCollection<HotelItem>(res.Details.Hotels);
                    else
                    {
                        foreach (var d in res.Details.Hotels)
                            HotelResult.Add(d);
                    }
                }
                // A next code of one character or less counts as no more pages. Example: "ab"
                // enables load-more, "a" does not.
                CanLoadMore = !string.IsNullOrEmpty(NextCode) && NextCode.Length > 1;
            }
            catch (ApiException ex)
            {
                Utils.Utils.SendErrReport(ex);
                IsBusy = false;
                Console.WriteLine("API ERROR: " + ex.Content);
                await _dialogService.DisplayAlertAsync("KESALAHAN", ex.Content ?? "", "OK");
            }
            catch (TaskCanceledException)
            {
                // A request cancelled by a newer call ends here with no dialog; an HttpClient
                // timeout also raises TaskCanceledException.
                IsBusy = false;

            }
            catch (HttpRequestException ex)
            {
                Utils.Utils.SendErrReport(ex);
                IsBusy = false;
                Console.WriteLine("HTTP ERROR: " + ex.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + ex.Message, "OK");
            }
            catch (WebException ex)
            {
                Utils.Utils.SendErrReport(ex);
                IsBusy = false;
                Console.WriteLine("HTTP ERROR: " + ex.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + ex.Message, "OK");
            }
            catch (Newtonsoft.Json.JsonReaderException jex)
            {
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal menguraikan data dari server, " + jex.Message, "OK");
            }

        }
        /// <summary>
        /// History key: dates, guest and room counts, then the search item's code and id, joined
        /// and hashed. Example: 2 adults, 1 child, 1 room, code "c", id "i" give
        /// "&lt;checkin&gt;,&lt;checkout&gt;,2,1,1-c,i". Stored entries are re-hashed on each save,
        /// so no hash is persisted.
        /// </summary>
        public int GetHotelSearchHash(HotelSearchQuery hq, HotelSearchItem hsi)
        {
            var ret = (hq.Checkin + "," + hq.Checkout + "," + hq.Adult.ToString() + "," + hq.Child.ToString() + "," + hq.Room.ToString() + "-" + hsi.code + "," + hsi.id);
            return ret.GetHashCode();
        }
        /// <summary>
        /// Keeps at most ten searches in Preferences under "hotelsearch", oldest first: a matching
        /// entry is removed, the first one is dropped when more than nine remain, and the new one
        /// is appended. Example: ten stored, none matching: the first goes, nine remain, the new
        /// one makes ten.
        /// </summary>
        private void SaveHistorySearches(HotelSearchQuery query, HotelSearchItem HotelSelectedItem)
        {
            if (Preferences.ContainsKey("hotelsearch")) {
                List<SavedHotelSearches> savedHotel = JsonConvert.DeserializeObject<List<SavedHotelSearches>>(Preferences.Get("hotelsearch", @""));
                int curhash = GetHotelSearchHash(query, HotelSelectedItem);
                if (savedHotel.Any((x) => GetHotelSearchHash(x.Query, x.Hotel) == curhash))
                    savedHotel.Remove(savedHotel.FirstOrDefault((x) => GetHotelSearchHash(x.Query, x.Hotel) == curhash));
                if (savedHotel.Count > 9)
                    savedHotel.Remove(savedHotel.First());
                savedHotel.Add(new SavedHotelSearches() { Query = query, Hotel = HotelSelectedItem });
                Preferences.Set("hotelsearch", JsonConvert.SerializeObject(savedHotel));
            }
            else
            {
                List<SavedHotelSearches> savedHotel = new List<SavedHotelSearches>();
                savedHotel.Add(new SavedHotelSearches() { Query = query, Hotel = HotelSelectedItem }) ;
                Preferences.Set("hotelsearch", JsonConvert.SerializeObject(savedHotel));
            }
        }
        public DelegateCommand SortAction { get => _sortAction ?? (_sortAction = new DelegateCommand(OnSortActionExecuted)); }
        DelegateCommand _sortAction;

        async void OnSortActionExecuted()
        {
            string[] opts = new string[] {
                "Nama A-Z",
                "Nama Z-A",
                "Harga Terendah",
                "Harga Tertinggi",
                "Bintang Bawah",
                "Bintang Atas"
            };
            // The busy check comes after the options are built, so a tap during loading does
            // nothing.
            if (IsBusy) return;

            var sortopt = await _dialogService.DisplayActionSheetAsync("Urutkan", "Batal", null, opts);
            // IndexOf gives -1 for "Batal" or a dismissed sheet, which matches no case; each
            // listed option clears HotelResult.
            var opt = Array.IndexOf(opts, sortopt);
            switch (opt)
            {
                case 0:
                    HotelResult.Clear();
                    break;
                case 1:
                    HotelResult.Clear();
                    break;
                case 2:
                    HotelResult.Clear();
                    break;
                case 3:
                    HotelResult.Clear();
                    break;
                case 4:
                    HotelResult.Clear();
                    break;
                case 5:
                    HotelResult.Clear();
                    break;
            }
        }
        /// <summary>
        /// Starts as an empty collection, so the loaders append unless a fresh search swaps in a
        /// new one.
        /// </summary>
        ObservableCollection<HotelItem> _hotelResult = new ObservableCollection<HotelItem>();
        public ObservableCollection<HotelItem> HotelResult
        {
            get
            {
                return _hotelResult;
            }
            set
            {
                SetProperty(ref _hotelResult, value);
            }
        }
        /// <summary>
        /// Paging code for LoadingHotelz and the design-time sample; LoadingHotel2 uses
        /// HotelNextId.
        /// </summary>
        public string NextCode { get; set; }
        public bool CanLoadMore { get => _canLoadMore; set => SetProperty(ref _canLoadMore, value); }
        bool _canLoadMore;
        /// <summary>
        /// Source for the LoadingHotelz request in flight; replaced on each call after the old one
        /// is cancelled.
        /// </summary>
        public CancellationTokenSource _ct { get; private set; }

        public bool IsBusy { get => _isBusy; set { SetProperty(ref _isBusy, value); } }
        bool _isBusy;

        /// <summary>
        /// Server "next" value sent by LoadingHotel2; only OnSearchClearedCommand empties it.
        /// </summary>
        public string HotelNextId;
        public string HotelSearchKeyword { get => _hotelSearchKeyword; set => this.SetProperty(ref _hotelSearchKeyword, value); }
        string _hotelSearchKeyword = "";

        public string Title { get => _title; set => this.SetProperty(ref _title, value); }
        string _title = "Hasil Pencarian";

        public bool LoadmoreLoadingVisible { get => _loadmoreVisible; set => SetProperty(ref _loadmoreVisible, value); }
        bool _loadmoreVisible;

        public bool IsNotFound
        {
            get
            {
                return _isNotFound;
            }
            set
            {
                _isNotFound = value;
                this.OnPropertyChanged(nameof(IsNotFound));
            }
        }
        bool _isNotFound;
        /// <summary>
        /// Unlike GoChangeCommand, this opens HotelSearchPagePopup through navigation and does not
        /// await it.
        /// </summary>
        public ICommand ChangeQueryCommand
        {
            get
            {
                return new Command((c) =>
                {
                    _navigationService.NavigateAsync("HotelSearchPagePopup");

                });
            }
        }
        /// <summary>
        /// Navigation parameter keys: the query and the selected search item arrive under these in
        /// OnNavigatedTo, and the item is passed on to the detail page.
        /// </summary>
        public static readonly string HOTEL_QUERY = "hotel.query";
        internal static string HOTEL_SELECTED_DETAIL = "hotel.item.selected";

        public DelegateCommand<HotelItem> HotelSelected { get => _hotelSelected ?? (_hotelSelected = new DelegateCommand<HotelItem>(OnHotelSelectedExecuted)); }
        DelegateCommand<HotelItem> _hotelSelected;

        /// <summary>
        /// A hotel marked unavailable only shows an alert. Otherwise the detail page opens with the
        /// hotel, the query and the selected search item, and this method then waits on _resDetail.
        /// </summary>
        async void OnHotelSelectedExecuted(HotelItem hotel)
        {
            if (!hotel.IsAvb)
            {
                await _dialogService.DisplayAlertAsync("Tidak Tersedia", @"Hotel atau kamar sudah tidak tersedia. Silahkan ganti hotel atau tanggal yang lain", "OK");
                return;
            }
            var sendparam = new NavigationParameters();
            sendparam.Add(HotelDetailPageViewModel.HOTEL_KEY, hotel);
            sendparam.Add(HotelDetailPageViewModel.HOTEL_QUERY, HotelQuery);
            sendparam.Add(HOTEL_SELECTED_DETAIL, HotelItem);
            await _navigationService.NavigateAsync("HotelDetailPage", sendparam);
            // The source is static and created only after NavigateAsync returns, so whatever
            // completes it must do so after this point, and a later selection replaces it. A true
            // result marks the hotel unavailable with RealPrice 0, so tapping it again shows the
            // alert.
            _resDetail = new TaskCompletionSource<bool>();
            var res = await _resDetail.Task;
            if (res)
            {
                hotel.IsAvb = false;
                hotel.RealPrice = 0;
            }
        }
        public static TaskCompletionSource<bool> _resDetail;
        public ICommand OnSearchClearedCommand
        {
            get
            {
                return new Command((c) =>
                {
                    // The keyword and HotelNextId are cleared before the reset reloads; before any
                    // unfiltered reply exists, ResetSortFiler returns and nothing reloads.
                    this.HotelSearchKeyword = "";
                    HotelNextId = "";

                    ResetSortFiler(true);
                });
            }
        }
        public DelegateCommand OnSearchSubmited { get => _onSearchSubmited ?? (_onSearchSubmited = new DelegateCommand(OnOnSearchSubmitedExecuted)); }
        DelegateCommand _onSearchSubmited;
        /// <summary>
        /// Resets the sheet and Cur without reloading, then searches page 1 unfiltered, which
        /// rebuilds the sort and filter lists from the reply.
        /// </summary>
        void OnOnSearchSubmitedExecuted()
        {
            ResetSortFiler(false);
            if (string.IsNullOrEmpty(HotelSearchKeyword))
            {
                HotelResult.Clear();
                CurPage = 1;
                LoadingHotel2(HotelQuery, "", CurPage);
            }
            else
            {
                // A keyword shorter than three characters, or a busy page, stops here after the
                // reset has already run. Example: "ba" is ignored, "bal" searches.
                if (HotelSearchKeyword.Length < 3 || IsBusy) return;
                this.Title = "Mencari \"" + this.HotelSearchKeyword + "\"";
                HotelResult.Clear();
                CurPage = 1;
                IsBusy = true;
                LoadingHotel2(HotelQuery, this.HotelSearchKeyword, CurPage);
            }
        }


        public DelegateCommand<HotelItem> HotelScrolling { get => _hotelScrolling ?? (_hotelScrolling = new DelegateCommand<HotelItem>(OnHotelScrollingExecuted)); }
        DelegateCommand<HotelItem> _hotelScrolling;
        public HotelSearchQuery HotelQuery
        {
            get
            {
                return _hotelQuery;
            }
            set
            {
                _hotelQuery = value;
                this.OnPropertyChanged(nameof(HotelQuery));
            }
        }
        private HotelSearchQuery _hotelQuery;
        /// <summary>
        /// Runs as items scroll in; only the last item counts. Example: 20 results, item at index
        /// 19: 19 + 1 == 20, so the next page loads. An item not in the list gives IndexOf -1,
        /// which matches only an empty list.
        /// </summary>
        private void OnHotelScrollingExecuted(HotelItem hotel)
        {
            if (HotelResult != null && HotelResult.Count == HotelResult.IndexOf(hotel) + 1)
            {
                if (CanLoadMore)
                {
                    // Cleared first so further events for the same item request nothing until
                    // LoadingHotel2 sets it again.
                    CanLoadMore = false;
                    CurPage++;
                    LoadmoreLoadingVisible = true;
                    // With a sort/filter applied the page goes through DoSortFilter without
                    // clearing the list; otherwise it is an unfiltered load-more, which rebuilds
                    // the sheet lists from the reply.
                    if (IsResetFilterVisible)
                    {
                        DoSortFilter(CurPage, true);
                    }
                    else
                    {
                        LoadingHotel2(HotelQuery, HotelSearchKeyword, CurPage, null, true);
                    }
                }
            }
        }
        /// <summary>
        /// Set only through SetSearchUi; its vm receives the incoming query in OnNavigatedTo.
        /// </summary>
        HotelSearchPagePopup SearchUi;
        /// <summary>
        /// Selected search item from navigation; passed to the detail page and used in the history
        /// key.
        /// </summary>
        HotelSearchItem HotelItem;
        public HotelSearchQuery HotelQueryOri { get; set; }
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // SetSearchUi must have been called before a query arrives, because SearchUi is used
            // here without a null check (the page calls it). Without a query, nothing is loaded.
            var hq = parameters.GetValue<HotelSearchQuery>(HOTEL_QUERY);
            // Prism's GetValue gives null when the key is absent; the value is stored as it is.
            var hi = parameters.GetValue<HotelSearchItem>(HOTEL_SELECTED_DETAIL);
            if (hq != null)
            {
                HotelQuery = hq;
                HotelItem = hi;
                // The form is seeded with the incoming query before the first load, which uses
                // CurPage (1 on a new instance) and null filters, so the sheet lists are built
                // from the reply.
                SearchUi.vm.SetSearchInit(hq);
                LoadingHotel2(hq, "", CurPage);
            }
            else
            {
                // Back from the calendar the search form opened: the date is the form's.
                SearchUi.vm.OnNavigatedTo(parameters);
            }
            return;
        }


    }
}
