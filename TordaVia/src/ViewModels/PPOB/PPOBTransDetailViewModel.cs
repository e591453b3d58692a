/*
 * Shows a PPOB transaction whose full model arrives as a navigation parameter, without fetching
 * anything. OnNavigatedTo stores the model's details in TransDetail. It flattens the
 * detail-transaction object into title/subtitle rows through a JSON round trip into a string
 * dictionary, leaving out timestamp and id fields. DownloadStruk opens a PDF receipt page for the
 * transaction id, and in the designer the constructor builds rows from a built-in sample.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using TordaVia.Models;
using Newtonsoft.Json;
using System.Globalization;
using TordaVia.Models.APIModels.PPOB;
using TordaVia.Views.Help;
using Prism.Services;
using Xamarin.Forms;

namespace TordaVia.ViewModels.PPOB
{
    public class PPOBTransDetailViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Navigation parameter key; the value must be a PPOBTransactionModel, not an id.
        /// </summary>
        public static readonly string TRANS_DETAIL = "trans.detail";
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private ObservableCollection<TitleSubtitleItem> _detailList = new ObservableCollection<TitleSubtitleItem>();
        private PPDetails _transDetail;

        public PPOBTransDetailViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;

            // Designer preview only; unlike OnNavigatedTo, this path keeps every key, including id
            // and the timestamp fields.
            if (Xamarin.Forms.DesignMode.IsDesignModeEnabled)
            {
                var item = JsonConvert.DeserializeObject<PPOBTransactionModel>("{  \"status\": {    \"code\": 200,    \"confirm\": \"success\",    \"message\": [      \"Berhasil payment Voucher PLN 20.000 - 34\"    ]  },  \"details\": {    \"transaction\": {      \"number\": \"32115074109\",      \"pr\": 0,      \"paxpaid\": 21600,      \"markup\": 0,      \"status\": \"SUCCESS\",      \"device\": \"android\",      \"updated_at\": \"2018-09-17 10:45:10\",      \"created_at\": \"2018-09-17 10:45:01\",      \"id\": 34,      \"nta\": 20700,      \"nra\": \"900\",      \"product_name\": \"Voucher PLN 20.000\",      \"commission\": {        \"nra\": 1400,        \"pusat\": 550,        \"nrc\": 150,        \"fsb\": 700,        \"member\": 700,        \"upline\": 0,        \"share\": 0      },      \"sip_service\": {        \"id\": 33,        \"name\": \"Voucher PLN 20.000\",        \"code\": \"PLA20\"      }    },    \"detail_transaction\": {      \"customer_name\": \"SAMPLE CUSTOMER\",      \"kwh\": \"32.30\",      \"golongan_daya\": \"R1/900\",      \"nominal\": 20000,      \"rp_token\": \"19531.00\",      \"admin\": 1600,      \"ppn\": \"0.00\",      \"ppj\": \"469.00\",      \"materai\": \"0.00\",      \"token\": \"4492-5948-6857-8625-5580\",      \"reff\": \"0BNS254A9CDBF441484167AA6AC9F584\",      \"ppob_transaction_id\": 34,      \"updated_at\": \"2018-09-17 10:45:10\",      \"created_at\": \"2018-09-17 10:45:10\",      \"id\": 7    }  }}");
                TransDetail = item.Details;
                // Serializing the object and reading it back as a string dictionary turns each
                // field into a name/value pair without listing the fields; numeric values come
                // back as their text.
                var dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(JsonConvert.SerializeObject(item.Details.DetailTransaction));
                foreach (KeyValuePair<string, string> entry in dic)
                {
                    DetailList.Add(new TitleSubtitleItem()
                    {
                        Title = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(entry.Key.Replace("_", " ")),
                        Subtitle = entry.Value
                    });
                }
            }
        }

        public ObservableCollection<TitleSubtitleItem> DetailList
        {
            get => _detailList;
            set => SetProperty(ref _detailList, value);
        }

        public PPDetails TransDetail
        {
            get => _transDetail;
            set => SetProperty(ref _transDetail, value);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        DelegateCommand _downloadStruk;
        public DelegateCommand DownloadStruk => _downloadStruk ?? (_downloadStruk = new DelegateCommand(OnDownloadStrukExecuted));

        /// <summary>
        /// Opens the receipt by pushing straight onto the application's main page navigation stack,
        /// outside the Prism navigation service. It relies on TransDetail having been set.
        /// </summary>
        async void OnDownloadStrukExecuted()
        {

            var pdfviewer = new PDFViewerPage();
            pdfviewer.LoadById(TransDetail.Transaction.Id.ToString() ?? "", PDFViewerPage.ReceiptType.PPOB, "e-Receipt", "");
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(pdfviewer);
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var data = parameters.GetValue<PPOBTransactionModel>(TRANS_DETAIL);
            if (data != null)
            {
                TransDetail = data.Details;

                // With no detail object, TransDetail is still shown but no rows are added.
                if (TransDetail.DetailTransaction == null)
                {
                    return;
                }

                var dic = JsonConvert.DeserializeObject<Dictionary<string, string>>(JsonConvert.SerializeObject(TransDetail.DetailTransaction));

                foreach (KeyValuePair<string, string> entry in dic)
                {
                    // The comparisons are case-insensitive. "created_at", "updated_at" and a plain
                    // "id" are dropped, while keys such as "ppob_transaction_id" stay.
                    if (!entry.Key.ToLower().Contains("created") && !entry.Key.ToLower().Contains("updated") && !entry.Key.ToLower().Trim().Equals("id"))
                    {
                        // Title example: "ppob_transaction_id" becomes " transaction id" after the
                        // replacements, then " Transaction Id", and Trim gives "Transaction Id".
                        DetailList.Add(new TitleSubtitleItem()
                        {
                            Title = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(entry.Key.Replace("_", " ").ToLower().Replace("ppob", "")).Trim(),
                            Subtitle = entry.Value
                        });
                    }

                }
            }
        }
    }

    /// <summary>
    /// One row of the flattened detail list: the formatted field name and its value as text.
    /// </summary>
    public class TitleSubtitleItem
    {
        public string Title { get; set; }

        public string Subtitle { get; set; }
    }
}
