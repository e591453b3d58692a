/*
 * Loads one train transaction by the id passed under TRANSACTION_ID and exposes it as Transaction
 * for the page. OnNavigatedTo starts the load only while Transaction is still null, so a failed
 * load is tried again on the next arrival. LoadDetail numbers the passengers within each type
 * before it publishes the transaction. ReceiptCommand does nothing until Transaction is set.
 */
using System;
using System.Linq;
using System.Net.Http;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TordaVia.Models.APIModels.Train;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Views.Help;

namespace TordaVia.ViewModels.Train
{
    /// <summary>
    /// One train ticket (/trains/reports/detail): its bookings with their codes, the passengers with their seats, the
    /// buyer and the total; E-TIKET opens its receipt.
    /// </summary>
    public class TrainTicketDetailPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Navigation key that TrainSummaryPageViewModel fills with the transaction id after
        /// issuing.
        /// </summary>
        public static string TRANSACTION_ID = "train.transaction.id";

        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
        private ReportTransactions _transaction;
        private bool _isBusy;
        private DelegateCommand _receiptCommand;

        public TrainTicketDetailPageViewModel(IPageDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        public ReportTransactions Transaction { get => _transaction; set => SetProperty(ref _transaction, value); }
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // The id is passed on as text through ToString, whatever type it arrived as.
            if (Transaction == null && parameters.ContainsKey(TRANSACTION_ID))
                LoadDetail(parameters[TRANSACTION_ID].ToString());
        }

        private async void LoadDetail(string id)
        {
            IsBusy = true;
            try
            {
                // The request body is an anonymous object holding the client id and the
                // transaction id.
                var res = await _api.GetTrainReportDetail(new { client_id = Constants.ClientId, transaction_id = id }, Constants.Authorization, default);
                IsBusy = false;
                // A non-200 status in the body shows its first message, or an empty one, and
                // leaves Transaction null.
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message?.FirstOrDefault() ?? "", "OK");
                    return;
                }
                // Numbered within their type: "Penumpang Dewasa 1", "Penumpang Dewasa 2", "Penumpang Anak 1".
                foreach (var group in res.Details.Transactions.Passengers.GroupBy(p => p.Type))
                {
                    // Index restarts at 1 for each Type. GroupBy keeps the order in which types
                    // first appear, so adult, adult, child get 1, 2 and 1.
                    var i = 1;
                    foreach (var p in group)
                        p.Index = i++;
                }
                // Published only after the numbering, so the view reads finished Index values.
                Transaction = res.Details.Transactions;
            }
            catch (Exception e) when (e is ApiException || e is HttpRequestException)
            {
                Utils.Utils.SendErrReport(e);
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat memuat detail transaksi. " + e.Message, "OK");
            }
        }

        public DelegateCommand ReceiptCommand =>
            _receiptCommand ?? (_receiptCommand = new DelegateCommand(async () =>
            {
                if (Transaction == null)
                    return;
                var pdfviewer = new PDFViewerPage();
                // The receipt is loaded from the transaction id with the KAI receipt type.
                pdfviewer.LoadById(Transaction.Id.ToString(), PDFViewerPage.ReceiptType.KAI, "E-Tiket Kereta");
                // Pushed on the main page's navigation stack directly rather than through Prism
                // navigation.
                await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(pdfviewer);
            }));
    }
}
