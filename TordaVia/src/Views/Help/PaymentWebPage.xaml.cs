/*
 * Creates a payment through the backend API, opens the returned checkout URL in a web view, and
 * restyles each loaded page with injected jQuery. The four-argument constructor starts the
 * request. If the request fails, an alert is shown and the page is popped. Navigation is watched
 * for a redirect to the payment-return host. On success, the flight report page is pushed with the
 * transaction id, and earlier payment pages are removed from the main navigation stack.
 */
using System;
using System.Linq;
using System.Web;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Views.Flight;
using Prism;
using Refit;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Help
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentWebPage
    {
        /// <summary>
        /// Only the four-argument constructor sets this. The parameterless constructor leaves it
        /// null and never calls the API.
        /// </summary>
        IGrassAPI _api;
        public PaymentWebPage()
        {
            InitializeComponent();
            Webz.Navigating += OnNavigating;

        }

        public PaymentWebPage(string trxid, string paymentid, string serviceid, string typeprice)
        {
            InitializeComponent();
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            Webz.Navigating += OnNavigating;
            Webz.Navigated += OnNavigated;
            // This is async void, so the constructor returns before the payment exists. Any
            // failure is handled inside the call itself.
            GetNicepayUrls(trxid,paymentid,serviceid,typeprice);
        }

        
        private void OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            BusyIndicator.IsVisible = false;
            // These scripts assume the loaded page has jQuery. They are not awaited, and they run
            // again after every completed navigation.
            Webz.EvaluateJavaScriptAsync("$(\"#optionsINDO\").parent().hide();$(\"#back_url\").css(\"display\",\"none\");$(\"#change_button\").attr(\"disabled\",true)");
            Webz.EvaluateJavaScriptAsync("$(\"#td_image img\").attr(\"src\",\"https://merchant.example/assets/img/logo/logo.png\")");
            Webz.EvaluateJavaScriptAsync("$(\"#section01_box\").css(\"box-shadow\",\"none\").css(\"background-color\",\"white\").css(\"border\",\"12px solid #fff\");$(\"#section02_box\").css(\"box-shadow\",\"none\").css(\"background-color\",\"white\").css(\"border\",\"12px solid #fff\");$(\"body\").css(\"background-color\",\"#f2f4f4\").css(\"padding-left\",\"10px\").css(\"padding-right\",\"10px\")");
            System.Console.WriteLine("Navigated: " + e.Url);
        }

        async void GetNicepayUrls(string trxid, string paymentid, string serviceid, string typeprice)
        {

            try
            {
                // This is an anonymous object, so its property names come from the member and
                // variable names, for example ClientId and trxid.
                var request = new { Constants.ClientId, trxid, paymentid, serviceid, typeprice };
                BusyIndicator.IsVisible = true;
                PaymentCreateModel result = await _api.CreatePayment(request, Constants.Authorization);
                // Any status code other than 200 is treated as a failed payment.
                if (result.Status.Code == 200)
                {
                    Webz.Source = result.Details.Url;
                }
                else
                {
                    await DisplayAlert("KESALAHAN", "Gagal membuat pembayaran, silahkan ulangi lagi.", "Kembali");
                    await Navigation.PopAsync();
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("KESALAHAN", "Gagal membuat pembayaran, silahkan ulangi lagi. " + ex.Message, "Kembali");
                await Navigation.PopAsync();
            }
        }


        async void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            System.Console.WriteLine("Navigating: " + e.Url);
            // Only absolute URLs on the return host that contain "success=" are handled here.
            // Every other URL loads normally.
            if (Uri.TryCreate(e.Url, UriKind.Absolute, out Uri uri) && IsPaymentReturnHost(uri.Host) && e.Url.Contains("success="))
            {
                var txid = HttpUtility.ParseQueryString(uri.Query).Get("transaction_id");
                // The comparison is case-sensitive, so "True" or a missing value counts as a
                // failure.
                if (!"true".Equals(HttpUtility.ParseQueryString(uri.Query).Get("success")))
                {
                    await DisplayAlert("KESALAHAN", "Gagal membuat pembayaran, silahkan ulangi lagi. ", "Kembali");
                    await Navigation.PopAsync();
                }
                else
                {
                    await Navigation.PushAsync(new FlightDetailReportPage(new ReportPayment() 
                    {
                        Name = txid
                    }));
                    // ToList copies the stack so that pages can be removed while looping over it.
                    foreach (Page p in PrismApplicationBase.Current.MainPage.Navigation.NavigationStack.ToList())
                    {
                        if(p.Title.Contains("Metode Pembayaran") || p.Title.Equals("Pembayaran"))
                        {
                            PrismApplicationBase.Current.MainPage.Navigation.RemovePage(p);
                        }
                    }
                }
            }
            // The spinner is shown for every navigation, including a handled redirect. OnNavigated
            // hides it again.
            BusyIndicator.IsVisible = true;
        }

        private static bool IsPaymentReturnHost(string host)
        {
            // Accepts the host itself or any subdomain, ignoring case. For example,
            // "pay.payment-return.example" passes, but "xpayment-return.example" fails because the
            // leading dot is required.
            return host.Equals("payment-return.example", StringComparison.OrdinalIgnoreCase)
                || host.EndsWith(".payment-return.example", StringComparison.OrdinalIgnoreCase);
        }
    }
}
