/*
 * Lists the hotel bookings for a date range. The constructor queues the first load on the main
 * thread. Each change of either date, each pull-to-refresh and any later load cancel the request
 * before it through the shared _ct and start a new one. A reply replaces ReportData whole, and a
 * tapped row opens its detail with the booking id as a string.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TordaVia.Models.APIModels.Hotel;
using TordaVia.Models.APIModels.PPOB;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Utils;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Hotel
{
    /// <summary>
    /// The hotel bookings made between two dates (the last 30 days at first); a row opens its detail.
    /// </summary>
    public class HotelReportPageViewModel : BindableBase
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
        /// <summary>
        /// Replaced on each load. The older call ends in TaskCanceledException, which LoadReports
        /// ignores, so only the newest range fills the list.
        /// </summary>
        private CancellationTokenSource _ct;
        private ObservableCollection<HotelReportTransactions> _reportData;
        private bool _isBusy, _isNoData;
        /// <summary>
        /// The range opens as the 30 days before today through today.
        /// </summary>
        private DateTime _formDateFrom = DateTime.Today.AddDays(-30), _formDateTo = DateTime.Today;

        public HotelReportPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            // Queued on the main thread instead of run during construction.
            Device.BeginInvokeOnMainThread(LoadReports);
        }

        public ObservableCollection<HotelReportTransactions> ReportData { get => _reportData; set => SetProperty(ref _reportData, value); }
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }
        public bool IsNoData { get => _isNoData; set => SetProperty(ref _isNoData, value); }
        public DateTime MaxStartDate => DateTime.Today;
        /// <summary>
        /// A date changed loads the bookings again.
        /// </summary>
        public DateTime FormDateFrom
        {
            get => _formDateFrom;
            set
            {
                // SetProperty returns false for an unchanged date, so picking the same date again
                // doesn't reload.
                if (SetProperty(ref _formDateFrom, value))
                    LoadReports();
            }
        }

        public DateTime FormDateTo
        {
            get => _formDateTo;
            set
            {
                if (SetProperty(ref _formDateTo, value))
                    LoadReports();
            }
        }

        public DelegateCommand OnRefreshing => new DelegateCommand(LoadReports);

        public DelegateCommand<HotelReportTransactions> TranscClicked => new DelegateCommand<HotelReportTransactions>(async t =>
            await _navigationService.NavigateAsync("HotelReportDetailPage", new NavigationParameters { { HotelReportDetailPageViewModel.HOTEL_TRANS_ID, t.Id.ToString() } }));

        private async void LoadReports()
        {
            _ct?.Cancel();
            _ct = new CancellationTokenSource();
            IsBusy = true;
            try
            {
                var res = await _api.GetHotelReport(new ReportQuery
                {
                    ClientId = Constants.ClientId,
                    StartDate = FormDateFrom.ToString("yyyy-MM-dd"),
                    EndDate = FormDateTo.ToString("yyyy-MM-dd")
                }, Constants.Authorization, _ct.Token);
                // Cleared before the status check, so the busy state ends on both success and
                // refusal.
                IsBusy = false;
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    return;
                }
                // Replaced with a new collection, not updated in place.
                ReportData = new ObservableCollection<HotelReportTransactions>(res.Details);
                // An empty reply shows the no-data state.
                IsNoData = ReportData.Count < 1;
            }
            catch (TaskCanceledException)
            {
            }
            catch (Exception e)
            {
                e.SendErrReport();
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat memuat laporan hotel, " + e.Message, "OK");
            }
        }
    }
}
