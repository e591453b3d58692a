/*
 * Loads the user's deposit history and shows it sorted by CreatedAt with the newest first. It
 * loads once when the view model is built and again on each pull-to-refresh. Each load cancels the
 * request still held in the shared CancellationTokenSource before starting its own, so the field
 * only tracks the newest request. After every attempt IsBusy is cleared and IsNoData reports
 * whether the list is null or empty.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using TordaVia.Models.APIModels.Deposite;
using TordaVia.Services;
using TordaVia.Services.API;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services;
using Refit;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Deposite
{
    /// <summary>
    /// The balance book: every movement of the user's deposit (top-ups and payments), newest first.
    /// </summary>
    public class DepositeBukuSaldoPageViewModel : BindableBase
    {
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        private CancellationTokenSource _ct;

        private ObservableCollection<DepositHistory> _depositHistories;
        private bool _isBusy;
        private bool _isNoData;

        public DepositeBukuSaldoPageViewModel(IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            Title = "Buku Saldo";
            // Queued on the main thread rather than called in the constructor, so the load starts
            // from the UI thread and its property changes are raised there.
            Device.BeginInvokeOnMainThread(LoadBukuSaldo);
        }

        public string Title { get; }

        public ObservableCollection<DepositHistory> DepositHistories
        {
            get => _depositHistories;
            set => SetProperty(ref _depositHistories, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public bool IsNoData
        {
            get => _isNoData;
            set => SetProperty(ref _isNoData, value);
        }

        private DelegateCommand _onRefreshing;
        public DelegateCommand OnRefreshing => _onRefreshing ?? (_onRefreshing = new DelegateCommand(LoadBukuSaldo));

        async void LoadBukuSaldo()
        {
            // Cancels any earlier request that is still pending before a new source replaces it in
            // the field.
            _ct?.Cancel();
            _ct = new CancellationTokenSource();
            IsBusy = true;
            try
            {
                var histData = await _api.GetBukuSaldo(new { client_id = Constants.ClientId }, Constants.Authorization, _ct.Token);
                // Sorted on the client by CreatedAt, descending; entries with equal CreatedAt keep
                // the server's order because OrderByDescending is a stable sort.
                DepositHistories = new ObservableCollection<DepositHistory>(histData.Details.DepositHistories.OrderByDescending(x => x.CreatedAt));
            }
            catch (Exception ex)
            {
                Utils.Utils.SendErrReport(ex);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal memuat buku saldo, " + ex.Message, "OK");
            }
            IsBusy = false;
            // On failure DepositHistories keeps the last list, so IsNoData is true only if nothing
            // was ever loaded or the latest list was empty.
            IsNoData = DepositHistories == null || DepositHistories.Count < 1;
        }
    }
}
