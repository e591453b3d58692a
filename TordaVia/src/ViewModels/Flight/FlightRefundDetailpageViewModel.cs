/*
 * Shows one refund or rebook report in full, with the mode chosen by the IS_REFUND navigation
 * flag. OnNavigatedTo sets the title and starts LoadDetail, which sends the same request body to
 * the refund or the rebook detail endpoint. On a 200 response it marks the details with
 * IsRefundMode and sorts the itineraries into DepIter and RetIter by their "d" or "r" marker. Only
 * then does it publish RefundDetails. A non-200 status, an API error or an HTTP error ends in an
 * alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Services;
using TordaVia.Services.API;

namespace TordaVia.ViewModels.Flight
{
    /// <summary>
    /// The detail of one refund or rebook request (FlightReportRefundPage hands on REFUND_ID and IS_REFUND), from
    /// /airlines/refund/report/detail or /airlines/rebook/report/detail; its legs split into departure and return.
    /// </summary>
    public class FlightRefundDetailpageViewModel : BindableBase, INavigatedAware
    {
        public static readonly string REFUND_ID = "refund.id";
        public static readonly string IS_REFUND = "refund.is.refund";

        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        private FlightRefundDetailDetails _refundDetails;
        /// <summary>
        /// Both lists start empty, so bindings have a list to show before the detail arrives.
        /// </summary>
        private List<RefundReportItinerary> _depIter = new List<RefundReportItinerary>();
        private List<RefundReportItinerary> _retIter = new List<RefundReportItinerary>();
        private bool _isBusy;
        /// <summary>
        /// "..." stays as the title until OnNavigatedTo chooses the refund or rebook wording.
        /// </summary>
        private string _title = "...";

        public FlightRefundDetailpageViewModel(IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
        }

        public FlightRefundDetailDetails RefundDetails
        {
            get => _refundDetails;
            set => SetProperty(ref _refundDetails, value);
        }

        public List<RefundReportItinerary> DepIter
        {
            get => _depIter;
            set => SetProperty(ref _depIter, value);
        }

        public List<RefundReportItinerary> RetIter
        {
            get => _retIter;
            set => SetProperty(ref _retIter, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // A navigation without REFUND_ID, such as a return from another page, leaves the
            // loaded detail and title untouched.
            if (!parameters.ContainsKey(REFUND_ID))
                return;
            var isRefund = parameters.GetValue<bool>(IS_REFUND);
            Title = isRefund ? "Detail Refund" : "Detail Rebook";
            LoadDetail(parameters.GetValue<string>(REFUND_ID), isRefund);
        }

        private async void LoadDetail(string id, bool isRefund)
        {
            IsBusy = true;
            try
            {
                // Anonymous object; its property names client_id and id become the field names of
                // the serialized request body.
                var body = new { client_id = Constants.ClientId, id };
                var resp = isRefund
                    ? await _api.GetRefundReportDetail(body, Constants.Authorization, CancellationToken.None)
                    : await _api.GetRebookReportDetail(body, Constants.Authorization, CancellationToken.None);
                // Cleared before the status check, so the error alert shows with the busy
                // indicator already off.
                IsBusy = false;
                if (resp.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", resp.Status.Message[0] ?? "", "OK");
                    return;
                }
                var details = resp.Details;
                // Set before RefundDetails is assigned, so bindings that read IsRefundMode already
                // see the right mode when the single change notification fires.
                details.IsRefundMode = isRefund;
                // Markers are matched exactly; a leg with any other or null marker lands in
                // neither list. Example: markers d, d, r give two departure legs and one return
                // leg.
                DepIter = details.Itineraries.Where(x => x.DepartReturnId == "d").ToList();
                RetIter = details.Itineraries.Where(x => x.DepartReturnId == "r").ToList();
                RefundDetails = details;
            }
            catch (Exception ex) when (ex is ApiException || ex is System.Net.Http.HttpRequestException)
            {
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat memuat detail. " + ex.Message, "OK");
            }
        }
    }
}
