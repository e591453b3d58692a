/*
 * Backs a page that lists ship transaction reports fetched through a Refit client and opens a
 * detail page for a tapped entry. Loads are started three ways: once on the main thread after
 * construction with no date range, by the refresh command, and by a timer that the start and end
 * date-change commands restart once both pickers have been touched. Each load cancels the previous
 * one through the shared _ct token source, then sets IsBusy, ReportData and IsNoData and shows an
 * alert on failure. The page binds to FormDateFrom and FormDateTo for the range and to the Min/Max
 * date properties for picker bounds.
 */
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TordaVia.Models.APIModels.Ship;
using TordaVia.Services;
using TordaVia.Services.API;
using Newtonsoft.Json;
using Prism.Navigation;
using Prism.Services;
using Refit;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Ship
{
    /// <summary>
    /// Inherits SetProperty from BindableBase, so every bound property here raises change
    /// notifications only when its value actually changes.
    /// </summary>
    public class PelniReportPageViewModel: BindableBase
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        /// <summary>
        /// Built in the constructor from the fixed endpoint constant rather than injected, so every
        /// instance gets its own client.
        /// </summary>
        private readonly IGrassAPI _api;

        /// <summary>
        /// Replaced as a whole collection on each successful load rather than edited in place, so
        /// bindings see one property change per load.
        /// </summary>
        private ObservableCollection<ShipModel.ShipReportDetail> _reportData;
        public ObservableCollection<ShipModel.ShipReportDetail> ReportData
        {
            get { return _reportData; }
            set
            {
                SetProperty(ref _reportData, value);
            }
        }

        private DelegateCommand<ShipModel.ShipReportDetail> _transcClicked;

        /// <summary>
        /// Created lazily on first read and cached, so the view always binds to the same command
        /// instance.
        /// </summary>
        public DelegateCommand<ShipModel.ShipReportDetail> TranscClicked => _transcClicked ?? (_transcClicked = new DelegateCommand<ShipModel.ShipReportDetail>(OnTranscClickedExecuted));

        /// <summary>
        /// Expects a non-null report; only its transaction id is forwarded, under the key constant
        /// the detail view model defines, so both sides must keep using that constant.
        /// </summary>
        private async void OnTranscClickedExecuted(ShipModel.ShipReportDetail report)
        {
            var navParams = new NavigationParameters
            {
                {PelniReportDetailPageViewModel.TRANSACTION, report.PelniTransactionId}
            };
            await _navigationService.NavigateAsync("PelniReportDetail", navParams);
        }

        private bool _isBusy;
        /// <summary>
        /// Holds the token source of the most recent load; a new load cancels it first so an older,
        /// slower response cannot overwrite newer results.
        /// </summary>
        private CancellationTokenSource _ct;

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                SetProperty(ref _isBusy, value);
            }
        }

        /// <summary>
        /// True when the last load left no rows, including when the first load failed and
        /// ReportData was never set.
        /// </summary>
        private bool _isNoData;

        public bool IsNoData
        {
            get { return _isNoData; }
            set
            {
                SetProperty(ref _isNoData, value);
            }
        }

        public PelniReportPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;

            // In the designer the sample JSON below fills ReportData so the page has rows to
            // preview; at run time this branch is skipped.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);

            if (DesignMode.IsDesignModeEnabled)
            {
                string json = "{\r\n    \"status\": {\r\n        \"code\": 200,\r\n        \"confirm\": \"success\",\r\n        \"message\": [\r\n            \"Berhasil mendapatkan report\"\r\n        ]\r\n    },\r\n    \"details\": [\r\n        {\r\n            \"created_at\": \"2018-11-13 10:33:51\",\r\n            \"updated_at\": \"2018-11-13 10:33:55\",\r\n            \"pelni_transaction_id\": 1480031,\r\n            \"depart_return_id\": \"d\",\r\n            \"origin\": 431,\r\n            \"destination\": 563,\r\n            \"ship_name\": \"KM.DOBONSOLO\",\r\n            \"ship_number\": \"NP-111\",\r\n            \"class\": \"EKO\",\r\n            \"subclass\": \"E\",\r\n            \"etd\": \"2018-11-13 08:00:00\",\r\n            \"eta\": \"2018-11-14 06:00:00\",\r\n            \"paxpaid\": 242500,\r\n            \"nta\": 1003000,\r\n            \"nra\": 7500,\r\n            \"pr\": 0,\r\n            \"admin\": 7500,\r\n            \"status\": \"issued\",\r\n            \"pnr\": \"BAPF7C\",\r\n            \"family\": \"N\",\r\n            \"destination_detail\": {\r\n                \"code\": 563,\r\n                \"name\": \"SURABAYA\"\r\n            },\r\n            \"origin_detail\": {\r\n                \"code\": 431,\r\n                \"name\": \"TANJUNG PRIOK\"\r\n            },\r\n            \"commission\": {\r\n                \"pelni_booking_id\": 13,\r\n                \"nra\": 7500,\r\n                \"np\": \"0.42500\",\r\n                \"pusat\": 2650,\r\n                \"nrc\": 850,\r\n                \"fsb\": 4000,\r\n                \"member\": 4000,\r\n                \"share\": 0,\r\n                \"upline\": 0\r\n            },\r\n            \"adult\": 1,\r\n            \"child\": 0,\r\n            \"infant\": 1\r\n        },\r\n        {\r\n            \"created_at\": \"2018-11-13 10:58:27\",\r\n            \"updated_at\": \"2018-11-13 10:58:27\",\r\n            \"pelni_transaction_id\": 1481507,\r\n            \"depart_return_id\": \"d\",\r\n            \"origin\": 431,\r\n            \"destination\": 563,\r\n            \"ship_name\": \"KM.DOBONSOLO\",\r\n            \"ship_number\": \"NP-111\",\r\n            \"class\": \"EK2\",\r\n            \"subclass\": \"B\",\r\n            \"etd\": \"2018-11-13 05:00:00\",\r\n            \"eta\": \"2018-11-14 06:00:00\",\r\n            \"paxpaid\": 477500,\r\n            \"nta\": 0,\r\n            \"nra\": 0,\r\n            \"pr\": 0,\r\n            \"admin\": 7500,\r\n            \"status\": \"failed\",\r\n            \"pnr\": null,\r\n            \"family\": \"N\",\r\n            \"destination_detail\": {\r\n                \"code\": 563,\r\n                \"name\": \"SURABAYA\"\r\n            },\r\n            \"origin_detail\": {\r\n                \"code\": 431,\r\n                \"name\": \"TANJUNG PRIOK\"\r\n            },\r\n            \"commission\": {\r\n                \"pelni_booking_id\": 14,\r\n                \"nra\": 7500,\r\n                \"np\": \"0.42500\",\r\n                \"pusat\": 2650,\r\n                \"nrc\": 850,\r\n                \"fsb\": 4000,\r\n                \"member\": 4000,\r\n                \"share\": 0,\r\n                \"upline\": 0\r\n            },\r\n            \"adult\": 11,\r\n            \"child\": 0,\r\n            \"infant\": 1\r\n        },\r\n        {\r\n            \"created_at\": \"2018-11-13 10:58:57\",\r\n            \"updated_at\": \"2018-11-13 10:59:00\",\r\n            \"pelni_transaction_id\": 1481537,\r\n            \"depart_return_id\": \"d\",\r\n            \"origin\": 431,\r\n            \"destination\": 563,\r\n            \"ship_name\": \"KM.DOBONSOLO\",\r\n            \"ship_number\": \"NP-111\",\r\n            \"class\": \"EK2\",\r\n            \"subclass\": \"B\",\r\n            \"etd\": \"2018-11-13 05:00:00\",\r\n            \"eta\": \"2018-11-14 06:00:00\",\r\n            \"paxpaid\": 477500,\r\n            \"nta\": 1004500,\r\n            \"nra\": 7500,\r\n            \"pr\": 0,\r\n            \"admin\": 7500,\r\n            \"status\": \"issued\",\r\n            \"pnr\": \"BAPF7C\",\r\n            \"family\": \"N\",\r\n            \"destination_detail\": {\r\n                \"code\": 563,\r\n                \"name\": \"SURABAYA\"\r\n            },\r\n            \"origin_detail\": {\r\n                \"code\": 431,\r\n                \"name\": \"TANJUNG PRIOK\"\r\n            },\r\n            \"commission\": {\r\n                \"pelni_booking_id\": 15,\r\n                \"nra\": 7500,\r\n                \"np\": \"0.42500\",\r\n                \"pusat\": 2650,\r\n                \"nrc\": 850,\r\n                \"fsb\": 4000,\r\n                \"member\": 4000,\r\n                \"share\": 0,\r\n                \"upline\": 0\r\n            },\r\n            \"adult\": 2,\r\n            \"child\": 0,\r\n            \"infant\": 1\r\n        },\r\n        {\r\n            \"created_at\": \"2018-11-13 11:12:58\",\r\n            \"updated_at\": \"2018-11-13 11:13:02\",\r\n            \"pelni_transaction_id\": 1482378,\r\n            \"depart_return_id\": \"d\",\r\n            \"origin\": 431,\r\n            \"destination\": 563,\r\n            \"ship_name\": \"KM.CIREMAI\",\r\n            \"ship_number\": \"NP-110-1\",\r\n            \"class\": \"EK1\",\r\n            \"subclass\": \"A\",\r\n            \"etd\": \"2018-11-19 16:00:00\",\r\n            \"eta\": \"2018-11-20 16:00:00\",\r\n            \"paxpaid\": 242500,\r\n            \"nta\": 1003000,\r\n            \"nra\": 7500,\r\n            \"pr\": 0,\r\n            \"admin\": 7500,\r\n            \"status\": \"issued\",\r\n            \"pnr\": \"BAPF7C\",\r\n            \"family\": \"N\",\r\n            \"destination_detail\": {\r\n                \"code\": 563,\r\n                \"name\": \"SURABAYA\"\r\n            },\r\n            \"origin_detail\": {\r\n                \"code\": 431,\r\n                \"name\": \"TANJUNG PRIOK\"\r\n            },\r\n            \"commission\": {\r\n                \"pelni_booking_id\": 16,\r\n                \"nra\": 7500,\r\n                \"np\": \"0.42500\",\r\n                \"pusat\": 2650,\r\n                \"nrc\": 850,\r\n                \"fsb\": 4000,\r\n                \"member\": 4000,\r\n                \"share\": 0,\r\n                \"upline\": 0\r\n            },\r\n            \"adult\": 1,\r\n            \"child\": 0,\r\n            \"infant\": 1\r\n        },\r\n        {\r\n            \"created_at\": \"2018-11-13 11:35:17\",\r\n            \"updated_at\": \"2018-11-13 11:35:20\",\r\n            \"pelni_transaction_id\": 1483717,\r\n            \"depart_return_id\": \"d\",\r\n            \"origin\": 431,\r\n            \"destination\": 256,\r\n            \"ship_name\": \"KM.KELUD\",\r\n            \"ship_number\": \"NP-119\",\r\n            \"class\": \"2A\",\r\n            \"subclass\": \"C\",\r\n            \"etd\": \"2018-11-16 23:59:00\",\r\n            \"eta\": \"2018-11-18 06:00:00\",\r\n            \"paxpaid\": 563500,\r\n            \"nta\": 1001500,\r\n            \"nra\": 7500,\r\n            \"pr\": 0,\r\n            \"admin\": 7500,\r\n            \"status\": \"issued\",\r\n            \"pnr\": \"BAPF7C\",\r\n            \"family\": \"N\",\r\n            \"destination_detail\": {\r\n                \"code\": 256,\r\n                \"name\": \"PULAU BATAM\"\r\n            },\r\n            \"origin_detail\": {\r\n                \"code\": 431,\r\n                \"name\": \"TANJUNG PRIOK\"\r\n            },\r\n            \"commission\": {\r\n                \"pelni_booking_id\": 17,\r\n                \"nra\": 7500,\r\n                \"np\": \"0.42500\",\r\n                \"pusat\": 2650,\r\n                \"nrc\": 850,\r\n                \"fsb\": 4000,\r\n                \"member\": 4000,\r\n                \"share\": 0,\r\n                \"upline\": 0\r\n            },\r\n            \"adult\": 1,\r\n            \"child\": 0,\r\n            \"infant\": 0\r\n        }\r\n    ]\r\n}";
                var item = JsonConvert.DeserializeObject<ShipModel.ShipReportModel>(json);
                ReportData = new ObservableCollection<ShipModel.ShipReportDetail>(item.Details);
            }

            // Both range ends start one day ahead of now; they are only sent to the server once
            // both date pickers have raised their change commands.
            FormDateTo = DateTime.Now.AddDays(1);
            FormDateFrom = DateTime.Now.AddDays(1);
            MaxStartDate = DateTime.Now.AddDays(1);

            // Queued onto the main thread so the first load, with no date range, runs after
            // construction finishes and its property updates happen on the UI thread.
            Device.BeginInvokeOnMainThread(() => { LoadTranscReports(true); });

            // Timer with a one-second span whose callback loads using the selected dates; the
            // date-change handlers stop and start it, so it is the path by which a new range
            // reaches the server.
            _st = new Utils.StoppableTimer(new TimeSpan(0, 0, 1), () =>
            {
                LoadTranscReports(false);
            });
        }

        /// <summary>
        /// When last is true both day fields are sent as empty strings instead of the formatted
        /// dates, so the request carries no date range. Every path out of the try resets IsBusy
        /// except the final catch-all.
        /// </summary>
        private async void LoadTranscReports(bool last = false)
        {
            // Cancelling the previous source makes its pending request end in the
            // TaskCanceledException branch below, which only clears the busy flag and recomputes
            // IsNoData.
            if (_ct != null)
            {
                _ct.Cancel();
            }

            _ct = new CancellationTokenSource();

            IsBusy = true;

            try
            {
                // Dates are formatted as yyyy-MM-dd; for example a FormDateFrom on the 5th of a
                // month and a FormDateTo on the 7th send those two days with last false.
                var param = new
                {
                    client_id = Constants.ClientId,
                    day_from = last ? "" : FormDateFrom.ToString("yyyy-MM-dd"),
                    day_to = last ? "" : FormDateTo.ToString("yyyy-MM-dd")
                };

                // The token passed here is read from the field, so a later call that replaces _ct
                // does not change the token this request already holds.
                var res = await _api.GetPelniReport(param, Constants.Authorization, _ct.Token);

                IsBusy = false;

                // A non-200 status shows the first server message and returns, leaving ReportData
                // and IsNoData as they were from the previous load.
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    return;
                }
                // Newest entries first, ordered by their creation field.
                ReportData = new ObservableCollection<ShipModel.ShipReportDetail>(res.Details.OrderByDescending(x => x.CreatedAt));
                // A freshly built collection is never null, so in practice this is true only when
                // the response had zero details.
                IsNoData = ReportData == null || ReportData.Count < 1;
            }
            // Api exception
            catch (ApiException e)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                IsNoData = ReportData == null || ReportData.Count < 1;
                Console.WriteLine(@"API ERROR: " + e.Content);
                await _dialogService.DisplayAlertAsync("KESALAHAN", e.Content ?? "", "OK");
            }
            // Cancelled
            catch (TaskCanceledException)
            {
                IsBusy = false;
                IsNoData = ReportData == null || ReportData.Count < 1;
            }
            // HTTP error
            catch (HttpRequestException e)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                IsNoData = ReportData == null || ReportData.Count < 1;
                Console.WriteLine(@"HTTP ERROR: " + e.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", @"Tidak dapat terhubung ke Internet. " + e.Message, "OK");
            }
            // WebException
            catch (WebException e)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                IsNoData = ReportData == null || ReportData.Count < 1;
                Console.WriteLine(@"HTTP ERROR: " + e.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", @"Tidak dapat terhubung ke Internet. " + e.Message, "OK");
            }
            catch (Exception e)
            {
                // Other exceptions whose message contains the lowercase text "cancel" end
                // silently; the match is case-sensitive, so "Cancel" alone would still show an
                // alert.
                if (e.Message.Contains("cancel"))
                {
                    return;
                }
                await _dialogService.DisplayAlertAsync("KESALAHAN", e.Message ?? "", "OK");
            }
        }

        /// <summary>
        /// Keeps the range at least one day wide: with the start on day 10 and the end on day 15,
        /// the latest start becomes day 14 and the earliest end day 11. The end is capped at now
        /// and the start floored at one month back.
        /// </summary>
        private void SetMinMaxDateRange()
        {
            MaxStartDate = FormDateTo.AddDays(-1);
            MinEndDate = FormDateFrom.AddDays(1);
            MaxEndDate = DateTime.Now;
            MinStartDate = DateTime.Now.AddMonths(-1);
        }

        private DateTime _formDateFrom;

        public DateTime FormDateFrom
        {
            get { return _formDateFrom; }
            set { SetProperty(ref _formDateFrom, value); }
        }

        private DateTime _formDateTo;

        public DateTime FormDateTo
        {
            get { return _formDateTo; }
            set { SetProperty(ref _formDateTo, value); }
        }

        private DateTime _maxStartDate;

        public DateTime MaxStartDate
        {
            get { return _maxStartDate; }
            set { SetProperty(ref _maxStartDate, value); }
        }

        private DateTime _minStartDate;

        public DateTime MinStartDate
        {
            get { return _minStartDate; }
            set { SetProperty(ref _minStartDate, value); }
        }

        private DateTime _maxEndDate;

        public DateTime MaxEndDate
        {
            get { return _maxEndDate; }
            set { SetProperty(ref _maxEndDate, value); }
        }

        private DateTime _minEndDate;

        public DateTime MinEndDate
        {
            get { return _minEndDate; }
            set { SetProperty(ref _minEndDate, value); }
        }

        private DelegateCommand<object> _startDateChanged;

        public DelegateCommand<object> StartDateChanged =>
            _startDateChanged ?? (_startDateChanged = new DelegateCommand<object>(OnStartDateChangedExecuted));

        private void OnStartDateChangedExecuted(object oo)
        {
            // The parameter must be a boxed DateTime; any other type makes this unboxing cast
            // throw.
            var d = (DateTime)oo;
            Console.WriteLine($@"START DATE CHANGED: {d} // {FormDateTo}---{FormDateFrom}");
            IsStartDateChanged = true;
            // The flag is set just above, so this waits only on the end picker; neither flag is
            // ever cleared, so after both pickers change once, every later change restarts the
            // timer.
            if (IsStartDateChanged && IsEndDateChanged)
            {
                // Stop runs before Start so a pending tick from an earlier change does not also
                // fire alongside the restarted one.
                _st.Stop();
                _st.Start(false);
            }
        }

        private DelegateCommand<object> _endDateChanged;

        public DelegateCommand<object> EndDateChanged =>
            _endDateChanged ?? (_endDateChanged = new DelegateCommand<object>(OnEndDateChangedExecuted));

        private void OnEndDateChangedExecuted(object oo)
        {
            var d = (DateTime)oo;
            Console.WriteLine($@"END DATE CHANGED: {d} // {FormDateTo}---{FormDateFrom}");
            IsEndDateChanged = true;
            if (IsStartDateChanged && IsEndDateChanged)
            {
                _st.Stop();
                _st.Start(false);
            }
        }


        /// <summary>
        /// Together with IsEndDateChanged this decides whether loads use the chosen dates or send
        /// an empty range.
        /// </summary>
        public bool IsStartDateChanged { get; private set; }

        public bool IsEndDateChanged { get; private set; }

        private DelegateCommand _onRefresh;

        public DelegateCommand OnRefreshing => 
            _onRefresh ?? (_onRefresh = new DelegateCommand(OnOnRefreshingExecuted));

        private Utils.StoppableTimer _st;

        private void OnOnRefreshingExecuted()
        {
            // Until both pickers have changed, refresh passes true and sends no dates; after that
            // it sends the selected range, matching what the timer loads.
            LoadTranscReports(!(IsEndDateChanged && IsStartDateChanged));
        }
    }
}
