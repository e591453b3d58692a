/*
 * Renders WebViewVideo. After the base renderer builds the native WebView, it installs
 * MyChromeWeb, switches the view to a hardware layer, allows media to play without a user gesture
 * and raises the render priority. MyChromeWeb forwards page console messages and load progress to
 * the control's OnLogging and OnProgress handlers as WebEvent objects with string Data.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using TordaVia.Controls;
using TordaVia.Droid.Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using WebView = Android.Webkit.WebView;
using Orientation = Android.Content.Res.Orientation;


[assembly: ExportRenderer(typeof(WebViewVideo), typeof(WebViewVideoRenderer))]
namespace TordaVia.Droid.Renderer
{
    public class WebViewVideoRenderer : WebViewRenderer
    {
        Context ctx;

        public WebViewVideoRenderer(Context context) : base(context) 
        {
            ctx = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);
            // The export ties this renderer to WebViewVideo, so the cast yields the control whose
            // handlers MyChromeWeb will raise.
            Control.SetWebChromeClient(new MyChromeWeb(Element as WebViewVideo));
            Control.SetLayerType(LayerType.Hardware, null);
            var settings = Control.Settings;
            // Lets audio and video start without a tap, such as autoplaying media.
            settings.MediaPlaybackRequiresUserGesture = false;
            settings.SetRenderPriority(Android.Webkit.WebSettings.RenderPriority.High);
          
        }
    }

    public class MyChromeWeb : WebChromeClient
    {
        WebViewVideo control;

        public MyChromeWeb(WebViewVideo control)
        {
            this.control = control;
        }

        public override bool OnConsoleMessage(ConsoleMessage consoleMessage)
        {
            // Data is the console message text, or null when no message object is passed.
            control.OnLogging?.Invoke(this, new WebEvent() {Data = consoleMessage?.Message() });
            // The base result is returned after forwarding, so default console handling still
            // applies.
            return base.OnConsoleMessage(consoleMessage);
        }

        public override void OnProgressChanged(WebView view, int newProgress)
        {
            // newProgress runs from 0 to 100 and is sent as text, for example "75".
            control.OnProgress?.Invoke(this, new WebEvent() {Data = newProgress.ToString() });
        }
    }
}
