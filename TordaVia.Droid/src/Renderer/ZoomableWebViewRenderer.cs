/*
 * Replaces the renderer for every Xamarin.Forms WebView. It enables JavaScript and window opening,
 * turns off caching on API 19 and above, and installs TitleWebViewClient. On a load error whose
 * description lacks ERR_NAME and ERR_FAILED, that client swaps the page for an Indonesian
 * no-connection message with a link back to the failed URL. It keeps that URL in urlori: a
 * navigation from the resulting data page opens urlori outside the app, and a navigation from any
 * other page clears it.
 */
using System;
using Android.Content;
using Android.Net;
using Android.Webkit;
using TordaVia.Droid.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.WebView), typeof(TordaVia.Droid.Renderer.ZoomableWebViewRenderer))]
namespace TordaVia.Droid.Renderer
{
    public class ZoomableWebViewRenderer : WebViewRenderer
    {
        public ZoomableWebViewRenderer(Context context) : base(context)
        {

        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            { 
                Control.Settings.JavaScriptCanOpenWindowsAutomatically = true;
            }
            this.Control.Settings.JavaScriptEnabled = true;
            if ((int)Android.OS.Build.VERSION.SdkInt >= 19)
                this.Control.Settings.CacheMode = CacheModes.NoCache;
            this.Control.SetWebViewClient(new TitleWebViewClient(this));
        }

        internal class TitleWebViewClient : FormsWebViewClient
        {
            public TitleWebViewClient(WebViewRenderer renderer) : base(renderer)
            {

            }
            public override void OnReceivedError(global::Android.Webkit.WebView view, global::Android.Webkit.IWebResourceRequest request, global::Android.Webkit.WebResourceError error)
            {
                // The pattern matches those codes anywhere in the description. A null description
                // counts as empty, so it gets the message.
                if (!(new System.Text.RegularExpressions.Regex(".*(ERR_NAME|ERR_FAILED).*")).IsMatch(error.Description ?? ""))
                {
                    // Only the first failure's URL is kept until a navigation from a non-data page
                    // clears it.
                    if (urlori == null)
                    {
                        urlori = (view.Url ?? "");
                    }
					Console.WriteLine("URL ORI: " + urlori);
                    // "&ref=sap_app" is appended to urlori as it is, with no "?" added.
                    view.LoadData("INTERNET TIDAK TERSEDIA, MOHON CEK KONEKSI INTERNET TERLEBIH DAHULU.<br>" +
                        " Akses memalui browser dengan cara <a href='"+ urlori+"&ref=sap_app'>KLIK DISINI</a> " +
                    error.Description, "text/html; charset=utf-8", "UTF-8");
                }
            }

            string urlori;

            public override bool ShouldOverrideUrlLoading(global::Android.Webkit.WebView view, global::Android.Webkit.IWebResourceRequest request)
            {
                Console.WriteLine("WEBZ: " + view.Url);
                // A page loaded through LoadData has a data: URL. Navigating from it opens urlori,
                // without the &ref suffix, through an ACTION_VIEW intent, and returning false
                // still lets the WebView load the request.
                if (!string.IsNullOrEmpty(urlori) && view.Url.StartsWith("data", StringComparison.Ordinal))
                {

                    var uri = Android.Net.Uri.Parse(urlori);
                    var intent = new Intent(Intent.ActionView, uri);
                    view.Context.StartActivity(intent);
                    return false;
                }
                // Leaving a normal page resets urlori so the next failure records its own URL.
                urlori = null;
                return base.ShouldOverrideUrlLoading(view, request);
            }
        }
    }
}
