// Stands in for the WebView renderer's page loading (Xamarin.Forms.Platform.Android's WebViewRenderer with its
// FormsWebViewClient): a shown WebView whose UrlWebViewSource is new loads it, raising Navigating for each address
// (redirects included; a cancel stops there) and Navigated when the page has come, and follows the page's meta refresh
// while the WebView stays in the app. The phone reaches only this machine: a page elsewhere is only shown as its
// address (Navigating, then Navigated as a page that can't be reached; a redirect there raises Navigating, nothing
// more). No script runs: a script gets what the site answers only where a test playing the site gave it (Answers),
// else null, as from a page that doesn't have it.
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.Runtime;

namespace Xamarin.Forms.Platform.Android
{
    internal static class WebLoad
    {
        sealed class Loaded
        {
            public string Url;
        }

        /// <summary>What the sites answer to a script, by the script's text.</summary>
        public static readonly ConcurrentDictionary<string, string> Answers = new ConcurrentDictionary<string, string>();

        static readonly ConditionalWeakTable<WebView, Loaded> _loaded = new ConditionalWeakTable<WebView, Loaded>();
        static readonly HttpClient Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        /// <summary>On the main thread, for a WebView the platform shows.</summary>
        public static void Shown(WebView view)
        {
            var url = (view.Source as UrlWebViewSource)?.Url;
            if (!_loaded.TryGetValue(view, out var loaded))
            {
                loaded = _loaded.GetOrCreateValue(view);
                ((IWebViewController)view).EvaluateJavaScriptRequested += script => Task.FromResult(Answers.TryGetValue(script, out var a) ? a : "null");
            }
            if (string.IsNullOrEmpty(url) || loaded.Url == url)
                return;
            loaded.Url = url;
            Load(view, loaded, url, WebNavigationEvent.NewPage);
        }

        static async void Load(WebView view, Loaded loaded, string url, WebNavigationEvent how)
        {
            for (int hop = 0; hop < 10; hop++)
            {
                var local = Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.IsLoopback;
                var navigating = new WebNavigatingEventArgs(how, view.Source, url);
                view.SendNavigating(navigating);
                if (navigating.Cancel || !local)
                {
                    if (!navigating.Cancel && hop == 0)
                        view.SendNavigated(new WebNavigatedEventArgs(how, view.Source, url, WebNavigationResult.Failure));
                    return;
                }
                string html = null;
                try
                {
                    using (var res = await Http.GetAsync(uri))
                    {
                        if ((int)res.StatusCode >= 300 && (int)res.StatusCode < 400 && res.Headers.Location != null)
                        {
                            url = new Uri(uri, res.Headers.Location).ToString();
                            how = WebNavigationEvent.NewPage;
                            continue;
                        }
                        if (res.IsSuccessStatusCode)
                            html = await res.Content.ReadAsStringAsync();
                    }
                }
                catch (HttpRequestException)
                {
                }
                view.SendNavigated(new WebNavigatedEventArgs(how, view.Source, url, html == null ? WebNavigationResult.Failure : WebNavigationResult.Success));
                if (html == null)
                    return;
                var title = Regex.Match(html, @"<title>([^<]*)</title>", RegexOptions.IgnoreCase);
                if (how == WebNavigationEvent.NewPage && title.Success)
                    AndroidHost.Show("[web] " + title.Groups[1].Value.Trim());
                var refresh = Regex.Match(html, @"<meta\s+http-equiv=""refresh""\s+content=""(\d+)""", RegexOptions.IgnoreCase);
                if (refresh.Success)
                {
                    var page = url;
                    MainLooper.Main.PostDelayed(() =>
                    {
                        if (loaded.Url == (view.Source as UrlWebViewSource)?.Url && InApp(view))
                            Load(view, loaded, page, WebNavigationEvent.Refresh);
                    }, TimeSpan.FromSeconds(int.Parse(refresh.Groups[1].Value)));
                }
                return;
            }
        }

        static bool InApp(Element element)
        {
            while (element != null && !(element is Application))
                element = element.Parent;
            return element != null;
        }
    }
}
