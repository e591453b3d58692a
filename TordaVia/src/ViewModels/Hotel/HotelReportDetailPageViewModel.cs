/*
 * View model for the detail page of one hotel booking report. Navigation supplies a transaction
 * id, and LoadDetailReport fetches that transaction through the Refit API client. The result is
 * stored in CurrentTransaction, and a set of visibility flags is derived from its status and
 * payment, which the bound page reads. A booking that is still unpaid starts a once-a-second
 * countdown to its expiry time, which reloads the report when it runs out. Commands let the user
 * view the voucher PDF, continue to the web payment page, or cancel the current payment method and
 * start payment again.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Models.APIModels.Hotel;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Utils;
using TordaVia.Views.Help;
using Newtonsoft.Json;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Hotel
{
    /// <summary>
    /// Implements INavigatedAware so that Prism calls OnNavigatedTo with the navigation parameters,
    /// which is where loading begins.
    /// </summary>
    public class HotelReportDetailPageViewModel : BindableBase, INavigatedAware
    {
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IGrassAPI _api;
        private bool _isBusy;
        /// <summary>
        /// Holds the cancellation source of the latest detail request; each LoadDetailReport call
        /// cancels the previous one before replacing it.
        /// </summary>
        private CancellationTokenSource _ct;
        private string _timeLeft;

        private bool _isNoteVisible;
        private bool _isVoucherVisible;

        /// <summary>
        /// Navigation parameter key under which callers pass the transaction id as a string.
        /// </summary>
        public static readonly string HOTEL_TRANS_ID = "hotel.trans.id";

        public HotelReportDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            // IsBusy starts true, so the page shows as loading until a request finishes or fails.
            IsBusy = true;
            // Refit builds the IGrassAPI implementation at runtime from the interface's
            // attributes, using the configured endpoint as its base address.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            // In the designer no navigation happens, so sample JSON is deserialized to give the
            // bound page something to render.
            if (DesignMode.IsDesignModeEnabled)
            {
                IsBusy = false;
                HotelTransDetailModel report = JsonConvert.DeserializeObject<HotelTransDetailModel>(
                    "{    \"status\": {        \"code\": 200,        \"confirm\": \"success\",        \"message\": [            \"Berhasil mendapatkan detail report\"        ]    },    \"details\": {        \"transactions\": {            \"id\": 1526141,            \"created_at\": \"2018-09-20 13:49:01\",            \"updated_at\": \"2018-09-20 13:49:02\",            \"checkin\": \"2018-11-01\",            \"checkout\": \"2018-11-02\",            \"adt\": 3,            \"chd\": 1,            \"inf\": 0,            \"room\": 1,            \"total_fare\": 670000,            \"nta\": 630000,            \"nra\": 30000,            \"pr\": 0,            \"status\": \"process\",            \"device\": \"android\",            \"hotel_name\": \"Prama Grand Preanger\",            \"commission\": {                \"nra\": 30000,                \"pusat\": 10000,                \"nrc\": 10000,                \"np\": \"0.00000\",                \"fsb\": 10000,                \"member\": 10000,                \"share\": 0,                \"upline\": 0            },            \"hotel_rooms\": [                {                    \"name\": \"SUPERIOR\",                    \"bed\": \"Single\",                    \"board\": \"Bed and Breakfast\"                },{                    \"name\": \"JUNIOR\",                    \"bed\": \"Double\",                    \"board\": \"Bed and Lunch\"                },{                    \"name\": \"PRIORITY\",                    \"bed\": \"Single\",                    \"board\": \"Bed and Breakfast + Spa\"                }            ],            \"hotel_guest\": {                \"title\": \"MR\",                \"name\": \"Budi Santoso\",                \"type\": \"adt\",                \"phone\": \"08000000001\"            },            \"guest_note\": null,            \"voucher\": {                \"transaction_number\": \"HTL180920350151\",                \"res\": \"DEQGKDISBNA7WH\",                \"voucher\": \"VBMA1608235\"            }        }    }}");
                CurrentTransaction = report.Details.Transactions;
            }
        }

        /// <summary>
        /// Glyph text bound to the share control; LoadDetailReport keeps it only for issued
        /// transactions and blanks it otherwise.
        /// </summary>
        private string _shareTitle = "\uf496";

        public string ShareTitle
        {
            get => _shareTitle;
            set
            {
                _shareTitle = value;
                OnPropertyChanged(nameof(ShareTitle));
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        /// <summary>
        /// Each read of this property returns a new Command that wraps ShowHotelVoucher.
        /// </summary>
        public ICommand DownloadVoucherCommand
        {
            get
            {
                return new Command(async () => { await ShowHotelVoucher(); });
            }
        }

        public string TimeLeft
        {
            get => _timeLeft;
            set
            {
                _timeLeft = value;
                OnPropertyChanged(nameof(TimeLeft));
            }
        }

        public bool IsNoteVisible
        {
            get => _isNoteVisible;
            set
            {
                _isNoteVisible = value;
                OnPropertyChanged(nameof(IsNoteVisible));
            }
        }

        public bool IsVoucherVisible
        {
            get => _isVoucherVisible;
            set
            {
                _isVoucherVisible = value;
                OnPropertyChanged(nameof(IsVoucherVisible));
            }
        }

        /// <summary>
        /// async void so it can be called fire-and-forget from navigation, the countdown timer and
        /// the payment commands. A call made while an earlier one is still awaiting cancels that
        /// earlier request, so only the newest result updates the page.
        /// </summary>
        public async void LoadDetailReport(string id)
        {
            if (_ct != null)
            {
                _ct.Cancel();
            }

            _ct = new CancellationTokenSource();

            IsBusy = true;
            try
            {
                var q = new { client_id = Constants.ClientId, transaction_id = id };
                Console.WriteLine("LOADING DETAIL: " + JsonConvert.SerializeObject(q));
                var res = await _api.GetHotelReportDetail(q, Constants.Authorization, _ct.Token);

                // Busy is cleared as soon as a response arrives, before the status is checked, so
                // the error path does not leave the indicator spinning.
                IsBusy = false;
                // Any status code other than 200 shows the first server message and leaves the
                // page.
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    await _navigationService.GoBackAsync();
                    return;
                }

                CurrentTransaction = res.Details.Transactions;
                // Every flag below comes from the fresh transaction. For example, status "booking"
                // with a payment whose Bank is set, Admin is 5000 and PaymentServiceId is "va_x"
                // gives voucher visible, admin fee shown, transfer info shown, waiting payment
                // true, process-payment button hidden and VA method true.
                IsVoucherVisible = CurrentTransaction.Status == "booking" || CurrentTransaction.Status == "issued";
                IsNoteVisible = CurrentTransaction.GuestNote != null && !string.IsNullOrEmpty(CurrentTransaction.GuestNote.note);
                
                ShareTitle = CurrentTransaction.Status == "issued" ? "\uf496" : "";

                // IsHasAdminFee is assigned only when a payment exists; otherwise it keeps
                // whatever value it had before.
                if (CurrentTransaction.Payment!=null)
                {
                    IsHasAdminFee = CurrentTransaction.Payment.Admin > 0 && CurrentTransaction.Status == "booking";
                }
                CurrentPayment = CurrentTransaction.Payment;
                
                ShowTfPayment = CurrentTransaction.Payment!=null && CurrentTransaction.Payment.Bank != null;
                IsWaitingPayment = CurrentTransaction.Payment!=null && CurrentTransaction.Status == "booking";
                // A booking with no payment attached yet shows the button that starts payment,
                // which is the case OnContinuePayment handles.
                IsProccessPaymentShow = CurrentTransaction.Status == "booking" && CurrentTransaction.Payment == null;
                // The && short-circuits, so the prefix check runs only when IsWaitingPayment is
                // true, and that requires Payment to be non-null.
                IsVaMethod = this.IsWaitingPayment && CurrentTransaction.Payment.PaymentServiceId.StartsWith("va_");

                // The countdown reads CurrentTransaction, so it has to run after the transaction
                // has been assigned above.
                StartCountdown();

                IsHotelVoucherDownloadAvailable = CurrentTransaction.Status == "issued";
            }
            catch (ApiException exp)
            {
                TordaVia.Utils.Utils.SendErrReport(exp);
                IsBusy = false;
                Console.WriteLine("API ERROR: "+exp.Content);
                await _dialogService.DisplayAlertAsync("KESALAHAN", exp.Content ?? "", "OK");
                await _navigationService.GoBackAsync();   
            }
            catch (TaskCanceledException)
            {
                IsBusy = false;
            }
            catch (System.Net.Http.HttpRequestException exp)
            {
                TordaVia.Utils.Utils.SendErrReport(exp);
                IsBusy = false;
                Console.WriteLine("HTTP ERROR: "+exp.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + exp.Message, "OK");
                await _navigationService.GoBackAsync();                
            }            
            catch (System.Net.WebException exp)
            {
                TordaVia.Utils.Utils.SendErrReport(exp);
                IsBusy = false;
                Console.WriteLine("HTTP ERROR: "+exp.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + exp.Message, "OK");
                await _navigationService.GoBackAsync();                
            }
        }

        /// <summary>
        /// Asks whether prices should appear on the voucher, then opens the voucher PDF for the
        /// current transaction in a viewer page.
        /// </summary>
        private async Task ShowHotelVoucher()
        {
            string price_opt = await _dialogService.DisplayActionSheetAsync("Tampilan Harga", null, "Batal", "Tampilkan Harga", "Tanpa Harga");
            // The sheet returns null when dismissed and the cancel text when cancel is tapped;
            // both stop here.
            if (price_opt == null || price_opt.Equals("Batal")) return;
            bool show_price = false;
            if (price_opt.StartsWith("Tampilkan", StringComparison.Ordinal))
            {
                show_price = true;
            }

            // The choice travels to the PDF request as a query string flag: 1 shows prices and 0
            // hides them.
            string qs = show_price ? "?f=1" : "?f=0";
            
            var pdfPage = new PDFViewerPage();
            pdfPage.LoadById(this.CurrentTransaction.Id.ToString() ?? "", PDFViewerPage.ReceiptType.HOTEL, "Voucher Hotel", qs);
            
            // The viewer page is pushed through the application's main page navigation, not
            // through the Prism navigation service.
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(pdfPage);            
        }

        private bool _isTimerVisible;

        public bool IsTimerVisible
        {
            get => _isTimerVisible;
            set
            {
                _isTimerVisible = value;
                OnPropertyChanged(nameof(IsTimerVisible));
            }
        }

        /// <summary>
        /// The device clock is corrected by the server's clock, so the countdown follows server
        /// time. For example, if the server reports 10:00:00 while the device shows 09:58:00, the
        /// offset is +2 minutes. With expiry at 10:30:00 the first tick shows "00:30:00".
        /// </summary>
        private void StartCountdown()
        {
            TimeSpan difftime = CurrentTransaction.ServerTime - DateTime.Now;
            var now = DateTime.Now + difftime;
            if (CurrentTransaction.Expired > now && CurrentTransaction.Status == "booking")
            {
                // Device.StartTimer keeps calling the callback on the UI thread while it returns
                // true; returning expTimer stops the timer once expiry is reached.
                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    now = DateTime.Now + difftime;
                    var diff = CurrentTransaction.Expired - now;
                    // Only the Hours, Minutes and Seconds components of the TimeSpan are
                    // formatted, each padded to two digits.
                    TimeLeft = diff.Hours.ToString("D2") + ":" +
                               diff.Minutes.ToString("D2") + ":" +
                               diff.Seconds.ToString("D2");
                    var expTimer = CurrentTransaction.Expired > now;
                    // On expiry the timer hides itself and reloads the report, so the status
                    // change made by the server after expiry is shown.
                    if (!expTimer)
                    {
                        TimeLeft = "";
                        IsTimerVisible = false;
                        LoadDetailReport(CurrentTransaction.Id.ToString()??"");
                    }
                    else
                    {
                        IsTimerVisible = true;
                    }

                    return expTimer;
                });
            }
            else
            {
                // Transactions that are not bookings, or that have already expired, show a dash
                // and no timer.
                TimeLeft = "-";
                IsTimerVisible = false;
            }
        }

        /// <summary>
        /// The command parameter selects a mode. Mode 5, which OnChangePayment passes, reloads the
        /// report after the payment page closes even if the payment did not report success.
        /// </summary>
        public ICommand OnContinuePayment
        {
            get
            {
                return new Command(async c =>
                {
                    int mode = 0;
                    if (c is int) mode = (int) c;
                    
                    // A loading overlay stays up during the API call and is hidden on both the
                    // success and the exception path.
                    UserDialogs.Instance.ShowLoading("mohon tunggu...");
                    
                    try
                    {
                        // Asks the server for a payment URL for this transaction, using fixed
                        // payment type and service values.
                        var res = await _api.CreateUriForPaymentHotel(
                            new { payment_type = 1, payment_service_id = 249, product = "hotel", transaction_id = CurrentTransaction.Id },
                            Constants.Authorization);
                        
                        UserDialogs.Instance.HideLoading();
                        if (res.Status.Code == 200)
                        {
                            var wbPay = new GrassWebPaymentPage(res.Details.Url);
                            // Waits until the web payment page reports whether the payment
                            // finished.
                            var isSuccess = await wbPay.WaitingForPayment(true);
                            Console.WriteLine("bayar: "+isSuccess);
                            // Without mode 5, the report is reloaded only after a successful
                            // payment; otherwise the page keeps its current state.
                            if (mode == 5 || isSuccess)
                            {
                                LoadDetailReport(this.CurrentTransaction.Id.ToString()??"");                            
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        // Any failure, including a network error, is reported and shown as a
                        // connection message; the page stays open.
                        TordaVia.Utils.Utils.SendErrReport(exp);
                        UserDialogs.Instance.HideLoading();
                        await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + exp.Message, "OK");
                    }
                });
            }
        }

        /// <summary>
        /// Cancels the current payment method after confirmation, refetches the transaction and, if
        /// it is back to an unpaid booking, reopens payment through OnContinuePayment.
        /// </summary>
        public ICommand OnChangePayment
        {
            get
            {
                return new Command(async (c) =>
                {
                    var res = await _dialogService.DisplayAlertAsync("Konfirmasi", "Pembayaran dengan " + CurrentPayment.Name + " akan dibatalkan. Yakin ingin mengganti metode pembayaran?", "Ya", "Tidak");
                    // Answering "Tidak" returns false, and nothing is cancelled.
                    if (!res) return;
                    try
                    {
                        DependencyService.Get<IMessage>().Show("Memproses...");
                        // A short fixed delay follows the message display and comes before the
                        // cancel request.
                        await Task.Delay(600);
                        var res1 = await _api.CancelPayment(
                            new
                            {
                                client_id = Constants.ClientId,
                                transaction_id = this.CurrentTransaction.Id.ToString()??"",
                                payment_service_id = this.CurrentPayment.PaymentServiceId??"",
                                service_id = this.CurrentPayment.ServiceId??""
                            }, 
                            Constants.Authorization);
                        // The refetch uses a dictionary query and the token of the last
                        // LoadDetailReport call; its result is checked here and is not stored in
                        // CurrentTransaction.
                        Dictionary<string, string> q1 = new Dictionary<string, string>();
                        q1.Add("client_id", Constants.ClientId);
                        q1.Add("transaction_id", CurrentTransaction.Id.ToString()??"");
                        HotelTransDetailModel report = await _api.GetHotelReportDetail(q1, Constants.Authorization, _ct.Token);
                        DependencyService.Get<IMessage>().Hide();
                        // Only a booking with no payment attached counts as a successful cancel;
                        // any other state shows the first message from the cancel response.
                        if (report.Details.Transactions.Status == "booking" && 
                            report.Details.Transactions.Payment == null)
                        {
                            // Mode 5 makes the payment flow reload the report afterwards whatever
                            // the payment result.
                            OnContinuePayment.Execute(5);
                        }
                        else
                        {
                            await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat mengganti metode pembayaran, silahkan hubungi CS kami. " + res1.Status.Message[0], "OK");                            
                        } 
                    }
                    catch (Exception)
                    {
                        DependencyService.Get<IMessage>().Hide();
                        await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat mengganti metode pembayaran, silahkan hubungi CS kami", "OK");                        
                    }
                });
            }
        }

        private bool _isVaMethod;

        public bool IsVaMethod
        {
            get => _isVaMethod;
            set
            {
                _isVaMethod = value; 
                OnPropertyChanged(nameof(IsVaMethod));
            }
        }

        private bool _showTfPayment;

        public bool ShowTfPayment
        {
            get => _showTfPayment;
            set
            {
                _showTfPayment = value;
                OnPropertyChanged(nameof(ShowTfPayment));
            }
        }

        private bool _isWaitingPayment;

        public bool IsWaitingPayment
        {
            get => _isWaitingPayment;
            set
            {
                _isWaitingPayment = value;
                OnPropertyChanged(nameof(IsWaitingPayment));
            }
        }

        private bool _isProccessPaymentShow;

        public bool IsProccessPaymentShow
        {
            get => _isProccessPaymentShow;
            set
            {
                _isProccessPaymentShow = value;
                OnPropertyChanged(nameof(IsProccessPaymentShow));
            }
        }

        /// <summary>
        /// Most derived flags and every command read this object; LoadDetailReport replaces it as a
        /// whole on each successful load.
        /// </summary>
        private HotelReportTransactions _curtrans;

        public HotelReportTransactions CurrentTransaction
        {
            get => _curtrans;
            set => SetProperty(ref _curtrans, value);
        }

        /// <summary>
        /// Copy of CurrentTransaction.Payment that OnChangePayment uses for the method name and the
        /// ids sent in the cancel request; it is null when the transaction has no payment.
        /// </summary>
        private ReportPayment _currentPayment;

        public ReportPayment CurrentPayment
        {
            get => _currentPayment;
            set
            {
                _currentPayment = value; 
                OnPropertyChanged(nameof(CurrentPayment));
            }
        }

        private bool _isHasAdminFee;

        public bool IsHasAdminFee
        {
            get => _isHasAdminFee;
            set
            {
                _isHasAdminFee = value; 
                OnPropertyChanged(nameof(IsHasAdminFee));
            }
        }

        /// <summary>
        /// True only for issued transactions, and set at the end of a successful load.
        /// </summary>
        private bool _isHotelVoucherDownloadAvailable;

        public bool IsHotelVoucherDownloadAvailable
        {
            get => _isHotelVoucherDownloadAvailable;
            set => SetProperty(ref _isHotelVoucherDownloadAvailable, value);
        }

        /// <summary>
        /// Nothing is released when leaving the page; a running countdown continues until it
        /// expires.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }


        /// <summary>
        /// When the id parameter is absent, no load starts and IsBusy stays at its constructor
        /// value of true.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var transId = parameters.GetValue<string>(HOTEL_TRANS_ID);
            if (transId != null) this.LoadDetailReport(transId);
        }
    }
}
