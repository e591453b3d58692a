/*
 * Loads a user's PPOB purchase report from the REST API and exposes it, sorted newest first, for a
 * list page with a date-range filter, pull-to-refresh and tap-through to a transaction detail
 * page. Navigating in with a non-zero bill type creates a timer and first fetches the latest
 * transactions without dates. Once both date pickers have fired a change, each further change
 * restarts that timer, whose callback fetches the report for the chosen range. Every fetch cancels
 * the request before it and drives IsBusy and IsNoData for the view.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Linq;
using TordaVia.Models.APIModels.PPOB;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Utils;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;

namespace TordaVia.ViewModels.PPOB
{
    /// <summary>
    /// Prism view model; it reacts to navigation through INavigatedAware and publishes property
    /// changes through BindableBase.SetProperty.
    /// </summary>
    public class PurchaseHistoryPageViewModel : BindableBase, INavigatedAware
    {
        #region Variables
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        /// <summary>
        /// Replaced on every load; only the newest request keeps a live token, because the one
        /// before is cancelled first.
        /// </summary>
        private System.Threading.CancellationTokenSource _ct;

        private bool _isBusy;
        private bool _isNoData;

        private DateTime _formDateFrom;
        private DateTime _formDateTo;

        private DateTime _maxStartDate;
        private DateTime _minStartDate;

        private DateTime _maxEndDate;
        private DateTime _minEndDate;

        private DelegateCommand _onRefresh;
        private DelegateCommand<PulsaReportDetail> _transcClicked;

        private DelegateCommand<object> _startDateChanged;
        private DelegateCommand<object> _endDateChanged;

        private ObservableCollection<PulsaReportDetail> _pulsaReports;
        /// <summary>
        /// Stays null until OnNavigatedTo gets a non-zero bill type, so the date handlers can reach
        /// it only after that.
        /// </summary>
        private StoppableTimer _st;
        #endregion

        /// <summary>
        /// Navigation parameter key callers use to pass the bill type as an int.
        /// </summary>
        public static readonly string BILL_TYPE = "bill.type";

        public PurchaseHistoryPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            this._navigationService = navigationService;
            this._dialogService = dialogService;

            // Refit builds the IGrassAPI client from the interface's attributes against the
            // configured endpoint.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);

            // The list starts in the busy state; outside design mode it stays busy until the first
            // load in OnNavigatedTo finishes.
            IsBusy = true;

            if (DesignMode.IsDesignModeEnabled)
            {
                // Sample report JSON that only feeds the XAML designer preview; at runtime this
                // branch is skipped.
                var json = "{    \"status\": {        \"code\": 200,        \"confirm\": \"success\",        \"message\": [            \"Berhasil mendapatkan report\"        ]    },    \"details\": [        {            \"id\": 2,            \"sip_service_id\": 135,            \"number\": \"081200000001\",            \"qty\": 1,            \"nta\": 5900,            \"nra\": 500,            \"pr\": 0,            \"paxpaid\": 6400,            \"markup\": 0,            \"status\": \"PENDING\",            \"created_at\": \"2018-09-09 11:13:35\",            \"updated_at\": \"2018-09-09 11:13:35\",            \"device\": \"android\",            \"product_name\": \"XL Voucher Rp 5.000\",            \"commission\": {                \"nra\": 500,                \"pusat\": 275,                \"nrc\": 0,                \"fsb\": 0,                \"member\": 200,                \"upline\": 0,                \"share\": 0            },            \"sip_service\": {                \"id\": 135,                \"name\": \"XL Voucher Rp 5.000\",                \"code\": \"BX5\"            }        },        {            \"id\": 3,            \"sip_service_id\": 200,            \"number\": \"081200000002\",            \"qty\": 1,            \"nta\": 5600,            \"nra\": 500,            \"pr\": 0,            \"paxpaid\": 6100,            \"markup\": 0,            \"status\": \"PENDING\",            \"created_at\": \"2018-09-10 22:31:14\",            \"updated_at\": \"2018-09-10 22:31:14\",            \"device\": \"android\",            \"product_name\": \"Three Rp 5.000\",            \"commission\": {                \"nra\": 500,                \"pusat\": 275,                \"nrc\": 0,                \"fsb\": 0,                \"member\": 200,                \"upline\": 0,                \"share\": 0            },            \"sip_service\": {                \"id\": 200,                \"name\": \"Three Rp 5.000\",                \"code\": \"BT5\"            }        },        {            \"id\": 4,            \"sip_service_id\": 234,            \"number\": \"081200000003\",            \"qty\": 1,            \"nta\": 97300,            \"nra\": 1600,            \"pr\": 0,            \"paxpaid\": 98900,            \"markup\": 0,            \"status\": \"PENDING\",            \"created_at\": \"2018-09-11 11:19:52\",            \"updated_at\": \"2018-09-11 11:19:52\",            \"device\": \"android\",            \"product_name\": \"Simpati Voucher Rp 100.000\",            \"commission\": {                \"nra\": 1600,                \"pusat\": 550,                \"nrc\": 0,                \"fsb\": 0,                \"member\": 1000,                \"upline\": 0,                \"share\": 0            },            \"sip_service\": {                \"id\": 234,                \"name\": \"Simpati Voucher Rp 100.000\",                \"code\": \"BS100\"            }        },        {            \"id\": 5,            \"sip_service_id\": 200,            \"number\": \"081200000004\",            \"qty\": 1,            \"nta\": 5600,            \"nra\": 500,            \"pr\": 0,            \"paxpaid\": 6100,            \"markup\": 0,            \"status\": \"PENDING\",            \"created_at\": \"2018-09-11 12:17:36\",            \"updated_at\": \"2018-09-11 12:17:36\",            \"device\": \"android\",            \"product_name\": \"Three Rp 5.000\",            \"commission\": {                \"nra\": 500,                \"pusat\": 275,                \"nrc\": 0,                \"fsb\": 0,                \"member\": 200,                \"upline\": 0,                \"share\": 0            },            \"sip_service\": {                \"id\": 200,                \"name\": \"Three Rp 5.000\",                \"code\": \"BT5\"            }        }    ]}"; ;
                var history = JsonConvert.DeserializeObject<PulsaReportModel>(json);

                PulsaReports = new ObservableCollection<PulsaReportDetail>(history.Details);

                IsBusy = false;
            }

            // Both form dates start at tomorrow, so the pickers open on one day and a range only
            // exists after the user moves them.
            FormDateTo = DateTime.Now.AddDays(1);
            FormDateFrom = DateTime.Now.AddDays(1);

            MaxStartDate = DateTime.Now.AddDays(1);
        }

        async void LoadTranscReports(bool lasttrans = false)
        {
            // Cancelling the earlier request stops its result from overwriting a newer one when
            // refresh or the timer fire quickly.
            if (_ct != null)
                _ct.Cancel();
            _ct = new System.Threading.CancellationTokenSource();

            IsBusy = true;

            try
            {
                // With lasttrans true both dates go out as empty strings, asking for the latest
                // transactions; otherwise each date is sent as yyyy-MM-dd, e.g. 10 Sep 2018
                // becomes "2018-09-10".
                var query = new ReportQuery
                {
                    ClientId = Constants.ClientId,
                    StartDate = lasttrans ? "" : FormDateFrom.ToString("yyyy-MM-dd"),
                    EndDate = lasttrans ? "" : FormDateTo.ToString("yyyy-MM-dd"),
                };

                var history = await _api.GetPPOBReport(query, Constants.Authorization, _ct.Token);

                // A new collection is assigned rather than cleared and refilled, so the view
                // rebinds once, ordered by CreatedAt descending.
                PulsaReports = new ObservableCollection<PulsaReportDetail>(history.Details.OrderByDescending(x=>x.CreatedAt));

                IsBusy = false;
                // Set after IsBusy is cleared; an empty details array makes the count 0 and shows
                // the no-data state.
                IsNoData = PulsaReports == null || PulsaReports.Count < 1;

                
            }
            catch (Exception e)
            {
                // On failure the previous list is left in place, so IsNoData reflects whatever was
                // loaded earlier.
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                IsNoData = PulsaReports == null || PulsaReports.Count < 1;
                
                // An exception message containing "the ssl" (compared in lower case) is treated as
                // a network problem, and the method returns after the alert.
                if (e.Message?.ToLower()?.Contains("the ssl") ?? false)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
                    return;
                }

                if (e is ApiException)
                {
                    try
                    {
                        // An API error body is expected in the same status/details shape as a
                        // success, and its first status message is shown to the user.
                        var respErr = ((ApiException)e).GetContentAs<PulsaReportModel>();

                        await _dialogService.DisplayAlertAsync("KESALAHAN", respErr.Status.Message[0] ?? "", "OK");
                    }
                    catch
                    {
                        // If the error body cannot be read in that shape or has no message, the
                        // alert falls back to the HTTP status code.
                        await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga, errcode: " + ((ApiException)e).StatusCode.ToString(), "OK");
                    }

                }

                // Exceptions that are neither the SSL case nor ApiException reach only the error
                // report and this console line, with no alert.
                Console.WriteLine("GAGAL GET REPORT: " + e.Message);
            }
        }

        /// <summary>
        /// Derives picker limits from the form dates, e.g. a To of 15 Sep gives MaxStartDate 14 Sep
        /// and a From of 10 Sep gives MinEndDate 11 Sep; the start picker may go back one month
        /// from now.
        /// </summary>
        private void SetMinMaxDateRange()
        {
            MaxStartDate = FormDateTo.AddDays(-1);

            MinEndDate = FormDateFrom.AddDays(1);
            MaxEndDate = DateTime.Now;

            MinStartDate = DateTime.Now.AddMonths(-1);
        }

        #region " Property "

        public bool IsBusy
        {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        public bool IsNoData
        {
            get { return _isNoData; }
            set { SetProperty(ref _isNoData, value); }
        }

        public DateTime FormDateFrom
        {
            get { return _formDateFrom; }
            set { SetProperty(ref _formDateFrom, value); }
        }

        public DateTime FormDateTo
        {
            get { return _formDateTo; }
            set { SetProperty(ref _formDateTo, value); }
        }

        public DateTime MaxStartDate
        {
            get { return _maxStartDate; }
            set { SetProperty(ref _maxStartDate, value); }
        }

        public DateTime MinStartDate
        {
            get { return _minStartDate; }
            set { SetProperty(ref _minStartDate, value); }
        }

        public DateTime MaxEndDate
        {
            get { return _maxEndDate; }
            set { SetProperty(ref _maxEndDate, value); }
        }

        public DateTime MinEndDate
        {
            get { return _minEndDate; }
            set { SetProperty(ref _minEndDate, value); }
        }

        #endregion

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        #region "Buttons "

        public DelegateCommand OnRefreshing
        {
            get { return _onRefresh ?? (_onRefresh = new DelegateCommand(OnOnRefreshingExecuted)); }
        }

        void OnOnRefreshingExecuted()
        {
            // Pull-to-refresh asks for the latest transactions unless both pickers have changed,
            // in which case the chosen range is reloaded.
            LoadTranscReports(!IsEndDateChanged||!IsStartDateChanged);
        }

        public DelegateCommand<PulsaReportDetail> TranscClicked
        {
            get { return _transcClicked ?? (_transcClicked = new DelegateCommand<PulsaReportDetail>(OnTranscClickedExecuted)); }
        }

        async void OnTranscClickedExecuted(PulsaReportDetail pulsaReport)
        {
            var param = new NavigationParameters();
            // The detail page receives the transaction id as a string under its own key.
            param.Add(PPOBTransDetailPageViewModel.PPOB_TRANS_ID, pulsaReport.Id.ToString()??"");

            await _navigationService.NavigateAsync($"PPOBTransDetailPage", param);
        }

        public DelegateCommand<object> StartDateChanged
        {
            get { return _startDateChanged ?? (_startDateChanged = new DelegateCommand<object>(OnStartDateChangedExecuted)); }
        }

        /// <summary>
        /// The command parameter is unboxed straight to DateTime, so the view must bind a DateTime
        /// value here.
        /// </summary>
        void OnStartDateChangedExecuted(object oo)
        {
            var date = (DateTime)oo;

            Console.WriteLine($"START DATE CHANGED: {date} // {FormDateTo}---{FormDateFrom}");

            // These flags are only ever set to true, so after both pickers change once, every
            // later change of either one restarts the timer.
            IsStartDateChanged = true;

            if (IsStartDateChanged && IsEndDateChanged)
            {
                // Stopping before starting restarts the timer, so a series of quick picker changes
                // leads to one ranged load a second after the last change.
                _st.Stop();
                _st.Start(false);
            }
        }

        public DelegateCommand<object> EndDateChanged
        {
            get { return _endDateChanged ?? (_endDateChanged = new DelegateCommand<object>(OnEndDateChangedExecuted)); }
        }

        void OnEndDateChangedExecuted(object oo)
        {
            var date = (DateTime)oo;
            Console.WriteLine($"END DATE CHANGED: {date} // {FormDateTo}---{FormDateFrom}");

            IsEndDateChanged = true;

            if (IsStartDateChanged && IsEndDateChanged)
            {
                _st.Stop();
                _st.Start(false);
            }
        }

        public bool IsStartDateChanged { get; private set; }
        public bool IsEndDateChanged { get; private set; }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // The bill type is stored but only a non-zero value causes loading; with zero the page
            // stays busy and no timer is created.
            var transType = parameters.GetValue<int>(BILL_TYPE);

            if(transType!=0)
            {
                BillType = transType;
                // The timer callback calls LoadTranscReports with its default false, so it always
                // loads the ranged report, never the latest-only list.
                _st = new StoppableTimer(TimeSpan.FromSeconds(1), () =>
                {
                    LoadTranscReports();
                });
                // First load ignores the form dates, since both still hold the constructor's
                // tomorrow value.
                LoadTranscReports(true);
            }
        }
        #endregion

        public ObservableCollection<PulsaReportDetail> PulsaReports
        {
            get { return _pulsaReports; }
            set { SetProperty(ref _pulsaReports, value); }
        }

        public int BillType { get; private set; }
    }
}
