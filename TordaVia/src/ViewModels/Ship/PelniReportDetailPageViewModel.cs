/*
 * Loads one Pelni ship booking for display. OnNavigatedTo starts LoadDetail only when no booking
 * is shown yet and a TRANSACTION id was passed. LoadDetail fetches the booking, numbers the
 * passengers from 1 within each age group, and then publishes it as CurTransaction. Refit and
 * network errors go to the error reporter and are shown as alerts.
 */
using System.Linq;
using System.Net.Http;
using System.Threading;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TordaVia.Services;
using TordaVia.Services.API;
using static TordaVia.Models.APIModels.Ship.ShipModel;

namespace TordaVia.ViewModels.Ship
{
    /// <summary>
    /// One Pelni transaction (its id handed on under TRANSACTION) from /pelni/reports/detail for PelniReportDetail: the
    /// booking, the passengers numbered within their age group, and the buyer.
    /// </summary>
    public class PelniReportDetailPageViewModel : BindableBase, INavigatedAware
    {
        public static string TRANSACTION = "pelni.report.transaction";

        private readonly IPageDialogService _dialogService;
        /// <summary>
        /// Built when the field is initialised, not injected, and always pointed at
        /// Constants.API_ENDPOINT.
        /// </summary>
        private readonly IGrassAPI _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
        private ShipDetailTransactions _curTransaction;
        private bool _isBusy;
        private string _loadingTitle;

        public PelniReportDetailPageViewModel(IPageDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        public ShipDetailTransactions CurTransaction { get => _curTransaction; set => SetProperty(ref _curTransaction, value); }
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }
        public string LoadingTitle { get => _loadingTitle; set => SetProperty(ref _loadingTitle, value); }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // The null check loads once per instance. After a failed load CurTransaction stays
            // null, so the next arrival with the key tries again.
            if (CurTransaction == null && parameters.ContainsKey(TRANSACTION))
                LoadDetail(parameters.GetValue<long>(TRANSACTION));
        }

        private async void LoadDetail(long id)
        {
            LoadingTitle = "Memuat Transaksi";
            // IsBusy is raised before the try. It is cleared after the reply and in each catch
            // below.
            IsBusy = true;
            try
            {
                var res = await _api.GetShipReportDetail(new { client_id = Constants.ClientId, transaction_id = id }, Constants.Authorization, CancellationToken.None);
                IsBusy = false;
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message?.FirstOrDefault() ?? "", "OK");
                    return;
                }
                var transaction = res.Details.Transactions;
                // Index counts within each Ages value, in the server's order. Passengers listed as
                // adult, child, adult get 1, 1 and 2.
                foreach (var group in transaction.Passengers.GroupBy(p => p.Ages))
                {
                    int n = 0;
                    foreach (var passenger in group)
                        passenger.Index = ++n;
                }
                // Published only after numbering, so the bound view receives passengers that
                // already have their Index.
                CurTransaction = transaction;
            }
            catch (ApiException e)
            {
                // Reports the Refit error, then shows its response body as the message, or empty
                // text when there is none.
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", e.Content ?? "", "OK");
            }
            catch (HttpRequestException e)
            {
                // Connection failures are reported, then shown as a fixed prefix followed by the
                // exception message.
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + e.Message, "OK");
            }
        }
    }
}
