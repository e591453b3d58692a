/*
 * Shows one product order and handles its payment, cancellation, tracking, sharing and member-data
 * correction. OnNavigatedTo stores the order id from TRANS_KEY in _id and loads the order. Every
 * action then sends _id, and most reload the order afterwards. The display properties are computed
 * from OrderDetail on each read, and the OrderDetail setter raises change notifications for all of
 * them. Pay is driven by the server's status. A PIN request opens a PIN dialog, and a missing PIN
 * opens PIN setup; either can lead to calling Pay again. Success opens the payment web page and
 * then reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Models.APIModels.Product;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Views.Help;
using TordaVia.Views.Product;
using Xamarin.Essentials;

namespace TordaVia.ViewModels.Product
{
    /// <summary>
    /// One order of the buyer ("Detail Transaksi", navigation key TRANS_KEY: the order id): its lines, totals,
    /// payment and shipping. An order waiting for payment is paid (again) from here or cancelled; a sent one is
    /// tracked.
    /// </summary>
    public class ProductReportDetailPageViewModel : BindableBase, INavigatedAware
    {
        public static string TRANS_KEY = "product.report.transaction";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        /// <summary>
        /// The order id, set from navigation and sent with every request on this page. It stays 0
        /// until OnNavigatedTo finds the key.
        /// </summary>
        private long _id;
        private OrderProductDetails _orderDetail;
        private bool _isBusy;
        private string _loadingTitle;
        /// <summary>
        /// Bound inputs for the held-order form, which SendFormCommand sends as typed.
        /// </summary>
        private string _formEmail;
        private string _formPhone;

        public ProductReportDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
        }

        public OrderProductDetails OrderDetail
        {
            get => _orderDetail;
            set
            {
                SetProperty(ref _orderDetail, value);
                // The computed properties below have no backing fields. Each one must be listed
                // here, or the view keeps its old value after a reload. A new derived property
                // must be added to this list.
                foreach (var name in new[] { nameof(CurrentPayment), nameof(IsWaitingPayment), nameof(ShowActionButton), nameof(IsAllowSelectPayment),
                    nameof(IsPickup), nameof(PackageStatus), nameof(IsTrackingAvailable), nameof(TimeLeft), nameof(IsHasAdminFee), nameof(IsVaMethod),
                    nameof(ShowTfPayment), nameof(ProductCount), nameof(TotalProductPrice), nameof(IshasCommission), nameof(IsOrderHold) })
                    OnPropertyChanged(name);
            }
        }

        public ReportPayment CurrentPayment => OrderDetail?.Payment;

        /// <summary>
        /// Only the status string "process-payment" counts as waiting. ShowActionButton and
        /// IsAllowSelectPayment both follow this one check.
        /// </summary>
        public bool IsWaitingPayment => OrderDetail?.Status == "process-payment";

        public bool ShowActionButton => IsWaitingPayment;

        public bool IsAllowSelectPayment => IsWaitingPayment;

        /// <summary>
        /// The server marks a pickup with the integer 1.
        /// </summary>
        public bool IsPickup => OrderDetail?.is_pickup == 1;

        /// <summary>
        /// The parcel's last step, or the order's stage while there is none (a pickup: ready at the office).
        /// </summary>
        public string PackageStatus
        {
            get
            {
                if (OrderDetail == null)
                    return "";
                // A pickup in "order-processes" shows the office name. Otherwise the latest
                // tracking status is used, or the order's status label when there is no tracking.
                if (IsPickup && OrderDetail.Status == "order-processes")
                    return "Siap diambil di " + OrderDetail.Address?.Name;
                return OrderDetail.Tracking?.Status ?? OrderDetail.StatusLabel;
            }
        }

        public bool IsTrackingAvailable => OrderDetail?.Tracking != null;

        /// <summary>
        /// What is left of the time to pay, by the server's clock, e.g. "23 jam 59 menit".
        /// </summary>
        public string TimeLeft
        {
            get
            {
                // An expiry of DateTime.MinValue gives empty text.
                if (OrderDetail == null || OrderDetail.Expired == DateTime.MinValue)
                    return "";
                // Measured against the server time in the response, not the device clock, so the
                // value stays the same until the order is reloaded. Example: an expiry 25.5 hours
                // after server time gives TotalHours 25 and Minutes 30, shown as "25 jam 30
                // menit".
                var left = OrderDetail.Expired - OrderDetail.ServerTime.DateTime;
                return left <= TimeSpan.Zero ? "habis" : $"{(int)left.TotalHours} jam {left.Minutes} menit";
            }
        }

        public bool IsHasAdminFee => CurrentPayment?.Admin > 0;

        public bool IsVaMethod => CurrentPayment?.PaymentServiceId == "va";

        public bool ShowTfPayment => CurrentPayment?.Bank != null;

        /// <summary>
        /// Sums the quantities of all lines. The result is 0 when there is no order or there are no
        /// lines.
        /// </summary>
        public long ProductCount => OrderDetail?.OrderDetails?.Sum(x => x.Quantity) ?? 0;

        /// <summary>
        /// Quantity times unit price over all lines, as a double. For example, 2 x 10000 + 1 x 5000
        /// gives 25000.
        /// </summary>
        public double TotalProductPrice => OrderDetail?.OrderDetails?.Sum(x => x.Quantity * x.Price) ?? 0;

        public bool IshasCommission => CurrentPayment?.Commission > 0;

        /// <summary>
        /// An upgrade order held for wrong member data (its email or phone).
        /// </summary>
        public bool IsOrderHold => OrderDetail?.Member != null && (OrderDetail.Member.ErrorEmail == 1 || OrderDetail.Member.ErrorPhone == 1);

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public string LoadingTitle
        {
            get => _loadingTitle;
            set => SetProperty(ref _loadingTitle, value);
        }

        public string FormEmail
        {
            get => _formEmail;
            set => SetProperty(ref _formEmail, value);
        }

        public string FormPhone
        {
            get => _formPhone;
            set => SetProperty(ref _formPhone, value);
        }

        /// <summary>
        /// Returns a Task, unlike the other loaders shown here, so Pay and the commands can await
        /// the refresh. A failed load leaves OrderDetail unchanged.
        /// </summary>
        async Task LoadDetail()
        {
            try
            {
                LoadingTitle = "Memuat transaksi";
                IsBusy = true;
                var res = await _api.GetProductReportDetail(new { transaction_id = _id }, Constants.Authorization, CancellationToken.None);
                IsBusy = false;
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    return;
                }
                OrderDetail = res.Details;
            }
            catch (Exception e)
            {
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga. " + e.Message + ". Coba lagi", "OK");
            }
        }

        /// <summary>
        /// Asks for the order's payment: method null pays from the deposit (with the PIN; the gateway's page when the
        /// deposit is short), "gateway" on the gateway's page. The page opened, the order is loaded again.
        /// </summary>
        async void Pay(string method, string pin = null)
        {
            // mobile is always 1. method and pin are added only when given, so a retry with a PIN
            // keeps the same method.
            var body = new Dictionary<string, object> { { "client_id", Constants.ClientId }, { "transaction_id", _id }, { "mobile", 1 } };
            if (method != null)
                body["method"] = method;
            if (pin != null)
                body["pin"] = pin;
            PaymentUrisResponse res;
            try
            {
                LoadingTitle = "Memproses pembayaran";
                IsBusy = true;
                res = await _api.CreateOrderProductUrl(body, Constants.Authorization, CancellationToken.None);
                IsBusy = false;
            }
            catch (Exception e)
            {
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga. " + e.Message + ". Coba lagi", "OK");
                return;
            }
            // 405 leads to the PIN dialog. If any message contains "salah", the first message is
            // shown first. A non-empty PIN marks the dialog authorised and calls Pay again with
            // the same method and that PIN, so another 405 comes back to this branch.
            if (res.Status.Code == 405)
            {
                if (res.Status.Message.Any(c => (c ?? "").ToLower().Contains("salah")))
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                var pinV = new PinDialogView();
                pinV.AuthCallback += (s, e) =>
                {
                    // An empty PIN is ignored and nothing is sent.
                    if (string.IsNullOrEmpty(e.Pin))
                        return;
                    e.PinDialog.SetAuthStatus(true);
                    Pay(method, e.Pin);
                };
                pinV.Show(false);
                return;
            }
            // 404 shows a notice and opens PIN setup. Only if setup reports success does Pay run
            // again, without a PIN.
            if (res.Status.Code == 404)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Anda belum mengatur PIN, mohon atur PIN terlebih dahulu untuk keamanan transaksi Anda.", "ATUR PIN");
                if (await PinDialogView.DoSetupPin(null, false, true, null))
                    Pay(method);
                return;
            }
            if (res.Status.Code != 200)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                return;
            }
            // Waits for the payment web page, then reloads so the status, payment and time left
            // show the outcome.
            await new GrassWebPaymentPage(res.Details.Url).WaitingForPayment(false);
            await LoadDetail();
        }

        /// <summary>
        /// These command properties build a new command on every read. No method means the deposit
        /// path, which may ask for the PIN.
        /// </summary>
        public ICommand OnContinuePayment => new DelegateCommand(() => Pay(null));

        public ICommand OnChangePayment => new DelegateCommand(() => Pay("gateway"));

        /// <summary>
        /// Cancelling needs confirmation first. The raw HTTP reply decides the alert title, and the
        /// first message in its JSON body is shown either way before the reload.
        /// </summary>
        public ICommand OnCancelOrder => new DelegateCommand(async () =>
        {
            if (!await _dialogService.DisplayAlertAsync("CANCEL ORDER", "Yakin ingin membatalkan pesanan ini?", "Ya", "Tidak"))
                return;
            try
            {
                HttpResponseMessage res = await _api.CancelOrderProduct(new { transaction_id = _id }, Constants.Authorization, CancellationToken.None);
                // A body that is not valid JSON throws into the catch, and a null result shows an
                // empty message.
                var body = JsonConvert.DeserializeObject<ProductReportDetailModel>(await res.Content.ReadAsStringAsync());
                await _dialogService.DisplayAlertAsync(res.IsSuccessStatusCode ? "CANCEL ORDER" : "KESALAHAN", body?.Status?.Message?.FirstOrDefault() ?? "", "OK");
                await LoadDetail();
            }
            catch (Exception e)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga. " + e.Message + ". Coba lagi", "OK");
            }
        });

        /// <summary>
        /// Passes the whole loaded order under the key "data".
        /// </summary>
        public ICommand GotoTracking => new DelegateCommand(async () =>
            await _navigationService.NavigateAsync("ProductTrackingPage", new NavigationParameters { { "data", OrderDetail } }));

        /// <summary>
        /// Opens the line's product page; its result is not used here.
        /// </summary>
        public ICommand GotoProductDetail => new DelegateCommand<ProductDetailOrderDetail>(async line =>
            await new ProductDetailWebPage(line.ProductDetail.Id.ToString()).View());

        public ICommand ShareAction => new DelegateCommand(async () =>
        {
            if (OrderDetail == null)
                return;
            var lines = string.Join("\n", OrderDetail.OrderDetails.Select(x => x.Quantity + " x " + x.ProductDetail.Name));
            // For example, order 12 with 2 x Tea gives "Pesanan #12 (label)", then "2 x Tea", then
            // "Total IDR 150,000". The #,0 format groups thousands using the current culture.
            await Share.RequestAsync($"Pesanan #{OrderDetail.Id} ({OrderDetail.StatusLabel})\n{lines}\nTotal IDR {OrderDetail.TotalPayment:#,0}", "Detail Transaksi");
        });

        /// <summary>
        /// Sends the corrected member data of a held upgrade order.
        /// </summary>
        public ICommand SendFormCommand => new DelegateCommand(async () =>
        {
            try
            {
                // Sends the form fields as typed. Only a 200 reply reloads the order.
                var res = await _api.OrderFormConfirm(new { transaction_id = _id, email = FormEmail, phone = FormPhone }, Constants.Authorization);
                await _dialogService.DisplayAlertAsync(res.Status.Code == 200 ? "UPGRADE" : "KESALAHAN", res.Status.Message[0] ?? "", "OK");
                if (res.Status.Code == 200)
                    await LoadDetail();
            }
            catch (Exception e)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga. " + e.Message + ". Coba lagi", "OK");
            }
        });

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// This is async void to fit the navigation interface; LoadDetail handles its own errors.
        /// </summary>
        public async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Without TRANS_KEY nothing loads, and _id keeps its previous value.
            if (parameters.ContainsKey(TRANS_KEY))
            {
                _id = parameters.GetValue<long>(TRANS_KEY);
                await LoadDetail();
            }
        }
    }
}
