using System;
using System.Threading;
using System.Threading.Tasks;
using Prism.Mvvm;
using Prism.Services;
using TordaVia.Models.APIModels.Hotel;
using TordaVia.Models.Hotel;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Utils;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Hotel
{
    /// <summary>
    /// One hotel's detail (images, facilities, rooms) for the chosen hotel and search.
    /// </summary>
    public class HotelDetailPageViewModel : BindableBase
    {
        public static string HOTEL_KEY = "hotel.detail.item";
        public static string HOTEL_QUERY = "hotel.detail.query";

        /// <summary>
        /// The booking countdown of the detail pages; the page stops it once no detail page is left.
        /// </summary>
        public static bool IsTimerRunning;

        internal CancellationTokenSource _ct = new CancellationTokenSource();
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
        private WebView _web;
        private bool _isBusy;
        private HotelDetails _currentHotel;
        private string _hotelInfo;

        public HotelDetailPageViewModel(IPageDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        public HotelSearchQuery HotelQuery { get; set; }
        public HotelSearchItem HotelSelectedDetail { get; set; }
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }
        public HotelDetails CurrentHotel { get => _currentHotel; set => SetProperty(ref _currentHotel, value); }
        public string HotelInfo { get => _hotelInfo; set => SetProperty(ref _hotelInfo, value); }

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
            IsBusy = true;
            try
            {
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
                    CurrentHotel = res.Details.Details;
                else
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
            }
            catch (TaskCanceledException)
            {
            }
            catch (Exception e)
            {
                e.SendErrReport();
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat memuat detail hotel", "OK");
            }
            IsBusy = false;
        }

        /// <summary>
        /// The translated description the web view hands back.
        /// </summary>
        public void OnTransalteFound(WebView web, string text)
        {
            HotelInfo = text;
        }
    }
}
