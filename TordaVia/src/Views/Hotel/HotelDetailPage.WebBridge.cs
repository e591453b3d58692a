/*
 * Intercepts web view navigations whose URL starts with "startftf", decodes the Base64 JSON after
 * that prefix and passes it to the view model. After each page load, it reads the page height and
 * clears the view model's loading flag.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using TordaVia.Services;
using Xamarin.Essentials;
using TordaVia.Utils;
using System.Linq;
using FFImageLoading.Forms;
using System.Text;

namespace TordaVia.Views.Hotel
{
    public partial class HotelDetailPage : ContentPage
    {
        public HotelDetailPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void OnPageNavigating(object sender, Xamarin.Forms.WebNavigatingEventArgs e)
        {
            if (e.Url.StartsWith("startftf"))
            {
                // Cancelling stops the web view from trying to load the custom URL.
                e.Cancel = true;

                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        // Skips the eight characters of "startftf", leaving only the Base64 text.
                        var encodedJson = e.Url.Substring(8);
                        var jsonBytes = Convert.FromBase64String(encodedJson);
                        var json = Encoding.UTF8.GetString(jsonBytes).Replace("/", "");

                        var haveOrderInfo = json.Contains("orderInfo");
                        var haveAmount = json.Contains("amount");

                        // Both key names must appear in the text before parsing; a payload missing
                        // either is ignored.
                        if (haveOrderInfo && haveAmount)
                        {
                            var responseTransaction = System.Text.Json.JsonSerializer.Deserialize<ResponseTransaction>(json);
                            ((HotelDetailViewModel)BindingContext).ViewResponseTransfer(responseTransaction);
                        }
                    }
                    catch 
                    {
                    }
                });

            }
        }

        private async void web_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Waits two seconds so the page can render before its scroll height is read.
            await Task.Delay(2000);
            var height = await web.EvaluateJavaScriptAsync("document.body.scrollHeight;");
            HeightWeb = Convert.ToDouble(height);

            ((HotelDetailViewModel)BindingContext).LoadingBar = false;
        }
    }
}
