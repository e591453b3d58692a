// Stands in for the web engine behind Xamarin.Forms' WebView (the platform renderer's part): a WebView the platform
// shows loads its source, with Navigating and then Navigated, as the page would load; it fetches nothing and runs no
// script, so a script gets what the site answers only where a test playing the site gave it (Answers), else null, as
// from a page that doesn't have it.
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Android.Runtime
{
    internal static class WebEngine
    {
        static readonly ConditionalWeakTable<WebView, object> _attached = new ConditionalWeakTable<WebView, object>();

        /// <summary>What the sites answer to a script, by the script's text.</summary>
        public static readonly ConcurrentDictionary<string, string> Answers = new ConcurrentDictionary<string, string>();

        /// <summary>On the main thread, when the platform first shows the WebView.</summary>
        public static void Attach(WebView web)
        {
            if (_attached.TryGetValue(web, out _))
                return;
            _attached.Add(web, new object());
            ((IWebViewController)web).EvaluateJavaScriptRequested += script => Task.FromResult(Answers.TryGetValue(script, out var a) ? a : "null");
            web.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == WebView.SourceProperty.PropertyName)
                    Load(web);
            };
            Load(web);
        }

        static void Load(WebView web)
        {
            var source = web.Source;
            if (source == null)
                return;
            var url = (source as UrlWebViewSource)?.Url ?? "";
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
            ((IWebViewController)web).SendNavigating(navigating);
            if (!navigating.Cancel)
                MainLooper.Main.Post(() => ((IWebViewController)web).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, WebNavigationResult.Success)));
        }
    }
}
