/*
 * Backs the hotel search form. It holds the destination, check-in and check-out dates, night
 * index, guests and room type, turns them into a HotelSearchQuery, and navigates either to
 * HotelDetailPage or to HotelSearchResultPage. The destination comes from NewHotelSearchPage. The
 * check-in date comes back from CalendarSelectorPage through OnNavigatedTo, and the night picker's
 * index sets the check-out date. Guest counts are edited on TamuHotelPop and copied into TamuHotel
 * only on Done. Past searches are kept as a JSON list under the "hotelsearch" preference, loaded
 * newest first each time the page is navigated to, and can be opened straight from that list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using TordaVia.Models.APIModels.Hotel;
using TordaVia.Models.Hotel;
using TordaVia.ViewModels.Flight;
using TordaVia.Views.Flight;
using TordaVia.Views.Hotel;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Hotel
{
    /// <summary>
    /// Prism view model; it reads navigation results in OnNavigatedTo, and its commands drive the
    /// picker, calendar and result pages.
    /// </summary>
    public class HotelSearchPageViewModel : BindableBase, INavigatedAware
    {
        private INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;

        /// <summary>
        /// Night starts at index 0, the first Nights entry "1 Malam", so check-out starts one day
        /// after check-in. The placeholder destination with Id "0" is what
        /// OnHotelSearchSubmitExecuted checks to refuse a search before a destination is chosen.
        /// </summary>
        public HotelSearchPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            Title = "Cari Hotel";
            Night = 0;
            CheckinDate = DateTime.Now;
            CheckoutDate = DateTime.Now.AddDays(Night + 1);
            HotelSelected = new HotelCity() { City = "Pilih Hotel, Kota", Id = "0" };

            // Builds 30 labels, "1 Malam" to "30 Malam"; entry i-1 stands for i nights, so Night
            // is an index, not a count.
            for (int i = 1; i < 31; i++)
            {
                Nights.Add($"{i} Malam");
            }

            TamuHotelPop = new HotelGuest() { Room = 1, GuestAdult = 1 };
            TamuHotel = new HotelGuest() { Room = 1, GuestAdult = 1 };
        }

        Picker _picker;

        /// <summary>
        /// Must be called with the night picker before OnNightSelected runs, since that handler
        /// reads _picker.SelectedIndex.
        /// </summary>
        public void SetPicker(Picker picker)
        {
            this._picker = picker;
        }

        private DelegateCommand _onNightSelected;
        public DelegateCommand OnNightSelected =>
            _onNightSelected ?? (_onNightSelected = new DelegateCommand(OnOnNightSelectedExecuted));

        void OnOnNightSelectedExecuted()
        {
            // SelectedIndex 0 means one night, so index 2 puts check-out three days after
            // check-in.
            this.CheckoutDate = this.CheckinDate.AddDays(this._picker.SelectedIndex + 1);
        }

        private DelegateCommand _guestSelectionCancel;
        public DelegateCommand GuestSelectionCancel =>
            _guestSelectionCancel ?? (_guestSelectionCancel = new DelegateCommand(OnGuestSelectionCancelExecuted));

        /// <summary>
        /// Discards popup edits by replacing the working copy with the result of cloning the
        /// committed TamuHotel.
        /// </summary>
        void OnGuestSelectionCancelExecuted()
        {
            this.TamuHotelPop = FlightSearchPageViewModel.Clone(TamuHotel);
            return;
        }

        private DelegateCommand _guestSelectionDone;
        public DelegateCommand GuestSelectionDone =>
            _guestSelectionDone ?? (_guestSelectionDone = new DelegateCommand(OnGuestSelectionDoneExecuted));

        /// <summary>
        /// Commits the popup's counts; searches read only TamuHotel, so counts changed without Done
        /// are not searched.
        /// </summary>
        void OnGuestSelectionDoneExecuted()
        {
            this.TamuHotel = FlightSearchPageViewModel.Clone(TamuHotelPop);
            return;
        }
        private DelegateCommand _roomTypeSelector;

        public DelegateCommand RoomTypeSelector =>
            _roomTypeSelector ?? (_roomTypeSelector = new DelegateCommand(OnRoomTypeSelectorExecuted));

        async void OnRoomTypeSelectorExecuted()
        {
            var types = new List<string>() { "Twin Bed", "Double Bed" };
            var res = await _dialogService.DisplayActionSheetAsync("Pilih tipe kamar", "Batal", null, types.ToArray());
            // The action sheet returns the tapped text; a null result or the five-letter cancel
            // label "Batal" leaves RoomType as it was, and neither option has five characters.
            if (res != null && res.Length != 5)
            {
                this.RoomType = res;
            }
            return;
        }
        private DelegateCommand _purcaseHistoryAction;

        public DelegateCommand PurcaseHistoryAction =>
            _purcaseHistoryAction ?? (_purcaseHistoryAction = new DelegateCommand(OnPurcaseHistoryActionExecuted));

        async void OnPurcaseHistoryActionExecuted()
        {
            await this._navigationService.NavigateAsync("HotelReportPage");
        }

        private string _title;
        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        private HotelCity _hotelSelected;
        public HotelCity HotelSelected
        {
            get { return _hotelSelected; }
            set { SetProperty(ref _hotelSelected, value); }
        }

        private HotelGuest _tamuHotel;
        public HotelGuest TamuHotel
        {
            get { return _tamuHotel; }
            set { SetProperty(ref _tamuHotel, value); }
        }

        private HotelGuest _tamuHotelPop;
        public HotelGuest TamuHotelPop
        {
            get { return _tamuHotelPop; }
            set { SetProperty(ref _tamuHotelPop, value); }
        }

        /// <summary>
        /// Index into Nights, one less than the night count; SetSearchInit subtracts one from a
        /// query's Nights to get it.
        /// </summary>
        private int _night;
        public int Night
        {
            get { return _night; }
            set { SetProperty(ref _night, value); }
        }
        private DateTime _checkinDate;
        public DateTime CheckinDate
        {
            get { return _checkinDate; }
            set { SetProperty(ref _checkinDate, value); }
        }

        private DateTime _checkoutdate;
        public DateTime CheckoutDate
        {
            get { return _checkoutdate; }
            set { SetProperty(ref _checkoutdate, value); }
        }
        private List<string> _nights = new List<string>();

        public List<string> Nights
        {
            get { return _nights; }
            set { SetProperty(ref _nights, value); }
        }
        private DelegateCommand _selectHotelCommand;

        public DelegateCommand SelectHotelCommand =>
            _selectHotelCommand ?? (_selectHotelCommand = new DelegateCommand(OnSelectHotelCommandExecuted));

        /// <summary>
        /// Full item from the last picker choice or from SetSearchInit; it is sent to the result
        /// and detail pages and hashed for history, and it is null until one of those sets it.
        /// </summary>
        HotelSearchItem HotelSelectedItem;
        async void OnSelectHotelCommandExecuted()
        {
            int night = 0;
            // Keeps only the digits of the selected label, so "3 Malam" parses to 3; if parsing
            // fails, night stays 0.
            int.TryParse(new string(Nights[Night].Where(c => char.IsDigit(c)).ToArray()), out night);
            var query = new HotelSearchQuery()
            {
                City = this.HotelSelected,
                Adult = TamuHotel.GuestAdult,
                Child = TamuHotel.GuestChild,
                Room = TamuHotel.Room,
                Checkin = CheckinDate.ToString("yyyy-MM-dd"),
                Checkout = CheckoutDate.ToString("yyyy-MM-dd"),
                Nights = night,
                CheckinDate = this.CheckinDate,
                CheckoutDate = this.CheckoutDate
            };

            // Opens the destination picker seeded with the last chosen name and awaits its choice;
            // a null result leaves the current destination unchanged.
            var hotelSelected = await new NewHotelSearchPage().Select(GlobalHotelKw, query);
            if (hotelSelected != null)
            {
                Console.WriteLine("select: " + JsonConvert.SerializeObject(hotelSelected));
                // Remembered so the next picker opens with this name as its keyword.
                GlobalHotelKw = hotelSelected.name;

                HotelSelectedItem = hotelSelected;
                this.HotelSelected = (new HotelCity()
                {
                    City = hotelSelected.name,
                    Kota = hotelSelected.city,
                    Negara = hotelSelected.country,
                    Id = hotelSelected.id,
                    Type = hotelSelected.Type
                });
            }
        }

        public string GlobalHotelKw { get; set; }

        private DelegateCommand _hotelSearchSubmit;

        public DelegateCommand HotelSearchSubmit =>
            _hotelSearchSubmit ?? (_hotelSearchSubmit = new DelegateCommand(OnHotelSearchSubmitExecuted));

        async void OnHotelSearchSubmitExecuted()
        {
            if (this.HotelSelected.Id == "0")
            {
                await _dialogService.DisplayAlertAsync("CARI HOTEL", "Mohon pilih destinasi tujuan dulu", "OK");
                return;
            }

            int night = 0;
            int.TryParse(new string(Nights[Night].Where(c => char.IsDigit(c)).ToArray()), out night);
            // Same query as the one built for the picker, here sent on to a detail or results
            // page.
            var query = new HotelSearchQuery()
            {
                City = this.HotelSelected,
                Adult = TamuHotel.GuestAdult,
                Child = TamuHotel.GuestChild,
                Room = TamuHotel.Room,
                Nights = night,
                Checkin = CheckinDate.ToString("yyyy-MM-dd"),
                Checkout = CheckoutDate.ToString("yyyy-MM-dd"),
                CheckinDate = this.CheckinDate,
                CheckoutDate = this.CheckoutDate
            };

            if (HotelSelected.Type == 1) //open static hotel detail
            {
                // Type 1 skips the results list and opens the detail page for HotelSelectedItem,
                // which only the picker or SetSearchInit sets.
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(
                    new HotelDetailPage(HotelSelectedItem, query));
                return;
            }

            Console.WriteLine("REQ: " + JsonConvert.SerializeObject(query));

            // The results page reads the query and the chosen item under the keys its own view
            // model defines.
            var navParam = new NavigationParameters();
            navParam.Add(HotelSearchResultPageViewModel.HOTEL_QUERY, query);
            navParam.Add(HotelSearchResultPageViewModel.HOTEL_SELECTED_DETAIL, this.HotelSelectedItem);

            await _navigationService.NavigateAsync("HotelSearchResultPage", navParam);
        }

        /// <summary>
        /// Keeps the stored list oldest first. An equal search, by GetHotelSearchHash, is removed
        /// so it moves to the end. When ten entries are already stored, the oldest is dropped, so
        /// at most ten remain after the add.
        /// </summary>
        private void SaveHistorySearches(HotelSearchQuery query)
        {
            if (Preferences.ContainsKey("hotelsearch"))
            {
                var jsonhss = Preferences.Get("hotelsearch", "");

                var hss = JsonConvert.DeserializeObject<List<SavedHotelSearches>>(jsonhss);

                var curhash = GetHotelSearchHash(query, this.HotelSelectedItem);
                //remove duplicate
                if (hss.Any(x => GetHotelSearchHash(x.Query, x.Hotel) == curhash))
                {
                    hss.Remove(hss.FirstOrDefault(x => GetHotelSearchHash(x.Query, x.Hotel) == curhash));
                }

                // With ten stored, removing the first leaves nine, and the add below brings the
                // count back to ten.
                if (hss.Count > 9)
                {
                    hss.Remove(hss.First());
                }

                hss.Add(new SavedHotelSearches() { Query = query, Hotel = this.HotelSelectedItem });

                jsonhss = JsonConvert.SerializeObject(hss);

                Preferences.Set("hotelsearch", jsonhss);
            }
            else
            {
                var nhss = new List<SavedHotelSearches>();
                nhss.Add(new SavedHotelSearches() { Query = query, Hotel = this.HotelSelectedItem });

                var jsonhss = JsonConvert.SerializeObject(nhss);

                Preferences.Set("hotelsearch", jsonhss);

            }
        }

        /// <summary>
        /// Joins the dates, the adult, child and room counts, then the item's code and id, into one
        /// string and returns its hash; searches with equal fields give equal values and count as
        /// duplicates. hsi must not be null, since its fields are read.
        /// </summary>
        public int GetHotelSearchHash(HotelSearchQuery hq, HotelSearchItem hsi)
        {
            var query = hq.Checkin + "," + hq.Checkout + "," + hq.Adult.ToString()
                + "," + hq.Child.ToString() + "," + hq.Room.ToString()
                + "-" + hsi.code + "," + hsi.id;

            return query.GetHashCode();
        }

        /// <summary>
        /// Fills the form from a query, as the search being changed.
        /// </summary>
        public void SetSearchInit(HotelSearchQuery query)
        {
            HotelSelected = query.City;
            // The destination as the picker gives it, which a search again keeps in its history.
            HotelSelectedItem = new HotelSearchItem { id = query.City.Id, code = query.City.Id, name = query.City.City, city = query.City.Kota, country = query.City.Negara, Type = query.City.Type };
            CheckinDate = query.CheckinDate;
            CheckoutDate = query.CheckoutDate;
            // Turns the query's night count back into a picker index, so 3 nights gives index 2.
            Night = query.Nights - 1;
            TamuHotel = new HotelGuest() { GuestAdult = query.Adult, GuestChild = query.Child, Room = query.Room };
            // The popup starts from the committed guests, so opening it and cancelling shows the
            // same counts.
            TamuHotelPop = FlightSearchPageViewModel.Clone(TamuHotel);
        }

        private DelegateCommand _calendarSelector;

        public DelegateCommand CalendarSelector =>
            _calendarSelector ?? (_calendarSelector = new DelegateCommand(OnCalendarSelectorExecuted));

        private string _roomType = "Twin Bed";
        public string RoomType
        {
            get { return _roomType; }
            set { SetProperty(ref _roomType, value); }
        }

        /// <summary>
        /// Builds a new Command on each read. After confirmation it deletes the stored history and
        /// reloads it, which leaves SearchHistory empty and IsAnySearchHostory false.
        /// </summary>
        public System.Windows.Input.ICommand ClearHistoryCommand
        {
            get
            {
                return new Xamarin.Forms.Command(async c =>
                {
                    if (await _dialogService.DisplayAlertAsync("Hapus Riwayat", "Yakin ingin menghapus semua riwayat pencarian?", "Ya", "Tidak"))
                    {
                        Preferences.Remove("hotelsearch");
                        LoadHistorySearches();
                    }
                    return;
                });
            }
        }

        public System.Windows.Input.ICommand OnHistoryItemSelectCommand
        {
            get
            {
                return new Xamarin.Forms.Command(async c =>
                {
                    var his = c as SavedHotelSearches;
                    if (his != null)
                    {
                        // Rebuilds the DateTime fields and the night count from the Checkin and
                        // Checkout strings, so a three-day gap gives Nights 3, and rebuilds City
                        // from the stored item before navigating.
                        his.Query.CheckinDate = DateTime.Parse(his.Query.Checkin);
                        his.Query.CheckoutDate = DateTime.Parse(his.Query.Checkout);
                        his.Query.Nights = Convert.ToInt32((his.Query.CheckoutDate - his.Query.CheckinDate).TotalDays);
                        his.Query.City = new HotelCity()
                        {
                            Id = his.Hotel.id,
                            City = his.Hotel.name,
                            Type = his.Hotel.Type,
                            Kota = his.Hotel.city,
                            Negara = his.Hotel.country,
                        };

                        // Same split as on submit, but driven by the stored item rather than the
                        // current form.
                        if (his.Hotel.Type == 1) //open static hotel detail
                        {
                            await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(
                                new HotelDetailPage(his.Hotel, his.Query));
                            return;
                        }

                        var navParam = new NavigationParameters();
                        navParam.Add(HotelSearchResultPageViewModel.HOTEL_QUERY, his.Query);
                        navParam.Add(HotelSearchResultPageViewModel.HOTEL_SELECTED_DETAIL, his.Hotel);

                        await _navigationService.NavigateAsync("HotelSearchResultPage", navParam);
                    }
                    return;
                });
            }
        }

        private async void OnCalendarSelectorExecuted()
        {
            var navParam = new NavigationParameters();
            // The chosen date returns through OnNavigatedTo under DATE_TYPE_DATA, where check-out
            // is recomputed from Night.
            navParam.Add(FlightSearchPageViewModel.DATE_TYPE_LABEL, "1"); //1 = checkin
            navParam.Add(CalendarSelectorPageViewModel.TITLE_KEY, "Tanggal Check-in");

            await _navigationService.NavigateAsync("CalendarSelectorPage", navParam);
        }

        private ObservableCollection<SavedHotelSearches> _searchHistory;
        public ObservableCollection<SavedHotelSearches> SearchHistory
        {
            get { return _searchHistory; }
            // Raises the change notification on every set, even for the same list, unlike the
            // SetProperty setters.
            set { _searchHistory = value; OnPropertyChanged("SearchHistory"); }
        }

        private bool _isAnySearchHostory;
        public bool IsAnySearchHostory
        {
            get { return _isAnySearchHostory; }
            set { _isAnySearchHostory = value; OnPropertyChanged("IsAnySearchHostory"); }
        }


        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Runs on every arrival, including a return from the picker, calendar or results pages, so
        /// history is reloaded each time.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var hcity = parameters.GetValue<HotelCity>(HotelSelectionPageViewModel.HOTEL_KEY);

            if (hcity != null)
            {
                this.HotelSelected = hcity;
            }

            // An absent date arrives as the default DateTime, which is before today. Only today or
            // later replaces check-in, and check-out keeps the same night count after it, so Night
            // 1 gives two days.
            var newdate = parameters.GetValue<DateTime>(FlightSearchPageViewModel.DATE_TYPE_DATA);

            if (newdate.Date >= DateTime.Today.Date) //filter undefined DateTime
            {
                this.CheckinDate = newdate;
                this.CheckoutDate = CheckinDate.AddDays(this.Night + 1);
            }

            LoadHistorySearches();
        }

        /// <summary>
        /// Shows history newest first by reversing the stored oldest-first list. Searches whose
        /// check-in is more than a day before now are dropped. When any were dropped, the list is
        /// reversed back before storing, so the saved order stays oldest first.
        /// </summary>
        private void LoadHistorySearches()
        {
            if (Preferences.ContainsKey("hotelsearch"))
            {
                var jsonhss = Preferences.Get("hotelsearch", "");

                var hss = JsonConvert.DeserializeObject<List<SavedHotelSearches>>(jsonhss);
                hss.Reverse();
                var hasChanged = false;

                //remove past searches
                foreach (var item in hss.ToList())
                {
                    Console.WriteLine("history: " + item.Hotel.name + ", " + item.Hotel.city);

                    if (DateTime.Parse(item.Query.Checkin) < DateTime.Now.AddDays(-1))
                    {
                        hss.Remove(item);
                        hasChanged = true;
                    }
                }

                if (hasChanged)
                {
                    jsonhss = JsonConvert.SerializeObject(Enumerable.Reverse(hss));

                    Preferences.Set("hotelsearch", jsonhss);
                }

                // Sets the list and the flag together, so an empty list after pruning hides the
                // history section just as a missing key does.
                SearchHistory = new ObservableCollection<SavedHotelSearches>(hss);
                IsAnySearchHostory = hss.Count > 0;
            }
            else
            {
                SearchHistory = new ObservableCollection<SavedHotelSearches>();
                IsAnySearchHostory = false;
            }
        }
    }

    /// <summary>
    /// One history entry as stored in the "hotelsearch" preference, with display strings for the
    /// history list.
    /// </summary>
    public class SavedHotelSearches
    {
        public HotelSearchQuery Query { get; set; }
        public HotelSearchItem Hotel { get; set; }

        /// <summary>
        /// Counts adults and children together, so 2 adults, 1 child and 1 room give "3 Tamu, 1
        /// Kamar".
        /// </summary>
        public string Guest
        {
            get
            {
                return (this.Query.Adult + this.Query.Child).ToString() + " Tamu, " + this.Query.Room.ToString() + " Kamar";
            }
        }

        public string DateRange
        {
            get
            {
                // Parses the stored yyyy-MM-dd strings again and shows each one as day, short
                // month and year.
                return (DateTime.Parse(Query.Checkin).ToString("dd MMM yyyy") + " - "
                    + DateTime.Parse(Query.Checkout).ToString("dd MMM yyyy"));
            }
        }
    }
}
