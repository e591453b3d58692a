// Stands in for Xamarin.Forms.Platform.Android's start-up part: Forms.Init (the real Xamarin.Forms core set up
// on the host's main looper: platform services, system resources, the registrar over ExportRenderer /
// ExportEffect / Dependency) and ExportRendererAttribute.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.Runtime;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    /// <summary>
    /// Brings up the Xamarin.Forms core once per process. Init loads the app's referenced
    /// assemblies and installs the platform services, device info, ticker and system resources. It
    /// registers the exported renderers and fonts, and hooks the platform's update pass to run
    /// after every main-looper message. Later Init calls only replace Context.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }

        public ExportRendererAttribute(Type handler, Type target, Type[] supportedVisuals) : base(handler, target, supportedVisuals)
        {
        }
    }

    public static class Forms
    {
        static bool _coreReady;

        public static bool IsInitialized { get; private set; }

        public static global::Android.Content.Context Context { get; private set; }

        /// <summary>
        /// Sets up the Xamarin.Forms core for the activity: Device.PlatformServices on the main looper, the phone idiom
        /// and screen, the system resources, and the registrar over every loaded assembly of the app.
        /// </summary>
        public static void Init(global::Android.Content.Context activity, global::Android.OS.Bundle bundle)
        {
            Context = activity;
            if (!_coreReady)
            {
                LoadReferences(activity.GetType().Assembly, new HashSet<string>());
                Device.PlatformServices = new Platform.Android.AndroidPlatformServices();
                // The idiom is always Phone here; Xamarin.Forms on Android picks Phone, Tablet, TV
                // or Watch from the device's UI mode and screen width.
                Device.SetIdiom(TargetIdiom.Phone);
                Device.Info = new Platform.Android.AndroidDeviceInfo();
                Ticker.SetDefault(new Platform.Android.AndroidTicker());
                DependencyService.Register<ISystemResourcesProvider, Platform.Android.ResourcesProvider>();
                Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute), typeof(ExportFontAttribute) });
                MainLooper.Main.AfterMessage += Platform.Android.FormsPlatform.Update;
                _coreReady = true;
            }
            IsInitialized = true;
        }

        /// <summary>Loads the head's referenced assemblies (the app among them), as the APK's assemblies all are on a phone.</summary>
        static void LoadReferences(Assembly asm, HashSet<string> seen)
        {
            foreach (var name in asm.GetReferencedAssemblies())
            {
                if (!seen.Add(name.Name) || name.Name.StartsWith("System", StringComparison.Ordinal) || name.Name == "netstandard")
                    continue;
                try
                {
                    LoadReferences(Assembly.Load(name), seen);
                }
                catch (FileNotFoundException)
                {
                }
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class AndroidPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !MainLooper.Main.IsMainThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light in this stub; Xamarin.Forms on Android reads the night-mode bits of the
        /// current configuration.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => MainLooper.Main.Post(action);

        public Ticker CreateTicker() => new AndroidTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return Convert.ToHexString(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }

        /// <summary>Android's named font sizes (sp).</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new System.Net.Http.HttpClient())
            {
                var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                    return null;
                var ms = new MemoryStream(await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
                return ms;
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();

        /// <summary>Device.OpenUri: an ACTION_VIEW intent, as Xamarin.Forms on Android sends (a web link shows as "[link] url").</summary>
        public void OpenUriAction(Uri uri)
        {
            var intent = new global::Android.Content.Intent(global::Android.Content.Intent.ActionView, global::Android.Net.Uri.Parse(uri.OriginalString));
            intent.SetFlags(global::Android.Content.ActivityFlags.NewTask);
            AndroidHost.StartActivity(AndroidHost.Application, intent, -1);
        }

        /// <summary>Device.StartTimer; a timer of an app that has since been launched again (the device's next Start
        /// in the same process, where a phone would start a new process) stops.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var app = Application.Current;
            void Tick()
            {
                if (Application.Current == app && callback())
                    MainLooper.Main.PostDelayed(Tick, interval);
            }
            MainLooper.Main.PostDelayed(Tick, interval);
        }

        public void QuitApplication() => AndroidHost.FinishAll();

        /// <summary>A rough native size (dp) of a leaf view, from its text, so that layout gives every view a size.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            double w, h;
            string text = null;
            switch (view)
            {
                case Label l: text = l.FormattedText?.ToString() ?? l.Text; w = 7 * (text?.Length ?? 0); h = 20; break;
                case Button b: text = b.Text; w = 8 * (text?.Length ?? 0) + 32; h = 48; break;
                case InputView _:
                case Picker _:
                case DatePicker _:
                case TimePicker _: w = 200; h = 48; break;
                case Switch _: w = 50; h = 30; break;
                default: w = 40; h = 40; break;
            }
            // Xamarin.Forms measures the native view instead, while this estimate wraps a view
            // that is too wide. A Button "Hello" is 8*5+32 = 72 wide and 48 high; with
            // widthConstraint 30 it becomes 30 wide and 48*ceil(72/30) = 144 high.
            if (!double.IsInfinity(widthConstraint) && w > widthConstraint && widthConstraint > 0)
            {
                h *= Math.Ceiling(w / widthConstraint);
                w = widthConstraint;
            }
            return new SizeRequest(new Size(w, h));
        }

        sealed class AppStorage : IIsolatedStorageFile
        {
            static string Full(string path)
            {
                var root = Path.Combine(AndroidHost.DataDir, "isolated");
                Directory.CreateDirectory(root);
                return Path.Combine(root, path);
            }

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Full(path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => Task.FromResult<Stream>(File.Open(Full(path), mode, access));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
        }
    }

    internal sealed class AndroidDeviceInfo : DeviceInfo
    {
        public AndroidDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(AndroidHost.ScreenWidthPx, AndroidHost.ScreenHeightPx);

        public override Size ScaledScreenSize => new Size(AndroidHost.ScreenWidthPx / AndroidHost.Density, AndroidHost.ScreenHeightPx / AndroidHost.Density);

        public override double ScalingFactor => AndroidHost.Density;
    }

    /// <summary>The animation ticker: the phone played here has animations turned off, so animations jump to their end.</summary>
    internal sealed class AndroidTicker : Ticker
    {
        bool _on;

        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
            _on = true;
            void Tick()
            {
                if (!_on)
                    return;
                SendSignals(-1);
                MainLooper.Main.PostDelayed(Tick, TimeSpan.FromMilliseconds(16));
            }
            MainLooper.Main.Post(Tick);
        }

        protected override void DisableTimer() => _on = false;
    }

    internal sealed class ResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
