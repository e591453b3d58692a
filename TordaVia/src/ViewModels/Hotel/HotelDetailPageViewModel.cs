/*
 * Shows one hotel and runs its booking. OnNavigatedTo takes the hotel and the search from the
 * result list and starts LoadingHotelDetail, which fills the display properties, reports the
 * sold-out state to the result page's waiting task and sets the countdown. The countdown is static
 * state (IsTimerRunning and App.HotelWaitingTs), and each instance hears it through the
 * "hoteltimer" message it subscribes to. OpenBooking builds one HotelRoomSelector per booked room
 * and ChooseRoomCommand fills them. BookingCommand sends them with BookingQuery and hands the
 * reply to the summary page, whose result can stop the countdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TordaVia.Models.APIModels.Hotel;
using TordaVia.Models.Hotel;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Utils;
using TordaVia.Views.Hotel;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Hotel
{
    /// <summary>
    /// One hotel's detail (images, facilities, rooms) for the chosen hotel and search, and the booking form that
    /// follows it (HotelBookingPage): a room per booked room and the guest.
    /// </summary>
    public class HotelDetailPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Navigation keys under which the result list passes the HotelItem and the
        /// HotelSearchQuery.
        /// </summary>
        public static string HOTEL_KEY = "hotel.detail.item";
        public static string HOTEL_QUERY = "hotel.detail.query";

        /// <summary>
        /// The booking countdown of the detail pages, which sends the time left (App.HotelWaitingTs) as "hoteltimer"
        /// each second; the page stops it once no detail page is left.
        /// </summary>
        public static bool IsTimerRunning;

        /// <summary>
        /// Token for the detail request; internal, so other code in the assembly can cancel it.
        /// LoadingHotelDetail ignores the resulting cancellation.
        /// </summary>
        internal CancellationTokenSource _ct = new CancellationTokenSource();
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
        private WebView _web;
        /// <summary>
        /// The whole detail reply, kept for Destination and SelectedId in BookingQuery and for the
        /// summary page; CurrentHotel is only its Details part.
        /// </summary>
        private HotelDetailsRoot _detail;
        private bool _isBusy, _isHotelDetailExpanded, _isMoreInfoHotelShow, _isTimerShow, _isHotelNotFound, _showAmenities;
        private HotelDetails _currentHotel;
        private HotelItem _hotelItem;
        /// <summary>
        /// _description always holds the full text; HotelInfo may show a 150-character cut of it.
        /// </summary>
        private string _hotelInfo, _hotelPolicy, _timerString, _description;
        private int _bannerPos;
        private List<HotelRoomSelector> _roomSelectors;

        public HotelDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            // Registered per instance, with this as subscriber. d.Minutes is the minutes component
            // only: 125 seconds shows "02:05", and 65 minutes would show "05:00". The timer hides
            // once one second or less is left.
            MessagingCenter.Subscribe<Application, TimeSpan>(this, "hoteltimer", (s, d) =>
            {
                IsTimerShow = d.TotalSeconds > 1;
                TimerString = $"{d.Minutes:D2}:{d.Seconds:D2}";
            });
        }

        public HotelSearchQuery HotelQuery { get; set; }
        public HotelSearchItem HotelSelectedDetail { get; set; }
        public HotelItem HotelItem { get => _hotelItem; set => SetProperty(ref _hotelItem, value); }
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }
        public HotelDetails CurrentHotel { get => _currentHotel; set => SetProperty(ref _currentHotel, value); }
        public string HotelInfo { get => _hotelInfo; set => SetProperty(ref _hotelInfo, value); }
        public string HotelPolicy { get => _hotelPolicy; set => SetProperty(ref _hotelPolicy, value); }
        public int BannerPos { get => _bannerPos; set => SetProperty(ref _bannerPos, value); }
        public bool ShowAmenities { get => _showAmenities; set => SetProperty(ref _showAmenities, value); }
        public bool IsMoreInfoHotelShow { get => _isMoreInfoHotelShow; set => SetProperty(ref _isMoreInfoHotelShow, value); }
        public bool IsHotelDetailExpanded { get => _isHotelDetailExpanded; set => SetProperty(ref _isHotelDetailExpanded, value); }
        public bool IsTimerShow { get => _isTimerShow; set => SetProperty(ref _isTimerShow, value); }
        public string TimerString { get => _timerString; set => SetProperty(ref _timerString, value); }
        public bool IsHotelNotFound { get => _isHotelNotFound; set => SetProperty(ref _isHotelNotFound, value); }

        /// <summary>
        /// The booking form: one room choice per booked room, and the guest.
        /// </summary>
        public List<HotelRoomSelector> RoomSelectors { get => _roomSelectors; set => SetProperty(ref _roomSelectors, value); }
        /// <summary>
        /// TitleIndex 0 preselects the first guest title.
        /// </summary>
        public HotelBookingQuery BookingQuery { get; } = new HotelBookingQuery { TitleIndex = 0 };

        /// <summary>
        /// The page's hidden web view, which translates the hotel description.
        /// </summary>
        public void SetWebView(WebView web)
        {
            _web = web;
        }

        /// <summary>
        /// Loads the hotel by its code for the search's dates, guests and rooms.
        /// </summary>
        public async void LoadingHotelDetail(string code, HotelSearchQuery query)
        {
            // IsBusy is cleared after the try, so it is reset on every path, cancellation
            // included.
            IsBusy = true;
            try
            {
                // The anonymous object's property names are the server's field names.
                var res = await _api.HotelDetail(new
                {
                    selectedID = code,
                    checkin = query.Checkin,
                    checkout = query.Checkout,
                    room = query.Room,
                    adt = query.Adult,
                    chd = query.Child
                }, Constants.Authorization, _ct.Token);
                if (res.Status.Code == 200)
                {
                    _detail = res.Details;
                    CurrentHotel = res.Details.Details;
                    // Policy lines joined by newlines; a null policy gives an empty string.
                    HotelPolicy = string.Join("\n", CurrentHotel.Policy ?? new List<string>());
                    ShowAmenities = CurrentHotel.Fasilitas != null && CurrentHotel.Fasilitas.Count > 0;
                    // The description is keyed by language. The "id" entry wins, else the first
                    // value, else "". With only an "en" entry, its text is used.
                    _description = CurrentHotel.description == null ? "" : CurrentHotel.description.TryGetValue("id", out var id) ? id : CurrentHotel.description.Values.FirstOrDefault() ?? "";
                    // The "more" link appears only above 150 characters, the same limit
                    // ShowHotelInfo cuts at.
                    IsMoreInfoHotelShow = _description.Length > 150;
                    ShowHotelInfo();
                    // A null or empty room list counts as not found, and OpenBooking then refuses
                    // to open.
                    IsHotelNotFound = CurrentHotel.Rooms == null || CurrentHotel.Rooms.Count < 1;
                    // The result list marks a hotel without rooms sold out.
                    HotelSearchResultPageViewModel._resDetail?.TrySetResult(IsHotelNotFound);
                    // Runs last, once the display is filled; an unreadable countdown string leaves
                    // the timer as it was.
                    StartTimer(res.Details.countdown);
                }
                else
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
            }
            catch (TaskCanceledException)
            {
            }
            catch (Exception e)
            {
                // Any other failure is reported and shown; the display keeps whatever it had
                // before.
                e.SendErrReport();
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat memuat detail hotel", "OK");
            }
            IsBusy = false;
        }

        /// <summary>
        /// Sets the time left ("mm:ss") and counts it down each second while a detail page is open.
        /// </summary>
        private static void StartTimer(string countdown)
        {
            // Expects "mm:ss": "14:30" gives 14 * 60 + 30 = 870 seconds. Null, "5", "a:b" or
            // "1:2:3" return early and change nothing.
            var parts = (countdown ?? "").Split(':');
            if (parts.Length != 2 || !int.TryParse(parts[0], out var min) || !int.TryParse(parts[1], out var sec))
                return;
            App.HotelWaitingTs = TimeSpan.FromSeconds(min * 60 + sec);
            // A running loop only gets its time reset, so opening another detail page restarts the
            // count without adding a second ticking loop.
            if (IsTimerRunning)
                return;
            IsTimerRunning = true;
            // Device.StartTimer repeats the callback every second for as long as it returns true.
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                // IsTimerRunning set false elsewhere, by the page or by BookingCommand, ends the
                // loop on the next tick without sending.
                if (!IsTimerRunning)
                    return false;
                App.HotelWaitingTs -= TimeSpan.FromSeconds(1);
                MessagingCenter.Send(Application.Current, "hoteltimer", App.HotelWaitingTs);
                // Counting down from 2 seconds: the first tick sends 1s, which subscribers hide;
                // the second sends zero and ends the loop.
                IsTimerRunning = App.HotelWaitingTs > TimeSpan.Zero;
                return IsTimerRunning;
            });
        }

        private void ShowHotelInfo()
        {
            // Shows the whole text when expanded or at most 150 characters long. Otherwise it
            // shows the first 150 characters plus "...", so 200 characters collapsed become 153.
            HotelInfo = IsHotelDetailExpanded || _description.Length <= 150 ? _description : _description.Substring(0, 150) + "...";
        }

        /// <summary>
        /// The translated description the web view hands back.
        /// </summary>
        public void OnTransalteFound(WebView web, string text)
        {
            // The translated text replaces the stored description and is shown with the current
            // expanded state.
            _description = text;
            ShowHotelInfo();
        }

        public ICommand ExpandHotelInfoCommand => new Command(() =>
        {
            IsHotelDetailExpanded = !IsHotelDetailExpanded;
            ShowHotelInfo();
        });

        public ICommand ViewMapsAction => new Command(async () =>
        {
            // Searches the map by name, address and city, escaped into a geo URI; before the
            // detail loads, nothing happens.
            if (CurrentHotel?.Data != null)
                await Launcher.TryOpenAsync("geo:0,0?q=" + Uri.EscapeDataString(CurrentHotel.Data.Name + ", " + CurrentHotel.Data.Address + ", " + CurrentHotel.Data.City));
        });

        public ICommand OnBtnBackClicked => new Command(async () => await _navigationService.GoBackAsync());

        /// <summary>
        /// "PILIH KAMAR": the booking form, a room to choose for each booked room.
        /// </summary>
        public ICommand NextAction => new Command(async () => await OpenBooking(null));

        /// <summary>
        /// A room of the list: the booking form with that room for every booked room.
        /// </summary>
        public ICommand RoomSelectCommand => new Command<HotelRoom>(async room => await OpenBooking(room));

        private async Task OpenBooking(HotelRoom room)
        {
            // Nothing opens before the detail has loaded or when the hotel has no rooms.
            if (CurrentHotel == null || IsHotelNotFound)
                return;
            // Numbered from 1: HotelQuery.Room = 2 gives "Kamar 1" and "Kamar 2", both set to the
            // tapped room, or to null from NextAction. Each call replaces any earlier choices.
            RoomSelectors = Enumerable.Range(1, HotelQuery.Room)
                .Select(i => new HotelRoomSelector { Id = i, Label = "Kamar " + i, Room = room }).ToList();
            // The booking page gets this same view model, so its bindings read RoomSelectors and
            // BookingQuery here.
            await Application.Current.MainPage.Navigation.PushAsync(new HotelBookingPage(this));
        }

        /// <summary>
        /// Opens the room list for one booked room and keeps the room tapped.
        /// </summary>
        public ICommand ChooseRoomCommand => new Command<HotelRoomSelector>(async selector =>
        {
            // The chooser gets the current room's index as its starting choice, or -1 when the
            // selector has no room yet.
            var chooser = new RoomChooser(CurrentHotel.Rooms, CurrentHotel.Rooms.IndexOf(selector.Room));
            // The result task is taken before the page is pushed and awaited after it.
            var picked = chooser.SelectRoom();
            await Application.Current.MainPage.Navigation.PushAsync(chooser);
            var room = await picked;
            if (room != null)
            {
                selector.Room = room;
                // SetProperty raises a change only for a new reference, so a copy of the list is
                // assigned to make the bound list redraw.
                RoomSelectors = RoomSelectors.ToList();
            }
        });

        /// <summary>
        /// Books the rooms for the guest (/hotels/booking) and opens the summary to pay; the countdown stops once
        /// the payment is under way.
        /// </summary>
        public ICommand BookingCommand => new Command(async () =>
        {
            // Every booked room must have a room before anything is sent.
            if (RoomSelectors.Any(r => r.Room == null))
            {
                await _dialogService.DisplayAlertAsync("PESAN HOTEL", "Mohon pilih kamar untuk setiap kamar yang dipesan", "OK");
                return;
            }
            // Filled at send time from the loaded detail and the search, over any earlier values.
            BookingQuery.Destination = _detail.Destination;
            BookingQuery.Checkin = HotelQuery.CheckinDate;
            BookingQuery.Checkout = HotelQuery.CheckoutDate;
            BookingQuery.Adult = HotelQuery.Adult;
            BookingQuery.Child = HotelQuery.Child;
            BookingQuery.Room = HotelQuery.Room;
            BookingQuery.SelectedHotelId = _detail.SelectedId;
            UserDialogs.Instance.ShowLoading("mohon tunggu...");
            try
            {
                // The raw HTTP reply is parsed by hand as JSON rather than into a typed model.
                var res = await _api.HotelJustBooking(BookingQuery.AddRoom(RoomSelectors), Constants.Authorization, CancellationToken.None);
                var reply = JObject.Parse(await res.Content.ReadAsStringAsync());
                UserDialogs.Instance.HideLoading();
                // A missing status field throws here and ends in the catch below.
                if ((int)reply["status"]["code"] != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", (string)reply["status"]["message"][0] ?? "", "OK");
                    return;
                }
                // The summary gets the detail, the search, the chosen rooms and the booking
                // details from the reply.
                var summary = new HotelSummaryPageVM(_detail, HotelQuery, RoomSelectors, reply["details"].ToObject<HotelBookingDetails>());
                // The summary completes this source. true stops the countdown through
                // IsTimerRunning; false leaves it running. The command stays pending until then.
                var paying = new TaskCompletionSource<bool>();
                summary.PassResult(paying);
                await Application.Current.MainPage.Navigation.PushAsync(new HotelSummaryPage(summary));
                if (await paying.Task)
                    IsTimerRunning = false;
            }
            catch (Exception e)
            {
                // Hidden here too, since the call or the parse can throw before the HideLoading in
                // the try.
                UserDialogs.Instance.HideLoading();
                e.SendErrReport();
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat memesan hotel, " + e.Message, "OK");
            }
        });

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// From the result list: the hotel, the search and the destination picked.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Without a hotel under HOTEL_KEY the current state stays and nothing reloads.
            var hotel = parameters.GetValue<HotelItem>(HOTEL_KEY);
            if (hotel == null)
                return;
            HotelItem = hotel;
            HotelQuery = parameters.GetValue<HotelSearchQuery>(HOTEL_QUERY);
            HotelSelectedDetail = parameters.GetValue<HotelSearchItem>(HotelSearchResultPageViewModel.HOTEL_SELECTED_DETAIL);
            // Not awaited: LoadingHotelDetail is async void and handles its own errors and busy
            // state.
            LoadingHotelDetail(hotel.SelectedId, HotelQuery);
        }
    }
}
