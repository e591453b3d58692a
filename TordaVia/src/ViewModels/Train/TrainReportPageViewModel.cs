/*
 * Lists train ticket reports and opens a ticket's detail. The constructor queues a load of the
 * latest tickets and sets up a one-second timer for range loads. The date commands set two flags,
 * and once both are set, RangeChanged restarts the timer. LoadTranscReports cancels any request
 * still in flight through _ct before starting its own, so only the newest load updates the list.
 * Pull to refresh chooses between the latest tickets and the range with the same two flags.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TordaVia.Models.APIModels.Train;
using TordaVia.Services;
using TordaVia.Services.API;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Train
{
    /// <summary>
    /// The train ticket reports (the same screen as the Pelni one): the latest tickets first, then, once both dates
    /// have been picked, those of the chosen range. A row opens the ticket's detail.
    /// </summary>
    public class TrainReportPageViewModel : BindableBase
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
        /// <summary>
        /// The timer is restarted on each date change once both dates have been set.
        /// </summary>
        private readonly Utils.StoppableTimer _st;
        /// <summary>
        /// This is the source of the load in flight; it is replaced on each load so the previous
        /// load can be cancelled.
        /// </summary>
        private CancellationTokenSource _ct;
        private ObservableCollection<TrainReportDetail> _reportData;
        private bool _isBusy;
        private bool _isNoData;
        private DateTime _formDateFrom;
        private DateTime _formDateTo;
        private DateTime _maxStartDate;
        private DelegateCommand<TrainReportDetail> _transcClicked;
        private DelegateCommand<object> _startDateChanged;
        private DelegateCommand<object> _endDateChanged;
        private DelegateCommand _onRefreshing;

        public TrainReportPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            // Both dates start on tomorrow; they only take effect once each has been changed.
            FormDateFrom = DateTime.Now.AddDays(1);
            FormDateTo = DateTime.Now.AddDays(1);
            MaxStartDate = DateTime.Now.AddDays(1);
            // The first load, of the latest tickets, is queued on the main thread rather than run
            // inside the constructor.
            Device.BeginInvokeOnMainThread(() => LoadTranscReports(true));
            // A range load a second after the last date change, once both dates were picked.
            _st = new Utils.StoppableTimer(TimeSpan.FromSeconds(1), () => LoadTranscReports(false));
        }

        public ObservableCollection<TrainReportDetail> ReportData { get => _reportData; set => SetProperty(ref _reportData, value); }
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }
        public bool IsNoData { get => _isNoData; set => SetProperty(ref _isNoData, value); }
        public DateTime FormDateFrom { get => _formDateFrom; set => SetProperty(ref _formDateFrom, value); }
        public DateTime FormDateTo { get => _formDateTo; set => SetProperty(ref _formDateTo, value); }
        public DateTime MaxStartDate { get => _maxStartDate; set => SetProperty(ref _maxStartDate, value); }
        public bool IsStartDateChanged { get; private set; }
        public bool IsEndDateChanged { get; private set; }

        /// <summary>
        /// With last, the dates go empty and the backend lists the latest tickets; otherwise the chosen range. A new
        /// load cancels the one in flight.
        /// </summary>
        private async void LoadTranscReports(bool last)
        {
            // For example, a refresh during a timer-started load cancels the timer's request. Its
            // TaskCanceledException is then swallowed below.
            _ct?.Cancel();
            _ct = new CancellationTokenSource();
            IsBusy = true;
            try
            {
                var param = new
                {
                    client_id = Constants.ClientId,
                    day_from = last ? "" : FormDateFrom.ToString("yyyy-MM-dd"),
                    day_to = last ? "" : FormDateTo.ToString("yyyy-MM-dd")
                };
                var res = await _api.GetTrainReport(param, Constants.Authorization, _ct.Token);
                IsBusy = false;
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message?.FirstOrDefault() ?? "", "OK");
                    return;
                }
                // The newest CreatedAt comes first, whatever order the backend sends.
                ReportData = new ObservableCollection<TrainReportDetail>(res.Details.OrderByDescending(x => x.CreatedAt));
                IsNoData = ReportData.Count < 1;
            }
            catch (TaskCanceledException)
            {
            }
            catch (Exception e) when (e is ApiException || e is HttpRequestException)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                // On failure the previous list stays, and the no-data state shows only when there
                // was no list.
                IsNoData = ReportData == null || ReportData.Count < 1;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat memuat laporan. " + e.Message, "OK");
            }
        }

        public DelegateCommand<TrainReportDetail> TranscClicked =>
            _transcClicked ?? (_transcClicked = new DelegateCommand<TrainReportDetail>(async report =>
            {
                var param = new NavigationParameters();
                // The transaction id is passed on as a string.
                param.Add(TrainTicketDetailPageViewModel.TRANSACTION_ID, report.TrainTransactionId.ToString());
                await _navigationService.NavigateAsync("TrainTicketDetailPage", param);
            }));

        public DelegateCommand<object> StartDateChanged =>
            _startDateChanged ?? (_startDateChanged = new DelegateCommand<object>(d =>
            {
                // The flags are never reset, so after both dates have been picked once, every
                // later change reloads the range.
                IsStartDateChanged = true;
                RangeChanged();
            }));

        public DelegateCommand<object> EndDateChanged =>
            _endDateChanged ?? (_endDateChanged = new DelegateCommand<object>(d =>
            {
                IsEndDateChanged = true;
                RangeChanged();
            }));

        private void RangeChanged()
        {
            if (IsStartDateChanged && IsEndDateChanged)
            {
                // Stopping first makes a new change within the second restart the wait, so several
                // quick changes give one load.
                _st.Stop();
                _st.Start(false);
            }
        }

        public DelegateCommand OnRefreshing =>
            _onRefreshing ?? (_onRefreshing = new DelegateCommand(() => LoadTranscReports(!(IsStartDateChanged && IsEndDateChanged))));
    }
}
