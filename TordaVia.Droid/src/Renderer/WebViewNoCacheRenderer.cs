/*
 * Replaces the renderer for every Xamarin.Forms WebView and configures the native WebView once the
 * base renderer has created it. It accepts third-party cookies, enables DOM storage, JavaScript,
 * script-opened windows and the app cache, blocks cross-file access from file URLs, and installs a
 * plain WebChromeClient.
 */
using Android.Content;
using Android.Webkit;
using TordaVia.Droid.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Xamarin.Forms.WebView), typeof(WebViewNoCacheRenderer))]
namespace TordaVia.Droid.Renderer
{
    /// <summary>
    /// Implementation WebView
    /// </summary>
    public class WebViewNoCacheRenderer : WebViewRenderer
    {
        public WebViewNoCacheRenderer(Context context) : base(context)
        {
        }
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);
            // Control is read without a null check, so this relies on the base call having created
            // the native WebView.
            CookieManager.Instance.SetAcceptThirdPartyCookies(this.Control, true);
            var settings = Control.Settings;
            settings.DomStorageEnabled = true;
            settings.JavaScriptEnabled = true;
            settings.JavaScriptCanOpenWindowsAutomatically = true;
            settings.SetAppCacheEnabled(true);

            // These two settings stop pages loaded from file URLs from reading other files or
            // content from other origins.
            settings.AllowUniversalAccessFromFileURLs = false;
            settings.AllowFileAccessFromFileURLs = false;
            // A bare WebChromeClient gives the default handling for page events.
            Control.SetWebChromeClient(new WebChromeClient());
        }
    }
}
