/*
 * Code-behind for a hotel detail page: it slides a price bar in after one second, hands the
 * WebView to the view model, and starts loading detail for the chosen search item and query. The
 * WebView works as a bridge: injected JavaScript polls until a polite live region has children,
 * then passes the text of the lang 'id' span either to a page function or, by redirecting to a
 * sentinel URL, back to OnPageNavigating, which forwards it to the view model. On leaving, the
 * page cancels the view model's _ct and may clear a shared timer flag.
 */
using TordaVia.Models.APIModels.Hotel;
using TordaVia.Models.Hotel;
using TordaVia.ViewModels.Hotel;
using Newtonsoft.Json;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Prism;
using TordaVia.Utils;
using Acr.UserDialogs;
using Xam.Plugin.WebView.Abstractions;
using Xam.Plugin.WebView.Abstractions.Delegates;

namespace TordaVia.Views.Hotel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotelDetailPage : ContentPage
    {

        HotelDetailPageViewModel _bc;
        StoppableTimer _htimer;
        public HotelDetailPage()
        {
            InitializeComponent();
            RoomList.ItemTemplate = RoomItemTemplate(RoomList.ItemTemplate);

            _bc = BindingContext as HotelDetailPageViewModel;

            PriceBar.TranslateTo(0, PriceBar.Height + 100, 0);

            Device.BeginInvokeOnMainThread(() =>
            {
                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                    {
                        PriceBar.TranslateTo(0, 0, 400, Easing.SpringOut);
                        return false;
                    });
            });

        }



        public HotelDetailPage(HotelSearchItem item, HotelSearchQuery q)
        {
            InitializeComponent();
            RoomList.ItemTemplate = RoomItemTemplate(RoomList.ItemTemplate);

            _bc = BindingContext as HotelDetailPageViewModel;

            _bc.SetWebView(web);

            PriceBar.TranslateTo(0, PriceBar.Height + 100, 0);

            Device.BeginInvokeOnMainThread(() =>
            {
                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    PriceBar.TranslateTo(0, 0, 400, Easing.SpringOut);
                    return false;
                });
            });

            HotelDetailPageViewModel d = BindingContext as HotelDetailPageViewModel;
            if (d != null)
            {
                d.HotelQuery = q;
                d.HotelSelectedDetail = item;
                d.LoadingHotelDetail(item.code, q);
            }
        }

        void OnPageNavigating(object sender, WebNavigatingEventArgs e)
        {

            Console.WriteLine("web> " + e.Url);
            if (e.Url.Contains(@"http://mm.cc/"))
            {
                // Cancelling keeps the WebView on its current page while the text in the URL is
                // handed to the view model.
                e.Cancel = true;

                HotelDetailPageViewModel d = BindingContext as HotelDetailPageViewModel;
                if (d != null)
                {
                    Uri uri = new Uri(e.Url);
                    d.OnTransalteFound(web, Uri.UnescapeDataString(e.Url).Substring(13));
                }

            }
        }
        void web_OnNavigationCompleted(object sender, string e)
        {

            try
            {
                Console.WriteLine("load: " + e);
                // The script checks every 500 ms and stops once the live region has a child, then
                // calls the page's own function with the span's text; any exception from this call
                // is ignored.
                string js = @"var si=setInterval(()=>{document.querySelector(""div[aria-live='polite']"").childElementCount>0&&(clearInterval(si),terjemahkan(document.querySelector(""span[lang='id']"").innerText))},500);";
                Console.WriteLine("injecting js: " + js);
                web.EvaluateJavaScriptAsync(js);
            }
            catch
            {

            }


        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // The check runs once, half a second after the page disappears, against the navigation
            // stack as it is at that moment.
            Device.StartTimer(TimeSpan.FromSeconds(0.5), () =>
            {
                Console.WriteLine("navii: " + JsonConvert.SerializeObject(Application.Current.MainPage.Navigation.NavigationStack.ToList().Select(x => x.Title ?? "")));
                // IsTimerRunning is static and shared, so it is cleared only when no page titled
                // "Hotel Detail" remains on the stack.
                var isNavStackHaveTransHistory = Application.Current.MainPage.Navigation.NavigationStack.ToList().Any(x => (x.Title ?? "") == "Hotel Detail");
                if (!isNavStackHaveTransHistory)
                {
                    Console.WriteLine("destroy timer");

                    if (_bc != null)
                    {
                        HotelDetailPageViewModel.IsTimerRunning = false;
                    }
                }
                return false;
            });

            // This cancel runs at once, before the delayed stack check above.
            if (_bc._ct != null)
                _bc._ct.Cancel();
        }



        void web_OnNavigationStarted(object sender, DecisionHandlerDelegate e)
        {

        }

        void web_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // Each navigation schedules a single injection three seconds later; the script's
            // redirect then reaches OnPageNavigating.
            Device.StartTimer(TimeSpan.FromSeconds(3), () =>
            {
                //triggers when page loaded
                string js = @"var si=setInterval(()=>{document.querySelector(""div[aria-live='polite']"").childElementCount>0&&(clearInterval(si),window.location.href=""http://mm.cc/""+(document.querySelector(""span[lang='id']"").innerText))},500);";
                Console.WriteLine("injecting jso: " + js);
                web.Eval(js);
                return false;
            });
        }
    }
}
