using System;
using System.Threading.Tasks;
using System.Web;
using Xamarin.Forms;

namespace TordaVia.Views.Help
{
    /// <summary>
    /// The payment gateway's page for a payment address. WaitingForPayment opens it and ends when
    /// the gateway sends the page on to the payment-return address (true when success=true) or the
    /// page is closed (false).
    /// </summary>
    public class GrassWebPaymentPage : ContentPage
    {
        readonly TaskCompletionSource<bool> _result = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        bool _modal;
        bool _leaving;

        public GrassWebPaymentPage(string url)
        {
            Title = "Pembayaran";
            var web = new WebView { Source = url };
            web.Navigating += OnNavigating;
            Content = web;
        }

        /// <summary>
        /// modal: the page opens as a modal page, else on the current navigation stack.
        /// </summary>
        public Task<bool> WaitingForPayment(bool modal)
        {
            _modal = modal;
            if (modal)
            {
                Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(this));
            }
            else
            {
                Application.Current.MainPage.Navigation.PushAsync(this);
            }
            return _result.Task;
        }

        async void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            if (!Uri.TryCreate(e.Url, UriKind.Absolute, out Uri uri) || !IsPaymentReturnHost(uri.Host) || !e.Url.Contains("success="))
            {
                return;
            }
            e.Cancel = true;
            if (_result.Task.IsCompleted || _leaving)
            {
                return;
            }
            // The page goes first, so that what the caller opens next isn't the page popped.
            _leaving = true;
            if (_modal)
            {
                await Navigation.PopModalAsync();
            }
            else
            {
                await Navigation.PopAsync();
            }
            _result.TrySetResult(HttpUtility.ParseQueryString(uri.Query).Get("success") == "true");
        }

        protected override bool OnBackButtonPressed()
        {
            _result.TrySetResult(false);
            return base.OnBackButtonPressed();
        }

        private static bool IsPaymentReturnHost(string host)
        {
            return host.Equals("payment-return.example", StringComparison.OrdinalIgnoreCase)
                || host.EndsWith(".payment-return.example", StringComparison.OrdinalIgnoreCase);
        }
    }
}
