// Stands in for Android.Webkit, Android.Media and Android.Print of Mono.Android: a WebView that keeps its
// settings and loaded page (no engine), a MediaPlayer with its play state shown on the device, and a print
// manager that drives the document adapter and keeps the printed file in the device folder.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Webkit
{
    public enum CacheModes
    {
        Default = -1,
        NoCache = 2,
    }

    public interface IWebResourceRequest : IJavaObject
    {
        Android.Net.Uri Url { get; }
    }

    public class WebResourceError : Java.Lang.Object
    {
        internal WebResourceError(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }

    public class ConsoleMessage : Java.Lang.Object
    {
        readonly string _message;

        internal ConsoleMessage(string message)
        {
            _message = message;
        }

        public string Message() => _message;
    }

    public class WebSettings : Java.Lang.Object
    {
        public enum RenderPriority
        {
            Normal = 0,
            High = 1,
        }

        public bool DomStorageEnabled { get; set; }
        public bool JavaScriptEnabled { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool MediaPlaybackRequiresUserGesture { get; set; } = true;
        public CacheModes CacheMode { get; set; } = CacheModes.Default;
        internal bool AppCacheEnabled { get; private set; }
        internal RenderPriority Priority { get; private set; }

        public void SetAppCacheEnabled(bool flag) => AppCacheEnabled = flag;

        public void SetRenderPriority(RenderPriority priority) => Priority = priority;
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual bool OnConsoleMessage(ConsoleMessage consoleMessage) => false;

        public virtual void OnProgressChanged(WebView view, int newProgress)
        {
        }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnReceivedError(WebView view, IWebResourceRequest request, WebResourceError error)
        {
        }

        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
    }

    public class CookieManager : Java.Lang.Object
    {
        CookieManager() { }

        public static CookieManager Instance { get; } = new CookieManager();

        public void SetAcceptThirdPartyCookies(WebView webview, bool accept) => webview.AcceptThirdPartyCookies = accept;
    }

    public class WebView : Android.Views.ViewGroup
    {
        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        internal string Data { get; private set; }
        internal bool AcceptThirdPartyCookies { get; set; }
        internal WebChromeClient ChromeClient { get; private set; }
        internal WebViewClient Client { get; private set; }

        public void SetWebChromeClient(WebChromeClient client) => ChromeClient = client;

        public void SetWebViewClient(WebViewClient client) => Client = client;

        /// <summary>
        /// Only records the address: no page loads and no client callbacks run, unlike Android's
        /// WebView, which fetches the page and calls the WebViewClient and WebChromeClient.
        /// </summary>
        public void LoadUrl(string url)
        {
            Url = url;
            Data = null;
        }

        public void LoadData(string data, string mimeType, string encoding)
        {
            Url = "data:" + mimeType + "," + data;
            Data = data;
        }
    }
}

namespace Android.Media
{
    public class MediaPlayer : Java.Lang.Object
    {
        string _source;

        public event EventHandler Prepared;

        public void SetDataSource(string path) => _source = path;

        /// <summary>Prepared is raised on the main thread, as the real player does once the stream is ready.</summary>
        public void PrepareAsync() => MainLooper.Main.Post(() => Prepared?.Invoke(this, EventArgs.Empty));

        /// <summary>
        /// Start, Pause and Stop only show a line and keep no state, so they work in any order and
        /// even after Release, with an empty source; Android's MediaPlayer throws
        /// IllegalStateException when called in the wrong state.
        /// </summary>
        public void Start() => AndroidHost.Show("[audio] play " + _source);

        public void Pause() => AndroidHost.Show("[audio] pause " + _source);

        public void Stop() => AndroidHost.Show("[audio] stop " + _source);

        public void Release() => _source = null;
    }
}

namespace Android.Print
{
    public enum PrintContentType
    {
        Document = 0,
    }

    public class PageRange : Java.Lang.Object
    {
        PageRange() { }

        public static PageRange AllPages { get; } = new PageRange();
    }

    public class PrintAttributes : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public PrintAttributes Build() => new PrintAttributes();
        }
    }

    public class PrintDocumentInfo : Java.Lang.Object
    {
        public const int PageCountUnknown = -1;

        PrintDocumentInfo(string name, int pages)
        {
            Name = name;
            PageCount = pages;
        }

        internal string Name { get; }
        internal int PageCount { get; }

        public class Builder : Java.Lang.Object
        {
            readonly string _name;
            int _pages = -1;

            public Builder(string name)
            {
                _name = name;
            }

            /// <summary>
            /// The content type is ignored; Android's builder stores it in the document info.
            /// </summary>
            public Builder SetContentType(PrintContentType type) => this;

            public Builder SetPageCount(int pageCount)
            {
                _pages = pageCount;
                return this;
            }

            public PrintDocumentInfo Build() => new PrintDocumentInfo(_name, _pages);
        }
    }

    public abstract class PrintDocumentAdapter : Java.Lang.Object
    {
        public abstract void OnLayout(PrintAttributes oldAttributes, PrintAttributes newAttributes, CancellationSignal cancellationSignal, LayoutResultCallback callback, Bundle extras);

        public abstract void OnWrite(PageRange[] pages, ParcelFileDescriptor destination, CancellationSignal cancellationSignal, WriteResultCallback callback);

        public class LayoutResultCallback : Java.Lang.Object
        {
            internal Action<PrintDocumentInfo> Finished;
            internal Action<string> Ended;

            public virtual void OnLayoutCancelled() => Ended?.Invoke("cancelled");

            public virtual void OnLayoutFinished(PrintDocumentInfo info, bool changed) => Finished?.Invoke(info);
        }

        public class WriteResultCallback : Java.Lang.Object
        {
            internal Action<string> Ended;

            public virtual void OnWriteCancelled() => Ended?.Invoke("cancelled");

            public virtual void OnWriteFinished(PageRange[] pages) => Ended?.Invoke(null);

            public virtual void OnWriteFailed(string error) => Ended?.Invoke("failed: " + error);
        }
    }

    public class PrintManager : Java.Lang.Object
    {
        /// <summary>
        /// The system print flow: lays the document out, has it written to a file under "print" in the device folder,
        /// and shows "[print] name" (or why it did not print).
        /// </summary>
        public void Print(string printJobName, PrintDocumentAdapter documentAdapter, PrintAttributes attributes)
        {
            // Unlike Android, no print dialog opens, no PrintJob is returned, and the adapter's
            // OnStart and OnFinish are not called: layout and write run at once on the main
            // looper.
            MainLooper.Main.Post(() =>
            {
                var layout = new PrintDocumentAdapter.LayoutResultCallback();
                layout.Ended = why => AndroidHost.Show("[print] " + printJobName + " " + why);
                layout.Finished = info =>
                {
                    var dir = System.IO.Path.Combine(AndroidHost.DataDir, "print");
                    System.IO.Directory.CreateDirectory(dir);
                    var file = System.IO.Path.Combine(dir, (info.Name ?? printJobName));
                    var write = new PrintDocumentAdapter.WriteResultCallback();
                    write.Ended = why => AndroidHost.Show("[print] " + printJobName + (why == null ? " " + file : " " + why));
                    documentAdapter.OnWrite(new[] { PageRange.AllPages }, new ParcelFileDescriptor(file), new CancellationSignal(), write);
                };
                documentAdapter.OnLayout(new PrintAttributes(), attributes, new CancellationSignal(), layout, null);
            });
        }
    }
}
