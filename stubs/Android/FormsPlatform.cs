// Stands in for Xamarin.Forms.Platform.Android (with .AppCompat, .FastRenderers and Xamarin.Forms.Material.Android):
// FormsAppCompatActivity, which hands the app to the host, the renderer base classes the head derives from
// (they keep a plain native view; renderers are made only when asked for, e.g. GetRenderer), and the
// platform's pass after each main-thread message: Appearing/Disappearing as the visible page changes, and
// layout of the visible page at the screen size.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Mimics the Android renderer layer. Renderers hold a plain native view made when an element
    /// is set, and GetRenderer makes one lazily per element and keeps it in a weak table.
    /// FormsAppCompatActivity maps activity start, stop and back onto the Application.
    /// FormsPlatform runs after each main-thread message: it enables and lays out the extra roots
    /// and the visible root page, and sends Appearing and Disappearing as the visible chain
    /// changes.
    /// </summary>
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }
        global::Android.Views.View View { get; }
        void SetElement(VisualElement element);
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer
        where TElement : VisualElement
    {
        protected VisualElementRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        public virtual global::Android.Views.ViewGroup ViewGroup => this;

        VisualElement IVisualElementRenderer.Element => Element;

        global::Android.Views.View IVisualElementRenderer.View => this;

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null)
                old.PropertyChanged -= OnElementPropertyChanged;
            Element = element;
            if (element != null)
                element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
            if (element != null)
            {
                // Unlike the library, which sizes renderers in its measure and layout pass, this
                // lays the renderer out at once at SizeOf times density. An element with Width 50
                // and no Height or HeightRequest, on a density-2 screen, gets 100 by 200 px.
                var d = FormsPlatform.Density;
                Layout(0, 0, (int)(FormsPlatform.SizeOf(element).Width * d), (int)(FormsPlatform.SizeOf(element).Height * d));
                OnLayout(true, 0, 0, Width, Height);
            }
        }

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Empty here, so a control added by SetNativeControl is never positioned; the library's
        /// renderers lay their control out to fill them.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
                Element.PropertyChanged -= OnElementPropertyChanged;
            base.Dispose(disposing);
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }
    }

    public class ViewRenderer : ViewRenderer<View, global::Android.Views.View>
    {
        public ViewRenderer(global::Android.Content.Context context) : base(context)
        {
        }
    }

    public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView>
    {
        public LabelRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            if (Control == null && e.NewElement != null)
                SetNativeControl(new global::Android.Widget.TextView(Context));
            // Text is copied only when the element is set, and no property handler is overridden.
            // Later Text changes don't reach the TextView, unlike the library's LabelRenderer.
            if (Control != null && e.NewElement != null)
                Control.Text = e.NewElement.Text;
            base.OnElementChanged(e);
        }
    }

    public class DatePickerRenderer : ViewRenderer<DatePicker, global::Android.Widget.EditText>
    {
        public DatePickerRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            if (Control == null && e.NewElement != null)
                SetNativeControl(new global::Android.Widget.EditText(Context));
            base.OnElementChanged(e);
        }
    }

    public class PickerRenderer : ViewRenderer<Picker, global::Android.Widget.EditText>
    {
        public PickerRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            if (Control == null && e.NewElement != null)
                SetNativeControl(new global::Android.Widget.EditText(Context));
            base.OnElementChanged(e);
        }
    }

    public class ListViewRenderer : ViewRenderer<ListView, global::Android.Widget.ListView>
    {
        public ListViewRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            if (Control == null && e.NewElement != null)
                SetNativeControl(new global::Android.Widget.ListView(Context));
            base.OnElementChanged(e);
        }
    }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        public WebViewRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            // Only the native WebView and its client are made; the element's Source is never
            // loaded, unlike the library's renderer.
            if (Control == null && e.NewElement != null)
            {
                SetNativeControl(new global::Android.Webkit.WebView(Context));
                Control.SetWebViewClient(new FormsWebViewClient(this));
            }
            base.OnElementChanged(e);
        }
    }

    public class FormsWebViewClient : global::Android.Webkit.WebViewClient
    {
        /// <summary>
        /// The renderer argument is ignored; the library's client forwards navigation events to it.
        /// </summary>
        public FormsWebViewClient(WebViewRenderer renderer)
        {
        }
    }

    public abstract class PlatformEffect : PlatformEffect<global::Android.Views.ViewGroup, global::Android.Views.View>
    {
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self)
        {
            if (self.IsDefault)
                return global::Android.Graphics.Color.Transparent;
            return new global::Android.Graphics.Color((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));
        }
    }

    public static class VisualElementExtensions
    {
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> _renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        /// <summary>
        /// The element's renderer: the one exported for its type (ExportRenderer), else a plain view group; made when
        /// first asked for and laid out at the element's size.
        /// </summary>
        public static IVisualElementRenderer GetRenderer(this VisualElement self)
        {
            // The library returns only a renderer already attached to the element, and null when
            // there is none. Here one is made on first request, with a plain view group when the
            // exported renderer lacks a matching constructor.
            if (self == null)
                return null;
            return _renderers.GetValue(self, element =>
            {
                var context = AndroidHost.TopActivity ?? (global::Android.Content.Context)AndroidHost.Application;
                IVisualElementRenderer renderer = null;
                try
                {
                    renderer = Internals.Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context);
                }
                catch (MissingMethodException)
                {
                }
                renderer = renderer ?? new PlainRenderer(context);
                renderer.SetElement(element);
                return renderer;
            });
        }

        sealed class PlainRenderer : VisualElementRenderer<VisualElement>
        {
            public PlainRenderer(global::Android.Content.Context context) : base(context)
            {
            }
        }
    }

    public class FormsAppCompatActivity : global::AndroidX.AppCompat.App.AppCompatActivity
    {
        Application _application;
        bool _started;
        bool _sleeping;

        /// <summary>Hands the app to the phone: it becomes current, gets OnStart when the activity starts, and its pages show.</summary>
        protected void LoadApplication(Application application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            Application.SetCurrentApplication(application);
            FormsPlatform.Load(this, application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (_application == null)
                return;
            if (!_started)
            {
                _started = true;
                _application.SendStart();
            }
            else if (_sleeping)
            {
                _sleeping = false;
                _application.SendResume();
            }
        }

        protected override void OnStop()
        {
            base.OnStop();
            if (_application != null && _started && !_sleeping)
            {
                _sleeping = true;
                _application.SendSleep();
            }
        }

        /// <summary>Back goes to the top modal page (else the main page); when no page takes it, the activity finishes.</summary>
        public override void OnBackPressed()
        {
            var root = FormsPlatform.RootPage(_application);
            if (root != null && root.SendBackButtonPressed())
                return;
            base.OnBackPressed();
        }
    }

    /// <summary>The platform's side of the pages: which one is visible, its layout and its Appearing/Disappearing.</summary>
    internal static class FormsPlatform
    {
        static List<Page> _visible = new List<Page>();

        static readonly System.Reflection.PropertyInfo _platformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled",
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
        static readonly Func<VisualElement, bool> _isEnabled = (Func<VisualElement, bool>)_platformEnabled.GetGetMethod(true).CreateDelegate(typeof(Func<VisualElement, bool>));
        static readonly Action<VisualElement, bool> _setEnabled = (Action<VisualElement, bool>)_platformEnabled.GetSetMethod(true).CreateDelegate(typeof(Action<VisualElement, bool>));

        /// <summary>Other roots shown over the pages (popups, slide menus), added by whoever shows them.</summary>
        public static readonly List<Func<IEnumerable<Element>>> ExtraRoots = new List<Func<IEnumerable<Element>>>();

        public static double Density => AndroidHost.Density;

        public static Size ScreenSize => new Size(AndroidHost.ScreenWidthPx / Density, (AndroidHost.ScreenHeightPx - AndroidHost.StatusBarPx) / Density);

        public static FormsAppCompatActivity Activity { get; private set; }

        public static Application Application { get; private set; }

        public static event Action<Application> Loaded;

        public static void Load(FormsAppCompatActivity activity, Application application)
        {
            Activity = activity;
            Application = application;
            Loaded?.Invoke(application);
        }

        public static Size SizeOf(VisualElement element)
        {
            var w = element.Width > 0 ? element.Width : element.WidthRequest > 0 ? element.WidthRequest : ScreenSize.Width;
            var h = element.Height > 0 ? element.Height : element.HeightRequest > 0 ? element.HeightRequest : 100;
            return new Size(w, h);
        }

        /// <summary>The top modal page, else the main page.</summary>
        public static Page RootPage(Application app)
        {
            var main = app?.MainPage;
            if (main == null)
                return null;
            var modals = main.Navigation.ModalStack;
            return modals.Count > 0 ? modals[modals.Count - 1] : main;
        }

        /// <summary>The pages shown now, from the root down (modal or main page, then each container's current page).</summary>
        public static List<Page> VisiblePages()
        {
            var list = new List<Page>();
            if (Application == null || AndroidHost.TopActivity != Activity || Activity == null || Activity.Stopped)
                return list;
            var page = RootPage(Application);
            while (page != null && !list.Contains(page))
            {
                list.Add(page);
                switch (page)
                {
                    case FlyoutPage f: page = f.IsPresented ? f.Flyout : f.Detail; break;
                    case IPageContainer<Page> c: page = c.CurrentPage; break;
                    default: page = null; break;
                }
            }
            return list;
        }

        /// <summary>
        /// Marks an element and everything under it as shown by the platform (IsPlatformEnabled), as renderers do:
        /// measuring and page dialogs wait for it.
        /// </summary>
        public static void Enable(Element root)
        {
            if (root is VisualElement ve && !_isEnabled(ve))
                _setEnabled(ve, true);
            if (root is WebView web)
                WebLoad.Shown(web);
            foreach (var child in ((IElementController)root).LogicalChildren.ToList())
                Enable(child);
        }

        /// <summary>After each main-thread message: lay out the visible root page and send Appearing/Disappearing.</summary>
        public static void Update()
        {
            foreach (var roots in ExtraRoots.ToList())
                foreach (var root in roots() ?? Enumerable.Empty<Element>())
                {
                    Enable(root);
                    if (root is Page shown && (shown.Bounds.Width != ScreenSize.Width || shown.Bounds.Height != ScreenSize.Height))
                        shown.Layout(new Rectangle(0, 0, ScreenSize.Width, ScreenSize.Height));
                }
            // The library sends Appearing and Disappearing from its page renderers as they attach
            // and detach. Here the visible chain is compared with the last one, and gone pages get
            // Disappearing deepest first. Since those handlers can change pages, the check repeats
            // up to five times.
            for (int round = 0; round < 5; round++)
            {
                var now = VisiblePages();
                if (now.Count > 0)
                {
                    Enable(now[0]);
                    var size = ScreenSize;
                    if (now[0].Bounds.Width != size.Width || now[0].Bounds.Height != size.Height)
                        now[0].Layout(new Rectangle(0, 0, size.Width, size.Height));
                }
                if (now.SequenceEqual(_visible))
                    return;
                var gone = _visible.Where(p => !now.Contains(p)).Reverse().ToList();
                var came = now.Where(p => !_visible.Contains(p)).ToList();
                _visible = now;
                foreach (var p in gone)
                    p.SendDisappearing();
                foreach (var p in came)
                    p.SendAppearing();
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class TabbedPageRenderer : VisualElementRenderer<TabbedPage>
    {
        public TabbedPageRenderer(global::Android.Content.Context context) : base(context)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android.FastRenderers
{
    public static class ImageElementManager
    {
    }
}

namespace Xamarin.Forms.Material.Android
{
    public class MaterialEntryRenderer : Platform.Android.ViewRenderer<Entry, global::Google.Android.Material.TextField.TextInputLayout>
    {
        public MaterialEntryRenderer(global::Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementChanged(Platform.Android.ElementChangedEventArgs<Entry> e)
        {
            if (Control == null && e.NewElement != null)
            {
                SetNativeControl(new global::Google.Android.Material.TextField.TextInputLayout(Context));
                Control.EditText.Text = e.NewElement.Text;
            }
            base.OnElementChanged(e);
        }
    }
}
