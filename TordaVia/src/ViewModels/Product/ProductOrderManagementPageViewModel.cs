/*
 * Backs an order management screen by loading orders from the API, filtering them locally and
 * showing one order's detail with actions that depend on its status and sender role. A full list
 * comes from GetDataOrder (empty query), FetchData (a date range) or a list passed in by
 * navigation; each stores that list in __oridata and a copy in Orders. The filter command rebuilds
 * Orders from __oridata only. Selecting an order calls LoadDetailOrder, which fills OrderDetail
 * and derives the visibility flags. The resi, cancel, tracking, contact and map commands all read
 * OrderDetail, so a detail must have loaded first.
 */
using TordaVia.Models.APIModels.Product;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Views.Product;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Product
{
    public class ProductOrderManagementPageViewModel : BindableBase, INavigatedAware
    {

        private IPageDialogService _dialogService;
        private INavigationService _navigationService;
        private IGrassAPI _api;


        public ProductOrderManagementPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            // The Refit client is built here from Constants.API_ENDPOINT, not injected, and every
            // request also passes Constants.Authorization.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);

            // This runs as fire-and-forget, because GetDataOrder is async void. The constructor
            // returns before the list arrives, and IsBusy stays true until the request ends.
            GetDataOrder();
        }

        /// <summary>
        /// Loads the order list with an empty query object. On success it replaces both __oridata
        /// and Orders, which drops any filter applied earlier even though CurrentFilter is kept.
        /// Any exception, including one from reading the response, clears IsBusy and shows the
        /// message.
        /// </summary>
        private async void GetDataOrder()
        {
            try
            {
                IsBusy = true;
                ProductReportModel prmodel = await _api.GetStockiestOrders(new { }, Constants.Authorization);
                IsBusy = false;
                // __oridata holds the unfiltered list. OnFilterCommand always filters this list,
                // never Orders.
                __oridata = prmodel.Details;
                Orders = new ObservableCollection<OrderDetail>(__oridata);
            }
            catch (Exception e)
            {
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga. " + e.Message, "OK");
            }

        }

        private ObservableCollection<OrderDetail> _orders;
        public ObservableCollection<OrderDetail> Orders
        {
            get { return _orders; }
            set { _orders = value; OnPropertyChanged(nameof(Orders)); }
        }

        /// <summary>
        /// Does the same as GetDataOrder but sends both dates as d1 and d2 in yyyy-MM-dd form. Only
        /// the date part is sent, so a time of day is dropped. For example, 5 March 2024 at 14:30
        /// is sent as "2024-03-05".
        /// </summary>
        public async void FetchData(DateTime date1, DateTime date2)
        {
            try
            {
                IsBusy = true;
                ProductReportModel prmodel = await _api.GetStockiestOrders(new
                {
                    d1 = date1.ToString("yyyy-MM-dd"),
                    d2 = date2.ToString("yyyy-MM-dd")
                }, Constants.Authorization);
                IsBusy = false;
                __oridata = prmodel.Details;
                Orders = new ObservableCollection<OrderDetail>(__oridata);
            }
            catch (Exception e)
            {
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga. " + e.Message, "OK");
            }
        }

        /// <summary>
        /// Holds the detail of the selected order, set only by a successful LoadDetailOrder. The
        /// commands below use its Id, Address and the object itself.
        /// </summary>
        private OrderProductDetails _orderDetail;
        public OrderProductDetails OrderDetail
        {
            get { return _orderDetail; }
            set { _orderDetail = value; OnPropertyChanged(nameof(OrderDetail)); }
        }

        /// <summary>
        /// LoadDetailOrder sets this to true after it loads a detail. DismissDetailProduct sets it
        /// back to false, and so do the resi and cancel commands before they reload.
        /// </summary>
        private bool _isExpand = false;
        public bool IsExpand
        {
            get { return _isExpand; }
            set { _isExpand = value; OnPropertyChanged(nameof(IsExpand)); }
        }

        /// <summary>
        /// Starts as true so the busy state holds until the first list load ends, or until a
        /// navigated list arrives.
        /// </summary>
        private bool _isBusy = true;
        public bool IsBusy
        {
            get { return _isBusy; }
            set { _isBusy = value; OnPropertyChanged(nameof(IsBusy)); }
        }

        private bool _isAllowToCancel = false;
        public bool IsAllowToCancel
        {
            get { return _isAllowToCancel; }
            set { _isAllowToCancel = value; OnPropertyChanged(nameof(IsAllowToCancel)); }
        }

        private bool _hasTrackingAvb = false;
        public bool HasTrackingAvb
        {
            get { return _hasTrackingAvb; }
            set { _hasTrackingAvb = value; OnPropertyChanged(nameof(HasTrackingAvb)); }
        }

        private bool _IsAvbToInputResi = false;
        public bool IsAvbToInputResi
        {
            get { return _IsAvbToInputResi; }
            set { _IsAvbToInputResi = value; OnPropertyChanged(nameof(IsAvbToInputResi)); }
        }

        private bool _expeditionSectionVisible = false;
        public bool ExpeditionSectionVisible
        {
            get { return _expeditionSectionVisible; }
            set { _expeditionSectionVisible = value; OnPropertyChanged((nameof(ExpeditionSectionVisible))); }
        }

        private bool _resiSentButNoData = false;
        public bool ResiSentButNoData
        {
            get { return _resiSentButNoData; }
            set { _resiSentButNoData = value; OnPropertyChanged(nameof(ResiSentButNoData)); }
        }

        private bool _isAwbAvailable = false;
        public bool IsAwbAvailable
        {
            get { return _isAwbAvailable; }
            set { _isAwbAvailable = value; OnPropertyChanged(nameof(IsAwbAvailable)); }
        }

        private bool _isAvbToInputResiButNotSender = false;
        public bool IsAvbToInputResiButNotSender
        {
            get { return _isAvbToInputResiButNotSender; }
            set { _isAvbToInputResiButNotSender = value; OnPropertyChanged(nameof(IsAvbToInputResiButNotSender)); }
        }

        public ICommand DismissDetailProduct =>
            new Command(() =>
            {
                IsExpand = false;
            });


        /// <summary>
        /// Asks for a receipt number and posts it with the current order id. An empty value or
        /// BATAL does nothing. The loading overlay is hidden on both the success and the exception
        /// path.
        /// </summary>
        public ICommand InputResiCommand =>
            new Command(async () =>
            {
                var x = await Acr.UserDialogs.UserDialogs.Instance.PromptAsync("Masukan nomor resi dari ekspedisi pengiriman Anda.", "MASUKAN RESI", "SIMPAN", "BATAL");

                if (x.Ok && !string.IsNullOrEmpty(x.Value))
                {
                    Console.WriteLine("OK RESI: " + x.Value);

                    try
                    {
                        Acr.UserDialogs.UserDialogs.Instance.ShowLoading("mengirim...");

                        var response = await _api.SetStockiestOrderResi(new
                        {
                            trxId = OrderDetail.Id.ToString() ?? "",
                            awb = x.Value
                        }, Constants.Authorization);

                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                        if (response.Status.Code == 200)
                        {
                            // Message[0] is shown as the dialog text for both a success and a
                            // failure code.
                            await _dialogService.DisplayAlertAsync("KIRIM NOMOR RESI", response.Status.Message[0] ?? "", "OK");
                            // The detail is closed, then after one second LoadDetailOrder fetches
                            // it again and reopens it with flags for the new status. Last,
                            // GetDataOrder refreshes the list without being awaited.
                            IsExpand = false;
                            await Task.Delay(1000);
                            await LoadDetailOrder(OrderDetail.Id.ToString() ?? "");
                            GetDataOrder();
                        }
                        else
                        {
                            await _dialogService.DisplayAlertAsync("KESALAHAN", response.Status.Message[0] ?? "", "OK");
                        }


                    }
                    catch (Exception e)
                    {
                        Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                        // A message containing "the ssl", in any case, gets the connection text.
                        // Every other exception gets the general text with its message.
                        if (e.Message?.ToLower().Contains("the ssl") ?? false)
                        {
                            await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
                            return;
                        }

                        await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga. " + e.Message, "OK");
                    }
                }
            });

        /// <summary>
        /// Passes the whole current OrderDetail under the "data" key. The navigation call is not
        /// awaited, so its result and any error it reports go unobserved here.
        /// </summary>
        public ICommand GotoTrackingPage =>
            new Command(() =>
            {
                var para = new NavigationParameters();
                para.Add("data", OrderDetail);
                _navigationService.NavigateAsync("ProductTrackingPage", para);
            });

        /// <summary>
        /// Only an OrderDetail parameter loads a detail. Any other object, or null, does nothing.
        /// </summary>
        public ICommand OnOrderSelected =>
            new Command<object>(async x =>
            {
                if (x is OrderDetail od)
                {
                    await LoadDetailOrder(od.Id.ToString() ?? "");
                }
            });


        /// <summary>
        /// Keeps only the digits of the input and brings a local 08… number into the 628… form. The
        /// order matters: the first rule turns 628 into 08, and the second turns 08 back into 628.
        /// </summary>
        private string GetNumber(string input)
        {
            var num = new string(input.Where(c => char.IsDigit(c)).ToArray());
            Regex regex = new Regex("^628");
            // Worked example: "+62 812-345" keeps only digits, giving "62812345". A leading "628"
            // becomes "08", so "0812345", and then a leading "08" becomes "628", so "62812345".
            // Input "0812345" likewise ends as "62812345", so both local and international forms
            // leave as one digit string starting with 62.
            return new Regex("^08").Replace(regex.Replace(num, "08").Trim(), "628");

        }
        /// <summary>
        /// Builds the phone number before checking the parameter. A string "1" opens the dialer and
        /// shows any error it throws. Any other string opens a WhatsApp link for the normalised
        /// number. A parameter that is not a string does nothing.
        /// </summary>
        public ICommand TellBuyer =>
            new Command<object>(x =>
            {
                var phone = GetNumber(OrderDetail.Address.Phone);
                if (x is string xx)
                {
                    if (xx == "1")
                    {
                        try
                        {
                            PhoneDialer.Open(phone);
                        }
                        catch (Exception e)
                        {
                            // This alert is not awaited because the command body is synchronous.
                            _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat menelfon. " + e.Message, "OK");
                        }
                    }
                    else
                    {
                        Device.OpenUri(new System.Uri("https://api.whatsapp.com/send?phone=" + phone));
                    }

                }
            });

        public ICommand OnViewAddressOnMap =>
            new Command(() =>
            {
                // Sends the address detail text, or an empty string when it is null, to the
                // platform map service registered through DependencyService.
                DependencyService.Get<IMapsTool>().SearchMap(OrderDetail.Address.Detail ?? "", true, "Lokasi Pengiriman");
            });

        /// <summary>
        /// The popup gets the last filter so it can start from it. A null result, meaning no choice
        /// was made, leaves both Orders and CurrentFilter unchanged.
        /// </summary>
        public ICommand OnFilterCommand =>
            new Command(async () =>
            {
                var vm = new ProductOrderFilterPopup();
                var data = await vm.Filter(CurrentFilter);
                if (data != null)
                {
                    CurrentFilter = data;
                    Console.WriteLine("FILTER 1 ===== " + data.Filter1);
                    Console.WriteLine("FILTER 2 ===== " + data.Filter2);
                    // Filtering always starts again from the last full list loaded by GetDataOrder
                    // or FetchData, or passed in through navigation (none loaded: an empty one),
                    // never from the currently shown Orders. The two switches therefore stack, role
                    // first and then status, on that unfiltered source.
                    IEnumerable<OrderDetail> temp = __oridata ?? new List<OrderDetail>();
                    // Filter1 selects by IsSender. With 0 it keeps every value of zero or more,
                    // with 1 only senders and with 2 only IsSender 0. Any other value leaves the
                    // list as it is.
                    switch (data.Filter1)
                    {
                        case 0:
                            temp = temp.Where(x => x.IsSender >= 0);
                            break;
                        case 1:
                            temp = temp.Where(x => x.IsSender == 1);
                            break;
                        case 2:
                            temp = temp.Where(x => x.IsSender == 0);
                            break;
                        default:
                            break;
                    }
                    // Filter2 selects by status. With 0 it keeps any non-empty status and with 1
                    // only process-payment. With 2 it keeps the three middle states, with 3
                    // order-delivered and with 4 order-received. Example: Filter1 = 2 and Filter2
                    // = 1 keep orders that have IsSender 0 and status process-payment.
                    switch (data.Filter2)
                    {
                        case 0:
                            temp = temp.Where(x => x.Status.Length > 0);
                            break;
                        case 1:
                            temp = temp.Where(x => x.Status == "process-payment");
                            break;
                        case 2:
                            temp = temp.Where(x => (new List<string>() { "payment-success", "waiting-confirmation", "order-processes" }).IndexOf(x.Status) >= 0);
                            break;
                        case 3:
                            temp = temp.Where(x => x.Status == "order-delivered");
                            break;
                        case 4:
                            temp = temp.Where(x => x.Status == "order-received");
                            break;
                        default:
                            break;
                    }

                    // The LINQ chain runs here, when the new collection copies it, so each filter
                    // press builds a new collection.
                    Orders = new ObservableCollection<OrderDetail>(temp);
                }
            });

        /// <summary>
        /// Asks for confirmation first, and "Tidak" ends the command before any request. Unlike the
        /// resi command, it shows no loading overlay. A non-200 code shows Message[0] and leaves
        /// the detail open.
        /// </summary>
        public ICommand CancelOrderCommand =>
            new Command(async () =>
            {
                if (!(await _dialogService.DisplayAlertAsync("CANCEL ORDER", "Yakin ingin men-cancel orderan ini?", "Ya", "Tidak")))
                    return;
                try
                {
                    var response = await _api.SetStockiestOrderCancel(new { orderId = OrderDetail.Id.ToString() ?? "" }, Constants.Authorization);

                    if (response.Status.Code != 200)
                    {
                        await _dialogService.DisplayAlertAsync("KESALAHAN", response.Status.Message[0] ?? "", "OK");
                        return;
                    }

                    await _dialogService.DisplayAlertAsync("CANCEL ORDER", response.Status.Message[0] ?? "", "OK");
                    // After a success this follows the same close, reload and refresh order as the
                    // resi command, but with no one-second delay.
                    IsExpand = false;
                    await LoadDetailOrder(OrderDetail.Id.ToString() ?? "");
                    GetDataOrder();
                }
                catch (Exception e)
                {
                    if (e.Message?.ToLower().Contains("the ssl") ?? false)
                    {
                        await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
                        return;
                    }

                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga. " + e.Message, "OK");
                }

            });

        /// <summary>
        /// Stays null until the first filter is applied, and after that keeps the last filter
        /// picked in the popup.
        /// </summary>
        private OrderFilterModel CurrentFilter = null;
        private List<OrderDetail> __oridata = null;
        /// <summary>
        /// Fetches one order by id and, only when the response code is 200, replaces OrderDetail
        /// and all the flags. A failure code or an exception leaves the previous detail and flags
        /// as they were. The token source is created locally and its token is passed to the
        /// request.
        /// </summary>
        private async Task LoadDetailOrder(string trxid)
        {
            try
            {
                var tx = new CancellationTokenSource { };
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading("memuat...");
                var prmodel = await _api.GetStockiestDetailOrder(new { trxId = trxid ?? "" }, Constants.Authorization, tx.Token);
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                if (prmodel.Status.Code == 200)
                {
                    OrderDetail = prmodel.Details;

                    // The expedition section shows for order-processes, order-received and
                    // order-delivered, and for no earlier status.
                    ExpeditionSectionVisible = (new List<string>() { "order-processes", "order-received", "order-delivered" }).IndexOf(prmodel.Details.Status) >= 0;
                    HasTrackingAvb = prmodel.Details.Tracking != null;

                    // The sender role splits the order-processes case. IsSender 0 allows the resi
                    // input, and IsSender 1 sets the other flag. Example: status order-processes
                    // with IsSender 0 and null Tracking gives ExpeditionSectionVisible and
                    // IsAvbToInputResi true, and every other flag false.
                    IsAvbToInputResi = prmodel.Details.Status == "order-processes" && prmodel.Details.IsSender == 0;
                    IsAvbToInputResiButNotSender = prmodel.Details.Status == "order-processes" && prmodel.Details.IsSender == 1;
                    ResiSentButNoData = prmodel.Details.Status == "order-received" && prmodel.Details.Tracking == null;
                    // Cancelling is allowed only while the payment is in process and IsSender is
                    // 0.
                    IsAllowToCancel = prmodel.Details.Status == "process-payment" && prmodel.Details.IsSender == 0;
                    IsAwbAvailable = (prmodel.Details.Status == "order-delivered" || prmodel.Details.Status == "order-received");

                    // The detail is opened only on success. A failed load never changes IsExpand.
                    if (!this.IsExpand)
                        this.IsExpand = true;
                }
                else
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", prmodel.Status.Message[0] ?? "", "OK");
                }

            }
            catch (Exception e)
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                if (e.Message?.ToLower().Contains("the ssl") ?? false)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
                    return;
                }

                await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga. " + e.Message, "OK");
            }
        }

        /// <summary>
        /// Leaving the page needs no cleanup.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // A list passed in under "data" replaces the displayed orders and the unfiltered
            // source that filtering uses.
            var order = parameters.GetValue<List<OrderDetail>>("data");
            // With no list under "data", the list loaded by the constructor stays. When both
            // arrive, the one that sets Orders last is what shows.
            if (order != null)
            {
                __oridata = order;
                Orders = new ObservableCollection<OrderDetail>(order);
                // Cleared here because no request is made for a navigated list.
                IsBusy = false;
            }
        }
    }
}
