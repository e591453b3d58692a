/*
 * Shows a PDF receipt in a web view by passing its address, escaped, to an online PDF viewer, and
 * lets the user download it to open or share. LoadById builds a receipt address from a receipt
 * type and ids, then hands it to LoadUrl. LoadUrl stores the raw address and title, which the
 * toolbar downloads reuse. The page title shows a loading text until the web view finishes
 * navigating. LoadUrl or LoadById must run before either toolbar item, since the downloads use the
 * stored address.
 */
using Acr.UserDialogs;
using TordaVia.Services;
using System;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TordaVia.Views.Help
{
    public partial class PDFViewerPage : ContentPage
    {
        string basepdfurl;
        private string _title;

        public enum ReceiptType
        {
            AIRLINE = 0,
            PELNI = 1,
            KAI = 2,
            PPOB = 3,
            HOTEL = 4,
            REBOOK = 5,
            REFUND = 6,
            PRODUCT = 7
        }

        public PDFViewerPage()
        {
            InitializeComponent();

            web.Navigated += OnCompleted;
            Title = "Loading...";
        }

        /// <summary>
        /// The Navigated event is raised at the end of every navigation, whatever its result, so
        /// the stored title replaces the loading text even when the page fails to load.
        /// </summary>
        private void OnCompleted(object sender, WebNavigatedEventArgs e)
        {
            Title = _title;
        }

        public void LoadUrl(string pdfurl, string title = "")
        {
            this.basepdfurl = pdfurl;
            this._title = title;
            // The address is escaped so that its own ? and & characters stay inside the viewer's
            // file parameter.
            var url = "https://pdf-viewer.example/viewer/pdf?file=" + Uri.EscapeDataString(pdfurl);
            Console.WriteLine("load pdf: " + url);
            web.Source = url;
        }

        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            await DownloadToLocal();
        }

        private async Task DownloadToLocal(bool open = false)
        {
            /**
             * Download PDF to local
             */
            var DownloadFileName = DependencyService.Get<ILocalFileProvider>().SetCachedFile("e-receipt_" + this.basepdfurl.GetHashCode() + ".pdf");

            using (var wc = new WebClient())
            {
                UserDialogs.Instance.ShowLoading("Loading...");
                try
                {
                    await wc.DownloadFileTaskAsync(this.basepdfurl, DownloadFileName);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("download pdf failed: " + ex.Message);
                    // On failure the finally block still hides the loading dialog, and nothing is
                    // opened or shared.
                    return;
                }
                finally
                {
                    UserDialogs.Instance.HideLoading();
                }

                // The second toolbar item passes true, which opens the file in the platform PDF
                // handler; the first item shares it under the stored title.
                if (open)
                {
                    DependencyService.Get<ILocalFileProvider>().OpenPdf(DownloadFileName);
                }
                else
                {
                    await Share.RequestAsync(new ShareFileRequest
                    {
                        Title = this._title,
                        File = new ShareFile(DownloadFileName)
                    });
                }
            }
        }

        public void LoadById(string ids, ReceiptType type, string title = "", string args = "")
        {
            this._title = title;

            // REFUND has no case, so its ids follow the base address with no receipt path.
            var morepath = "";
            switch (type)
            {
                case ReceiptType.AIRLINE:
                    morepath = "airlines/receipt/";
                    break;
                case ReceiptType.HOTEL:
                    morepath = "hotels/receipt/";
                    break;
                case ReceiptType.KAI:
                    morepath = "trains/receipt/";
                    break;
                case ReceiptType.PPOB:
                    morepath = "ppob/receipt/";
                    break;
                case ReceiptType.REBOOK:
                    morepath = "airlines/receipt/rebook/";
                    break;
                case ReceiptType.PRODUCT:
                    morepath = "orders/receipt/";
                    break;
                case ReceiptType.PELNI:
                    morepath = "pelni/receipt/";
                    break;
            }

            // Every "/rest" is removed from the endpoint. Example: KAI with ids "123" and no args
            // gives base + "/trains/receipt/123?rand=457". When args is not empty, rand is joined
            // with & instead. The millisecond value (0–999) changes the address between loads.
            var url = Constants._API_ENDPOINT22.Replace("/rest", "") + "/" + morepath + ids + args + ((string.IsNullOrEmpty(args) ? "?rand=" : "&rand=")) + DateTime.Now.Millisecond;
            LoadUrl(url, title);
        }

        private async void ToolbarItem_Clicked_1(object sender, EventArgs e)
        {
            await DownloadToLocal(true);
        }
    }
}
