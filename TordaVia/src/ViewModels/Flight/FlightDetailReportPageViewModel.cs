/*
 * Drives a flight transaction detail screen: it fetches one report from the API, splits its
 * itineraries into departure and return lists, and turns payment and booking state into bindable
 * flags. GetReportDetail is the central loader. OnNavigatedTo calls it first, and the
 * cancel-booking, issue, payment and change-payment actions call it again after they change the
 * transaction on the server. While a booking is still unexpired, a one-second device timer keeps a
 * countdown label updated. Dispose turns that timer off and cancels the shared token used by most
 * API calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using TordaVia.Models;
using TordaVia.Models.APIModels;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Utils;
using TordaVia.Views.Flight;
using TordaVia.Views.Help;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Flight
{
    /// <summary>
    /// Prism view model that the page binds to; it receives navigation parameters through
    /// INavigatedAware and is torn down through IDisposable.
    /// </summary>
    public class FlightDetailReportPageViewModel : BindableBase, INavigatedAware, IDisposable
    {
        /// <summary>
        /// Navigation parameter keys read in OnNavigatedTo: the first carries a whole
        /// ReportTransaction, the second only its id as a string.
        /// </summary>
        public static readonly string REPORT_TRANSACTION = "report.trans";
        public static readonly string REPORT_TRANSACTION_ID = "report.trans.id";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        /// <summary>
        /// Refit client built once per view model against Constants.API_ENDPOINT; every server call
        /// in this class goes through it.
        /// </summary>
        private readonly IGrassAPI _api;
        /// <summary>
        /// Shared by the report, cancel-booking and issue calls, so one Cancel in Dispose aborts
        /// whichever of them is pending. Once cancelled, a CancellationTokenSource stays cancelled,
        /// so any later call passing this token is cancelled at once.
        /// </summary>
        private readonly CancellationTokenSource _ct;
        /// <summary>
        /// Holds the summary passed in by navigation until a load completes, then the freshly
        /// loaded transaction.
        /// </summary>
        private ReportTransaction _prevReport;
        private ReportTransaction _curTrans;
        /// <summary>
        /// Server clock value from the last successful load; it is also copied into Constants so
        /// other code can correct the local clock.
        /// </summary>
        private DateTime ServerTime;
        /// <summary>
        /// Read by every countdown timer on each tick; setting it false makes each running timer
        /// stop at its next tick.
        /// </summary>
        public bool IsTimerRunning = true;

        private bool _isReturnMode;
        private bool _IsWaitingPayment;
        private bool _isVaMethod;
        private bool _isHasAdminFee;
        private bool _isPaymentSuccess;
        private bool _isProccessPaymentShow;

        /// <summary>
        /// Begins with one placeholder itinerary whose price and commissions are zero, so bindings
        /// have an item before a load replaces the whole collection. _retInter below starts the
        /// same way.
        /// </summary>
        private ObservableCollection<ReportItinerary> _depInter = new ObservableCollection<ReportItinerary>()
        {
            new ReportItinerary()
            {
                TotalPrice = 0,
                Commission = new TransactionCommission()
                {
                    Member = 0,
                    Nrc = 0
                }
            }
        };

        private ObservableCollection<ReportItinerary> _retInter = new ObservableCollection<ReportItinerary>()
        {
            new ReportItinerary()
            {
                TotalPrice = 0,
                Commission = new TransactionCommission()
                {
                    Member = 0,
                    Nrc = 0
                }
            }
        };

        private string _timeleft = "...";
        private bool _timeleftVisible;
        private string _statusLabel;
        private Color _statusLabelColor;
        private bool _isBusy;
        private string _loadingTitle = "Memuat Detail Laporan";
        private bool _showReturnFare;
        private bool _showTfPayment;


        /// <summary>
        /// Sets IsBusy so the loading view shows until GetReportDetail clears it. Outside the
        /// designer the constructor does nothing else, and real data arrives through OnNavigatedTo.
        /// </summary>
        public FlightDetailReportPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            this._navigationService = navigationService;
            this._dialogService = dialogService;

            // The client is created here rather than injected, so each instance of this view model
            // gets its own.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            _ct = new CancellationTokenSource();

            IsBusy = true;
            if(DesignMode.IsDesignModeEnabled) {
                IsBusy = false;
                // In the designer only, an embedded sample report is deserialized and run through
                // the same itinerary split, countdown and status steps as a real load, so the page
                // can render without a network.
                FlightReportDetailModel detailreport = JsonConvert.DeserializeObject<FlightReportDetailModel>("{\n  \"status\": {\n    \"code\": 200,\n    \"confirm\": \"success\",\n    \"message\": [\n      \"Berhasil mendapatkan detail report\"\n    ]\n  },\n  \"details\": {\n    \"transactions\": {\n      \"id\": 1266327,\n      \"user_id\": 2,\n      \"buyer_id\": 220,\n      \"trip_type_id\": \"R\",\n      \"adt\": 2,\n      \"chd\": 1,\n      \"inf\": 0,\n      \"total_fare\": 7338000,\n      \"created_at\": \"2019-01-12 11:12:07\",\n      \"updated_at\": \"2019-01-12 11:12:18\",\n      \"international\": 0,\n      \"bookable\": 1,\n      \"expired\": \"2019-01-12 13:57:22\",\n      \"device\": \"android\",\n      \"status\": \"issued\",\n      \"origin\": \"CGK\",\n      \"destination\": \"DPS\",\n      \"airlines_code\": \"SJ\",\n      \"pnr\": \"ZXESNY\",\n      \"commission\": {\n        \"nrc\": 12000,\n        \"np\": 6,\n        \"fsb\": 85500,\n        \"member\": 85500\n      },\n      \"first_flight_number\": \"SJ272\",\n      \"buyer\": {\n        \"name\": \"DEMO USER\",\n        \"email\": \"demo.user@shop.example\",\n        \"phone\": \"08000000000\"\n      },\n      \"booking\": [\n        {\n          \"id\": 195,\n          \"airlines_transaction_id\": 1266327,\n          \"airlines_code\": \"SJ\",\n          \"origin\": \"CGK\",\n          \"destination\": \"DPS\",\n          \"paxpaid\": 3669000,\n          \"status\": \"issued\",\n          \"nta\": 3626500,\n          \"nra\": 50000,\n          \"segments\": 1,\n          \"pr\": 0,\n          \"departure_date\": \"2019-01-16\",\n          \"return_date\": \"1970-01-01\",\n          \"departure_etd\": \"2019-01-16 06:05\",\n          \"departure_eta\": \"2019-01-16 08:55\",\n          \"return_etd\": \"1970-01-01 07:00\",\n          \"return_eta\": \"1970-01-01 07:00\",\n          \"transaction_commission\": {\n            \"id\": 79,\n            \"airlines_booking_id\": 195,\n            \"nra\": 50000,\n            \"pusat\": 2500,\n            \"nrc\": 5000,\n            \"np\": \"2.50000\",\n            \"fsb\": 42500,\n            \"member\": 42500,\n            \"upline\": 0,\n            \"share\": 0,\n            \"created_at\": \"2019-01-12 11:12:18\",\n            \"updated_at\": \"2019-01-12 11:12:18\"\n          },\n          \"itineraries\": [\n            {\n              \"id\": 244,\n              \"airlines_booking_id\": 195,\n              \"pnr\": \"ZXESNY\",\n              \"depart_return_id\": \"d\",\n              \"leg\": 1,\n              \"flight_number\": \"SJ272\",\n              \"class\": \"L\",\n              \"std\": \"CGK\",\n              \"sta\": \"DPS\",\n              \"etd\": \"2019-01-16 06:05:00\",\n              \"eta\": \"2019-01-16 08:55:00\",\n              \"stop\": 0\n            }\n          ]\n        },\n        {\n          \"id\": 196,\n          \"airlines_transaction_id\": 1266327,\n          \"airlines_code\": \"JT\",\n          \"origin\": \"DPS\",\n          \"destination\": \"CGK\",\n          \"paxpaid\": 3669000,\n          \"status\": \"issued\",\n          \"nta\": 3626000,\n          \"nra\": 50000,\n          \"segments\": 1,\n          \"pr\": 0,\n          \"departure_date\": \"1970-01-01\",\n          \"return_date\": \"2019-01-19\",\n          \"departure_etd\": \"1970-01-01 07:00\",\n          \"departure_eta\": \"1970-01-01 07:00\",\n          \"return_etd\": \"2019-01-19 13:50\",\n          \"return_eta\": \"2019-01-19 14:40\",\n          \"transaction_commission\": {\n            \"id\": 80,\n            \"airlines_booking_id\": 196,\n            \"nra\": 50000,\n            \"pusat\": 0,\n            \"nrc\": 7000,\n            \"np\": \"3.50000\",\n            \"fsb\": 43000,\n            \"member\": 43000,\n            \"upline\": 0,\n            \"share\": 0,\n            \"created_at\": \"2019-01-12 11:12:18\",\n            \"updated_at\": \"2019-01-12 11:12:18\"\n          },\n          \"itineraries\": [\n            {\n              \"id\": 245,\n              \"airlines_booking_id\": 196,\n              \"pnr\": \"KTUHVR\",\n              \"depart_return_id\": \"r\",\n              \"leg\": 1,\n              \"flight_number\": \"JT41\",\n              \"class\": \"T\",\n              \"std\": \"DPS\",\n              \"sta\": \"CGK\",\n              \"etd\": \"2019-01-19 13:50:00\",\n              \"eta\": \"2019-01-19 14:40:00\",\n              \"stop\": 0\n            }\n          ]\n        }\n      ],\n      \"passengers\": [\n        {\n          \"id\": 213,\n          \"type\": \"adt\",\n          \"title\": \"MR\",\n          \"first_name\": \"Andi\",\n          \"last_name\": \"Andi\",\n          \"birth_date\": null,\n          \"national\": \"Indonesia\",\n          \"pivot\": {\n            \"airlines_transaction_id\": 1266327,\n            \"passenger_id\": 213,\n            \"departure_status\": \"refund-processed\",\n            \"return_status\": \"issued\",\n            \"departure_ticket\": \"9771071298353C1\",\n            \"return_ticket\": null\n          }\n        },\n        {\n          \"id\": 214,\n          \"type\": \"adt\",\n          \"title\": \"MRS\",\n          \"first_name\": \"Rina\",\n          \"last_name\": \"Rina\",\n          \"birth_date\": null,\n          \"national\": \"Indonesia\",\n          \"pivot\": {\n            \"airlines_transaction_id\": 1266327,\n            \"passenger_id\": 214,\n            \"departure_status\": \"issued\",\n            \"return_status\": \"refund-processed\",\n            \"departure_ticket\": null,\n            \"return_ticket\": \"9771071298353C3\"\n          }\n        },\n        {\n          \"id\": 215,\n          \"type\": \"chd\",\n          \"title\": \"MSTR\",\n          \"first_name\": \"Rina\",\n          \"last_name\": \"Andi\",\n          \"birth_date\": \"2015-01-12\",\n          \"national\": \"Indonesia\",\n          \"pivot\": {\n            \"airlines_transaction_id\": 1266327,\n            \"passenger_id\": 215,\n            \"departure_status\": \"issued\",\n            \"return_status\": \"issued\",\n            \"departure_ticket\": \"9771071298353C1\",\n            \"return_ticket\": \"9771071298353C2\"\n          }\n        }\n      ]\n    }\n  }\n}");

                CurrentTransaction = detailreport.Details.Transactions;
                var dep = new List<ReportItinerary>();
                var ret = new List<ReportItinerary>();
                // Each booking contributes the itineraries flagged "d" to the departure list; the
                // loop below does the same for "r". In the sample, the SJ booking yields one
                // departure leg and the JT booking one return leg.
                foreach (var x in CurrentTransaction.Booking.Select(x => x.Itineraries.Where(c => c.DepartReturnId.Equals("d"))))
                {
                    dep.AddRange(x);
                }
                foreach (var x in CurrentTransaction.Booking.Select(x => x.Itineraries.Where(c => c.DepartReturnId.Equals("r"))))
                {
                    ret.AddRange(x);
                }

                // Any return leg at all switches the page into round-trip layout.
                ReturnMode = ret.Count > 0;
                DepIter = new ObservableCollection<ReportItinerary>(dep);
                RetIter = new ObservableCollection<ReportItinerary>(ret);

                // A countdown is started only for a booking that has not expired; an issued or
                // expired transaction shows its status label alone.
                if(!CurrentTransaction.IsExpired && CurrentTransaction.IsBooking) {
                    Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                    {
                        var timeleft = (CurrentTransaction.Expired - Constants.DateNowJkt);
                        if(CurrentTransaction.IsExpired) {
                            TimeLeftVisible = false;
                            StatusLabel = CurrentTransaction.StatusLabel;
                            StatusLabelColor = CurrentTransaction.StatusLabelColor;
                            return false;
                        } 
                        // This designer-only format keeps days separate, so 1 day 2 h 3 min 4 s
                        // shows as "1:2:3:4" with no zero padding.
                        TimeLeftBooking = $"{timeleft.Days}:{timeleft.Hours}:{timeleft.Minutes}:{timeleft.Seconds}";
                        return IsTimerRunning;
                    });
                    TimeLeftVisible = true;
                }

                StatusLabel = CurrentTransaction.StatusLabel;
                StatusLabelColor = CurrentTransaction.StatusLabelColor;
            }
        }

        /// <summary>
        /// A new Command is built on each get. The parameter is the tapped itinerary; any other
        /// type is ignored.
        /// </summary>
        public ICommand OnBagDetailClicked {
            get {
                return new Command((x) =>
                {
                    var itinerer = x as ReportItinerary;
                    if(itinerer != null) {
                        if(itinerer.HasBag) {
                            // One line per bag, such as "NAME → 20Kg", joined by newlines. The
                            // alert title combines origin, destination and flight number, for
                            // example "BAGASI CGK - DPS (SJ272)". The alert is not awaited.
                            var messageBaggages = string.Join("\n", itinerer.Baggages.Select(p => (p.Fullname + " → " + p.Weight.ToString() + "Kg")));
                            _dialogService.DisplayAlertAsync("BAGASI " + itinerer.Std + " - " + itinerer.Sta + " ("+ itinerer.FlightNumber +")", messageBaggages, "OK");
                        }
                        Console.WriteLine(">> "+JsonConvert.SerializeObject(itinerer));
                    }
                });

            }
        }

        /// <summary>
        /// Nothing is done when leaving the page; cleanup happens in Dispose.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public ObservableCollection<ReportItinerary> DepIter
        {
            get => _depInter;
            set => SetProperty(ref _depInter, value);
        }

        public ObservableCollection<ReportItinerary> RetIter
        {
            get => _retInter;
            set => SetProperty(ref _retInter, value);
        }

        /// <summary>
        /// Bound by the view while the full report is still loading, then replaced by the loaded
        /// transaction.
        /// </summary>
        public ReportTransaction PrevReport
        {
            get { return _prevReport; }
            set => SetProperty(ref _prevReport, value);
        }

        /// <summary>
        /// Source for every action below: each one reads its Id, and the countdown timers read its
        /// expiry on every tick.
        /// </summary>
        public ReportTransaction CurrentTransaction
        {
            get { return _curTrans; }
            set => SetProperty(ref _curTrans, value);
        }

        public bool ReturnMode
        {
            get { return _isReturnMode; }
            set => SetProperty(ref _isReturnMode, value);
        }

        public bool IsWaitingPayment
        {
            get { return _IsWaitingPayment; }
            set => SetProperty(ref _IsWaitingPayment, value);
        }

        public bool IsVaMethod
        {
            get { return _isVaMethod; }
            set => SetProperty(ref _isVaMethod, value);
        }

        public bool IsHasAdminFee
        {
            get { return _isHasAdminFee; }
            set => SetProperty(ref _isHasAdminFee, value);
        }

        public bool IsPaymentSuccess
        {
            get { return _isPaymentSuccess; }
            set => SetProperty(ref _isPaymentSuccess, value);
        }

        public bool IsProccessPaymentShow
        {
            get => _isProccessPaymentShow;
            set => SetProperty(ref _isProccessPaymentShow, value);
        }

        public string TimeLeftBooking
        {
            get { return _timeleft; }
            set => SetProperty(ref _timeleft, value);
        }

        public bool TimeLeftVisible
        {
            get { return _timeleftVisible; }
            set => SetProperty(ref _timeleftVisible, value);
        }

        public string StatusLabel
        {
            get { return _statusLabel; }
            set => SetProperty(ref _statusLabel, value);
        }

        public Color StatusLabelColor
        {
            get { return _statusLabelColor; }
            set => SetProperty(ref _statusLabelColor, value);
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set => SetProperty(ref _isBusy, value);
        }

        public string LoadingTitle
        {
            get { return _loadingTitle; }
            set => SetProperty(ref _loadingTitle, value);
        }

        public bool ShowReturnFare
        {
            get => _showReturnFare;
            set => SetProperty(ref _showReturnFare, value);
        }

        public bool ShowTfPayment
        {
            get => _showTfPayment;
            set => SetProperty(ref _showTfPayment, value);
        }

        /// <summary>
        /// Lets the user pick whether the e-ticket PDF shows prices, then pushes the PDF viewer
        /// directly onto the Xamarin.Forms navigation stack instead of going through the Prism
        /// navigation service.
        /// </summary>
        public ICommand ShareTicketAction {
            get {
                return new Command(async () =>
                {
                    var action = await _dialogService.DisplayActionSheetAsync("Tampilan Harga", null, "Batal", new string[]{
                    "Tampilkan Harga",
                    "Tanpa Harga"
                });
                    // A dismissed sheet (null) or the cancel button leaves without opening
                    // anything.
                    if(action == null || action.Equals("Batal")) {
                        return;
                    }
                    // The choice becomes a query suffix: "Tampilkan Harga" gives "?f=1", and
                    // "Tanpa Harga" gives "?f=0".
                    var isShowPrice = action.StartsWith("Tampilkan", StringComparison.Ordinal) ? "?f=1" : "?f=0";
                    var pdfviewer = new PDFViewerPage();
                    pdfviewer.LoadById(CurrentTransaction.Id.ToString(), PDFViewerPage.ReceiptType.AIRLINE, "Flight e-Ticket", isShowPrice);

                    await Application.Current.MainPage.Navigation.PushAsync(pdfviewer);
                });
            }
        }

        private DelegateCommand _refundAction;

        /// <summary>
        /// The command is created on first access and then cached, so bindings always see the same
        /// instance. The other DelegateCommand properties work the same way.
        /// </summary>
        public DelegateCommand RefundAction =>
            _refundAction ?? (_refundAction = new DelegateCommand(OnRefundActionExecuted));

        /// <summary>
        /// Opens the refund request page in refund mode (true) with empty flight-number strings,
        /// then tells it which directions may be refunded.
        /// </summary>
        async void OnRefundActionExecuted()
        {
            // A direction can be refunded only if none of its flight numbers starts with "qz"
            // ignoring case. For example, "QZ7510" disables departure refunds, while a null number
            // counts as "" and does not.
            var depRefundEnable = !DepIter.Any(x => (x.FlightNumber??"").ToLower().StartsWith("qz", StringComparison.Ordinal));
            var retRefundEnable = !RetIter.Any(x => (x.FlightNumber ?? "").ToLower().StartsWith("qz", StringComparison.Ordinal));

            var refundpage = new FlightRefundRequestPage(CurrentTransaction, true, "", "");
            await Application.Current.MainPage.Navigation.PushAsync(refundpage);

            // These setters run after the push has completed, on the page instance that is already
            // shown.
            refundpage.setDepRefundEnable(depRefundEnable).setRetRefundEnable(retRefundEnable);
        }

        private DelegateCommand _rebookAction;

        public DelegateCommand RebookAction =>
         _rebookAction ?? (_rebookAction = new DelegateCommand(OnRebookActionExecuted));

        /// <summary>
        /// Opens the same request page in rebook mode (false), passing each direction's flight
        /// numbers comma-joined, for example "SJ272" and "JT41", or "GA1,GA2" for two legs.
        /// </summary>
        private async void OnRebookActionExecuted()
        {
            var depFlightNo = string.Join(",", DepIter.Select(x => x.FlightNumber));
            // A null return list becomes an empty string, so the request page always receives a
            // string.
            var retFlightNo = RetIter != null ? string.Join(",", RetIter.Select(x => x.FlightNumber)) : "";

            await Application.Current.MainPage.Navigation.PushAsync(new FlightRefundRequestPage(CurrentTransaction, false, depFlightNo, retFlightNo));
        }

        private DelegateCommand _onCancelBooking;
        public DelegateCommand OnCancelBooking => _onCancelBooking ?? (_onCancelBooking = new DelegateCommand(OnOnCancelBookingExecuted));

        /// <summary>
        /// Asks for confirmation, then asks the server to cancel the booking. On success it shows
        /// the server's message and reloads the report so status, flags and countdown reflect the
        /// cancellation.
        /// </summary>
        private async void OnOnCancelBookingExecuted()
        {
            // DisplayAlertAsync with two buttons returns true only for the accept button ("YA");
            // any other answer stops here before any request is sent.
            if(!await _dialogService.DisplayAlertAsync("CANCEL BOOKING", "Yakin ingin membatalkan booking? langkah ini tidak bisa diurungkan", "YA", "Tidak")) {
                return;
            }

            var param = new Dictionary<string, string>();
            param.Add("client_id", Constants.ClientId);
            param.Add("transaction_id", CurrentTransaction.Id.ToString());

            DependencyService.Get<IMessage>().Show("Membatalkan Booking...");

            try {
                // The progress message is hidden on both the success and the exception path, so it
                // never stays on screen after the call returns.
                var res = await _api.FlightCancelBooking(param, Constants.Authorization, _ct.Token);
                DependencyService.Get<IMessage>().Hide();
                Console.WriteLine("CANCELBOOK: "+JsonConvert.SerializeObject(res));
                // A 200 shows Details.ErrorMsg as the confirmation text. Any other code shows the
                // first status message and skips the reload.
                if (res.Status.Code == 200) {
                    await _dialogService.DisplayAlertAsync("CANCEL BOOKING", res.Details.ErrorMsg ?? "", "OK");
                    GetReportDetail(CurrentTransaction.Id.ToString());
                } else {
                    await _dialogService.DisplayAlertAsync("GAGAL CANCEL BOOKING", res.Status.Message[0] ?? "", "OK");
                }
            } catch (Exception e) {
                Utils.Utils.SendErrReport(e);
                DependencyService.Get<IMessage>().Hide();
                // An exception whose message mentions "the ssl" is treated as a connectivity
                // failure and shown as a network hint rather than raw text.
                if (e.Message?.ToLower().Contains("the ssl")??false) {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
                } else if(e is ApiException) {
                    try {
                        // An API error body is parsed as the cancel response to get its message.
                        // If parsing fails, the inner catch falls back to the HTTP status code.
                        var err = ((ApiException)e).GetContentAs<FlightCancelBooking>();
                        await _dialogService.DisplayAlertAsync("KESALAHAN", err.Details.ErrorMsg ?? "", "OK");
                    } catch (Exception) {
                        await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga, errcode: " + ((ApiException)e).StatusCode.ToString(), "OK");

                    }

                } else {
                    
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga, errcode: " + e.Message, "OK");
                }
            }
        }

        public ICommand OnContinuePayment {
            get {
                return new Command(() =>
                {
                    DoContinuePayment();
                });
            }
        }

        /// <summary>
        /// Asks the server for a payment URL, opens it in the web payment page, and waits for the
        /// result. The defaults fit the Continue Payment button; fromCancelPayment forces a reload
        /// even when the payment page reports no success.
        /// </summary>
        private async void DoContinuePayment(GrassPaymentMethod grassPayment = null, bool fromCancelPayment = false)
        {
            UserDialogs.Instance.ShowLoading("Memuat...");
            try {
                var payment = await _api.CreateUriForPayment(new { type = 1, client_id = Constants.ClientId, transaction_id = CurrentTransaction.Id.ToString() }, Constants.Authorization);
                UserDialogs.Instance.HideLoading();
                // A 404 means no PIN is set. The user is sent to PIN setup, and once setup
                // succeeds the whole method runs again with the same arguments; if setup is
                // abandoned, nothing else happens.
                if(payment.Status.Code == 404) {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Anda belum mengatur PIN, mohon atur PIN terlebih dahulu untuk keamanan transaksi Anda.", "ATUR PIN");
                    var pinok = await PinDialogView.DoSetupPin(null, false, true);
                    if(!pinok) {
                        return;
                    } else {
                        DoContinuePayment(grassPayment, fromCancelPayment);
                        return;
                    }
                }
                // Any other non-200 code shows the first message, or an empty text when the list
                // is null or empty.
                if (payment.Status.Code != 200) {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", payment.Status.Message?.FirstOrDefault() ?? "", "OK");
                    return;
                }
                var grassWebPaymentPage = new GrassWebPaymentPage(payment.Details.Url);
                // Waits until the web payment page finishes. The report is reloaded after a
                // successful payment, or always when coming from a payment-method change, so the
                // screen leaves the cancelled payment's state.
                var res = await grassWebPaymentPage.WaitingForPayment(true);
                if(fromCancelPayment || res) {
                    GetReportDetail(CurrentTransaction.Id.ToString());
                }
            } catch (Exception) {
                UserDialogs.Instance.HideLoading();
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat melanjutkan transaksi. Harap coba lagi ", "OK");
            }
        }

        /// <summary>
        /// Cancels the current payment method, then re-reads the report to confirm the
        /// cancellation. The alert text and the cancel request both read CurrentPayment, so the
        /// command is meant only for a transaction that still has a payment.
        /// </summary>
        public ICommand OnChangePayment {
            get {
                return new Command(async () =>
                {
                    if(!await _dialogService.DisplayAlertAsync("Konfirmasi", "Pembayaran dengan "+CurrentPayment.Name+" akan dibatalkan. Yakin ingin mengganti metode pembayaran?", "Ya", "Tidak")) {
                        return;
                    }
                    try {
                        DependencyService.Get<IMessage>().Show("Memproses...");
                        await Task.Delay(600);
                        var cancelmodel = new
                        {
                            client_id = Constants.ClientId,
                            transaction_id = CurrentTransaction.Id.ToString(),
                            payment_service_id = CurrentPayment.PaymentServiceId ?? "",
                            service_id = CurrentPayment.ServiceId ?? ""
                        };
                        // Null payment and service ids are sent as empty strings.
                        var res = await _api.CancelPayment(cancelmodel, Constants.Authorization);

                        var param = new Dictionary<string, string>();
                        param.Add("client_id", Constants.ClientId);
                        param.Add("transaction_id", CurrentTransaction.Id.ToString());
                        var detailreport = await _api.GetFlightReportDetail(param, Constants.Authorization, _ct.Token);
                        DependencyService.Get<IMessage>().Hide();
                        // The change succeeded only if the transaction is still a booking and no
                        // longer has a payment. In that case payment restarts with
                        // fromCancelPayment = true, so the report reloads even if the user leaves
                        // the new payment page without paying.
                        if(detailreport.Details.Transactions.IsBooking && detailreport.Details.Transactions.Payment == null) {
                            DoContinuePayment(null, true);
                            return;
                        }

                        // Reaching this line means the payment survived the cancel request; the
                        // cancel response's first message is added to the contact-support text.
                        await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat mengganti metode pembayaran, silahkan hubungi CS kami. " + res.Status.Message[0], "OK");

                    } catch (Exception) {
                        DependencyService.Get<IMessage>().Hide();
                        await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat mengganti metode pembayaran, silahkan hubungi CS kami", "OK");
                    }
                });
            }
        }


        private DelegateCommand _onBookingIssued;
        public DelegateCommand OnBookingIssued => _onBookingIssued ?? (_onBookingIssued = new DelegateCommand(OnOnBookingIssuedExecuted));

        /// <summary>
        /// Confirms, then asks the server to issue the booking. On success IsBusy covers the page
        /// until the reload started by GetReportDetail clears it.
        /// </summary>
        private async void OnOnBookingIssuedExecuted()
        {
            if(!await _dialogService.DisplayAlertAsync("ISSUED BOOKING", "Lanjutkan issued booking?", "Ya", "Tidak")) {
                return;
            }

            DependencyService.Get<IMessage>().Show("Memproses Issued...");
            var param = new Dictionary<string, string>();
            param.Add("client_id", Constants.ClientId);
            param.Add("transaction_id", CurrentTransaction.Id.ToString());
            try {
                var res = await _api.FlightIssued(param, Constants.Authorization, _ct.Token);
                DependencyService.Get<IMessage>().Hide();
                if(res.Status.Code != 200) {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                } else {
                    IsBusy = true;
                    GetReportDetail(CurrentTransaction.Id.ToString());
                }
            } catch (ApiException e) {
                Utils.Utils.SendErrReport(e);
                DependencyService.Get<IMessage>().Hide();
                IsBusy = false;
                Console.WriteLine("API ERROR: " + e.Content);
                await _dialogService.DisplayAlertAsync("KESALAHAN", e.Content ?? "", "OK");
            } catch (TaskCanceledException) {
                DependencyService.Get<IMessage>().Hide();
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. Periksa koneksi internet dan coba lagi.", "OK");
            } catch (HttpRequestException e) {
                Utils.Utils.SendErrReport(e);
                DependencyService.Get<IMessage>().Hide();
                IsBusy = false;
                Console.WriteLine("HTTP ERROR: " + e.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + e.Message, "OK");
            } catch (WebException e) {
                Utils.Utils.SendErrReport(e);
                DependencyService.Get<IMessage>().Hide();
                IsBusy = false;
                Console.WriteLine("HTTP ERROR: " + e.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + e.Message, "OK");
            }
        }

        /// <summary>
        /// A full ReportTransaction takes priority over a bare id. When one is passed, it is shown
        /// as PrevReport right away while the detail loads.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var transReport = parameters.GetValue<ReportTransaction>(REPORT_TRANSACTION);
            var transReportId = parameters.GetValue<string>(REPORT_TRANSACTION_ID);
            if(transReport != null) {
                PrevReport = transReport;
                GetReportDetail(transReport.Id.ToString());
            }else if(transReportId != null) {
                GetReportDetail(transReportId);
            }
            Console.WriteLine("Getting Report detail for " + transReportId);
        }

        public ReportPayment CurrentPayment
        {
            get { return _currentPayment; }
            set => SetProperty(ref _currentPayment, value);
        }

        private ReportPayment _currentPayment;

        /// <summary>
        /// Loads the report for one transaction id and rebuilds all view state from it. IsBusy is
        /// always cleared at the end. A non-200 status or any exception (other than the SSL case)
        /// shows an alert and navigates back. The method is async void, so callers do not wait for
        /// it; their own code continues at once.
        /// </summary>
        public async void GetReportDetail(string report_id)
        {

            var param = new Dictionary<string, string>();
            param.Add("client_id", Constants.ClientId);
            param.Add("transaction_id", report_id);
            try {
                var detailreport = await _api.GetFlightReportDetail(param, Constants.Authorization, _ct.Token);
                Console.WriteLine("REPORT DETAIL: "+JsonConvert.SerializeObject(detailreport));
                // A non-200 status leaves the screen instead of showing a half-filled page.
                if(detailreport.Status.Code != 200) {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal mendapatkan detail, "+detailreport.Status.Message[0], "OK");
                    IsBusy = false;
                    await _navigationService.GoBackAsync();
                    return;
                }
                CurrentTransaction = detailreport.Details.Transactions;
                ServerTime = CurrentTransaction.ServerTime;
                // The offset is server minus local time. For example, a server time of 10:00:05
                // against a device time of 10:00:00 stores +5 s in global Constants for other
                // screens to use.
                Constants.ServerLocalTimeDiff = ServerTime - DateTime.Now;
                Constants.ServerTime = ServerTime;

                var ret = new List<ReportItinerary>();
                var dep = new List<ReportItinerary>();
                // Same direction split as the designer path: "d" itineraries from every booking go
                // to departures and "r" itineraries to returns.
                foreach (var x in CurrentTransaction.Booking.Select(x => x.Itineraries.Where(c => c.DepartReturnId.Equals("d"))))
                {
                    dep.AddRange(x);
                }
                foreach(var x in CurrentTransaction.Booking.Select(x => x.Itineraries.Where(c => c.DepartReturnId.Equals("r")))) {
                    ret.AddRange(x);
                }
                CurrentPayment = CurrentTransaction.Payment;
                // The payment status is matched by substring, so any status containing "waiting"
                // counts. An expired booking or a missing payment never counts as waiting.
                IsWaitingPayment = CurrentTransaction.IsBooking && !CurrentTransaction.IsExpired && CurrentTransaction.Payment != null && CurrentTransaction.Payment.Status.Contains("waiting");
                IsPaymentSuccess = CurrentTransaction.Payment != null && CurrentTransaction.Payment.Status.Equals("payment-success");
                ShowTfPayment = CurrentTransaction.Payment != null && CurrentTransaction.Payment.Bank != null;

                // Both flags depend on IsWaitingPayment, so Payment is known to be non-null before
                // its fields are read. A virtual-account method is one whose service id starts
                // with "va_".
                IsVaMethod = IsWaitingPayment && CurrentTransaction.Payment.PaymentServiceId.StartsWith("va_");
                IsHasAdminFee = IsWaitingPayment && CurrentTransaction.Payment.Admin > 0;

                ReturnMode = ret.Count > 0;
                DepIter = new ObservableCollection<ReportItinerary>(dep);
                RetIter = new ObservableCollection<ReportItinerary>(ret);
                PrevReport = detailreport.Details.Transactions;
                // The separate return fare appears only when the round trip spans more than one
                // booking, as with the sample's SJ and JT bookings. A single booking holding both
                // directions keeps ReturnMode on but hides it.
                ShowReturnFare = ReturnMode && CurrentTransaction.Booking.Count > 1;

                // Each load of an active booking starts another one-second timer. Each timer reads
                // CurrentTransaction on every tick, so after a reload it counts down against the
                // newest expiry. It stops when the transaction reports expired, when
                // IsTimerRunning is false, or never otherwise.
                if(!CurrentTransaction.IsExpired && CurrentTransaction.IsBooking) {
                    Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                    {
                        var timeleft = (CurrentTransaction.Expired - Constants.DateNowJkt);
                        // At expiry the countdown hides and the status label is refreshed, because
                        // the model's expired state changes without a reload.
                        if(CurrentTransaction.IsExpired) {
                            TimeLeftVisible = false;
                            StatusLabel = CurrentTransaction.StatusLabel;
                            StatusLabelColor = CurrentTransaction.StatusLabelColor;
                            return false;
                        }
                        // Days are folded into hours with no zero padding, so 1 day 2 h 3 min 4 s
                        // shows as "26:3:4".
                        TimeLeftBooking = $"{(timeleft.Days*24)+ timeleft.Hours}:{timeleft.Minutes}:{timeleft.Seconds}";
                        return IsTimerRunning;
                    });
                    TimeLeftVisible = true;
                } else {
                    TimeLeftVisible = false;
                }

                StatusLabel = CurrentTransaction.StatusLabel;
                StatusLabelColor = CurrentTransaction.StatusLabelColor;
                // The process-payment button appears only while the countdown runs and no payment
                // is pending.
                IsProccessPaymentShow = !IsWaitingPayment && TimeLeftVisible;
                IsBusy = false;
            } catch (Exception e) {
                IsBusy = false;

                Utils.Utils.SendErrReport(e);
                // An SSL message is treated as a network problem; this branch returns without
                // navigating back, so the page stays open.
                if(e.Message?.ToLower().Contains("the ssl") ?? false) {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
                    return;
                } else if(e is ApiException) {
                    try {

                        // The API error body is parsed as a report response for its first message.
                        // If that parse itself fails with an SSL message, the method also returns
                        // early, without navigating back.
                        var err = ((ApiException)e).GetContentAs<FlightReportDetailModel>();
                        await _dialogService.DisplayAlertAsync("KESALAHAN", err.Status.Message[0] ?? "", "OK");
                    } catch (Exception exp) {
                        if (exp.Message?.ToLower().Contains("the ssl") ?? false) {
                            await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
                            return;
                        } else {
                            await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga, errcode: " + ((ApiException)e).StatusCode.ToString(), "OK");
                        }

                    }
                } else {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal memuat detail laporan, "+e.Message, "OK");
                }
                // Every other failure path ends by leaving the page, because nothing valid was
                // loaded.
                await _navigationService.GoBackAsync();
                Console.WriteLine("GAGAL GET REPORT: "+e.Message);
            }
        }

        /// <summary>
        /// Stops all countdown timers at their next tick and cancels pending calls that use the
        /// shared token. The payment-URL and cancel-payment calls do not take the token, so this
        /// does not cancel them.
        /// </summary>
        public void Dispose()
        {
            IsTimerRunning = false;
            _ct.Cancel();
        }
    }
}
