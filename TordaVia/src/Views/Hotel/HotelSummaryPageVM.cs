/*
 * Backs a hotel booking summary page: it holds the chosen hotel, search query, rooms and booking,
 * shows a payment countdown and starts payment. The constructor keeps the Room of each selector
 * and subscribes to the application's "hoteltimer" messages. Those messages drive TimerString and
 * IsTimerShow, and they end the booking when time runs out. It also stores the booking's countdown
 * in App.HotelWaitingTs. OnPaymentCommand asks the API for a payment link, completes the source
 * handed in through PassResult, drops the timer subscription, prunes earlier pages from the
 * navigation stack, waits on the web payment page and then opens the booking report.
 */
using Acr.UserDialogs;
using TordaVia.Models;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Models.APIModels.Hotel;
using TordaVia.Models.Hotel;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Views.Help;
using Prism;
using Prism.Common;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Refit;
using SlideOverKit;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace TordaVia.Views.Hotel
{
    public class HotelSummaryPageVM : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Set through PassResult, and it must be set before OnPaymentCommand runs, because that
        /// command reads it. On a 200 response it is completed with true, and only if it is not
        /// already completed.
        /// </summary>
        TaskCompletionSource<bool> _result;

        HotelDetailsRoot _hoteldetail;
        HotelBookingDetails _bookingDetail;
        IGrassAPI _api;
        List<HotelRoom> _hotelRooms;
        HotelSearchQuery _hotelQuery;
        bool _isTimerShow;
        string _timerString;

        internal void PassResult(TaskCompletionSource<bool> result)
        {
            _result = result;            
        }

        public HotelSummaryPageVM(HotelDetailsRoot hotelDetail, HotelSearchQuery query, List<HotelRoomSelector> rooms, HotelBookingDetails bookingDetails)
        {
            HotelDetail = hotelDetail;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);

            BookingDetail = bookingDetails;
            HotelQuery = query;

            HotelRooms = rooms.Select(x => x.Room).ToList();

            // Each message carries the remaining time. At one second or less the handler
            // unsubscribes first, so the alert and the pop back happen only once, then runs both
            // on the UI thread.
            MessagingCenter.Subscribe<Application, TimeSpan>(Prism.PrismApplicationBase.Current, "hoteltimer", (s, d) =>
            {
                IsTimerShow = d.TotalSeconds > 1;
                if (!IsTimerShow)
                {
                    MessagingCenter.Unsubscribe<Application, TimeSpan>(Prism.PrismApplicationBase.Current, "hoteltimer");
                    Device.BeginInvokeOnMainThread(async() =>
                    {
                        await App.Current.MainPage.DisplayAlert("Waktu Habis", "Waktu pembayaran habis, silahkan melakukan pencarian hotel dari awal", "OK");
                        await App.Current.MainPage.Navigation.PopAsync();
                    });
                }
                // Only the Minutes and Seconds parts are shown, so 65 seconds reads 01:05 and
                // whole hours do not appear.
                TimerString = $"{d.Minutes.ToString("D2")}:{d.Seconds.ToString("D2")}";
            });

            // Countdown is read as minutes and seconds split at the colon, so "14:30" gives
            // 14*60+30 = 870 seconds. If either part fails to parse, App.HotelWaitingTs is left as
            // it was.
            var spliter = bookingDetails.Countdown.Split(':');
            if (Int32.TryParse(spliter[0], out var min) && Int32.TryParse(spliter[1], out var sec))
            {
                App.HotelWaitingTs = TimeSpan.FromSeconds(min * 60 + sec);
            }
        }
        
        public ICommand OnPaymentCommand
        {
            get
            {
                // A new Command is built on each get. On a non-200 status the loading indicator is
                // hidden and nothing else happens.
                return new Command(async(c) =>
                {
                    UserDialogs.Instance.ShowLoading("mohon tunggu...");
                    try
                    {
                    // The booking's Id is sent as the transaction reference, and the response's
                    // Details.Url is the page later opened for payment.
                    var r = await _api.CreateUriForPaymentHotel(new { PaymentGetwayId = 1, PaymentMethodId = 249, type = "hotel", TransactionRef = BookingDetail.Id }, Constants.Authorization);

                    UserDialogs.Instance.HideLoading();
                    if (r.Status.Code == 200)
                    {
                        if (!_result.Task.IsCompleted)
                        {
                            _result.SetResult(true);
                        }
                        // With the payment link the detail page stops the countdown, and this
                        // page's time-up goes with it.
                        MessagingCenter.Unsubscribe<Application, TimeSpan>(Prism.PrismApplicationBase.Current, "hoteltimer");

                        //try to remove all review/detail/room
                        Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                        {
                            // The stack is copied to a list first so pages can be removed while
                            // looping over it. "review" matches in any case, but "Detail" and
                            // "Kamar" match only as written. Returning false makes this run once,
                            // one second after it is scheduled.
                            var pages = App.Current.MainPage.Navigation.NavigationStack.ToList();
                            foreach(var page in pages)
                            {
                                if (page.Title != null && (page.Title.ToLower().Contains("review") || page.Title.Contains("Detail") || page.Title.Contains("Kamar")))
                                {
                                    App.Current.MainPage.Navigation.RemovePage(page);
                                }
                            }
                            return false;
                        });

                        // Waits for the web payment page to report back. The report page is pushed
                        // whatever the outcome, with an empty id when Id is null.
                        var isSuccess = await new GrassWebPaymentPage(r.Details.Url).WaitingForPayment(true);
                        System.Console.WriteLine("bayar: " + isSuccess);
                        await App.Current.MainPage.Navigation.PushAsync(new HotelReportDetailPage(BookingDetail.Id ?? ""));
                    }
                    }
                    catch (Exception exp)
                    {
                        // Failures from the call or the navigation are reported. The loading
                        // indicator is hidden here because the earlier hide may have been skipped,
                        // then the message is shown.
                        TordaVia.Utils.Utils.SendErrReport(exp);
                        UserDialogs.Instance.HideLoading();
                        await App.Current.MainPage.DisplayAlert("KESALAHAN", "Tidak dapat terhubung ke Internet. " + exp.Message, "OK");
                    }
                });
            }
        }

        public HotelDetailsRoot HotelDetail 
        { 
            get => _hoteldetail; 
            set
            {
                _hoteldetail = value;
                OnPropertyChanged();
            }
        }

        public HotelBookingDetails BookingDetail 
        { 
            get => _bookingDetail; 
            set
            {
                _bookingDetail = value;
                OnPropertyChanged();
            }
        }
        public List<HotelRoom> HotelRooms 
        { 
            get => _hotelRooms; 
            set
            {
                _hotelRooms = value;
                OnPropertyChanged();
            }
        }
        public HotelSearchQuery HotelQuery 
        { 
            get => _hotelQuery; 
            set 
            {
                _hotelQuery = value;
                OnPropertyChanged();
            }
        }

        public bool IsTimerShow
        {
            get => _isTimerShow;
            set
            {
                _isTimerShow = value;
                OnPropertyChanged();
            }
        }

        public string TimerString 
        { 
            get => _timerString; 
            set
            {
                _timerString = value;
                OnPropertyChanged();
            }
        }
    }
}
