using System;
using Xamarin.Forms;

namespace TordaVia.Controls
{
    /// <summary>
    /// A WebView whose platform renderer lets page video play inline and reports the page's
    /// console messages through OnLogging and its load progress (0 to 100) through OnProgress.
    /// </summary>
    public class WebViewVideo : WebView
    {
        public EventHandler<WebEvent> OnLogging { get; set; }

        public EventHandler<WebEvent> OnProgress { get; set; }
    }

    public class WebEvent : EventArgs
    {
        public string Data { get; set; }
    }
}
