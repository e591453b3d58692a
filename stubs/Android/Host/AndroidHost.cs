// Stands in for the Android system around the app: the process start (Application, then the launcher activity),
// the activity stack and its lifecycle on the main looper, the apps installed beside this one and what they do
// with an intent (shown on the device as "[link] url", "[share] ...", "[map] ...", "[intent] ..."), broadcasts,
// and native dialogs that the device answers. The device program drives it through these internal members.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Xamarin.Forms;

namespace Android.Runtime
{
    /// <summary>A native dialog or picker open on the screen: "answer TEXT" completes it, "back" cancels it.</summary>
    internal sealed class NativeDialog
    {
        readonly Func<string, string> _answer;
        readonly Action _cancel;

        public NativeDialog(string text, Func<string, string> answer, Action cancel)
        {
            Text = text;
            _answer = answer;
            _cancel = cancel;
        }

        public string Text { get; }

        public bool IsOpen { get; private set; } = true;

        /// <summary>On the main thread: null when the answer was taken, else why not.</summary>
        public string Answer(string text)
        {
            if (!IsOpen)
                return "the dialog is closed";
            var error = _answer(text);
            if (error == null)
                Close();
            return error;
        }

        public void Cancel()
        {
            if (!IsOpen)
                return;
            Close();
            _cancel?.Invoke();
        }

        void Close()
        {
            IsOpen = false;
            AndroidHost.Dialogs.Remove(this);
        }
    }

    internal static class AndroidHost
    {
        public const string ContactPhonesUri = "content://com.android.contacts/data/phones/";

        static readonly object Sender = new object();

        /// <summary>The phone's screen: 1080 x 1920 px at density 3 (360 x 640 dp), with a 24 dp status bar.</summary>
        public const int ScreenWidthPx = 1080;
        public const int ScreenHeightPx = 1920;
        public const int StatusBarPx = 72;
        public const int Density = 3;

        /// <summary>The apps installed beside this one (tests may change it).</summary>
        public static readonly HashSet<string> InstalledPackages = new HashSet<string>
        {
            "com.android.vending",
            "com.google.android.gms",
            "com.android.chrome",
            "com.google.android.apps.maps",
            "com.google.android.youtube",
            "com.google.android.apps.docs",
            "com.google.android.apps.photos",
            "com.android.contacts",
            "com.android.dialer",
            "com.android.settings",
            "com.google.android.gm",
        };

        /// <summary>Native dialogs open now, the last on top (main thread).</summary>
        public static readonly List<NativeDialog> Dialogs = new List<NativeDialog>();

        /// <summary>The activity stack, the top last (main thread).</summary>
        public static readonly List<Activity> Activities = new List<Activity>();

        static string _dataDir;

        /// <summary>The phone's data folder: DEVICE_DATA_DIR, else "tordavia-device" under the temp folder.</summary>
        public static string DataDir
        {
            get
            {
                if (_dataDir == null)
                {
                    var dir = System.Environment.GetEnvironmentVariable("DEVICE_DATA_DIR");
                    if (string.IsNullOrEmpty(dir))
                        dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "tordavia-device");
                    System.IO.Directory.CreateDirectory(dir);
                    _dataDir = dir;
                }
                return _dataDir;
            }
        }

        public static MainLooper Looper => MainLooper.Main;

        public static Android.App.Application Application { get; private set; }

        /// <summary>The app's package name (see Context.PackageName).</summary>
        public static string PackageName { get; private set; }

        /// <summary>
        /// The certificate the app is signed with on this machine (like a debug keystore): random bytes made once and kept
        /// in the device folder.
        /// </summary>
        public static byte[] SigningCertificate()
        {
            var path = System.IO.Path.Combine(DataDir, "signing.cert");
            lock (Sender)
            {
                if (!System.IO.File.Exists(path))
                {
                    // The certificate is 256 random bytes kept in the data folder, not the
                    // DER-encoded X.509 certificate that Android's Signature holds for a signed
                    // app.
                    var cert = new byte[256];
                    System.Security.Cryptography.RandomNumberGenerator.Fill(cert);
                    System.IO.File.WriteAllBytes(path, cert);
                }
                return System.IO.File.ReadAllBytes(path);
            }
        }

        public static Activity TopActivity => Activities.Count > 0 ? Activities[Activities.Count - 1] : null;

        public static event Action<NativeDialog> DialogOpened;

        public static bool IsInstalled(string package) => package != null && InstalledPackages.Contains(package);

        /// <summary>A line on the device's screen (DEVICE-CHANNEL: MessagingCenter "DeviceScreen").</summary>
        public static void Show(string line) => MessagingCenter.Send<object, string>(Sender, "DeviceScreen", line);

        public static void OpenDialog(NativeDialog dialog)
        {
            Looper.Invoke(() =>
            {
                Dialogs.Add(dialog);
                DialogOpened?.Invoke(dialog);
            });
        }

        /// <summary>
        /// Starts the app as the launcher does: creates the head's Application subclass (OnCreate), then the activity
        /// marked [Activity(MainLauncher = true)] with a MAIN/LAUNCHER intent.
        /// </summary>
        public static void Start(Assembly head)
        {
            PackageName = head.GetName().Name.ToLowerInvariant();
            var types = head.GetTypes();
            var appType = types.FirstOrDefault(t => typeof(Android.App.Application).IsAssignableFrom(t) && !t.IsAbstract) ?? typeof(Android.App.Application);
            var launcher = types.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("no activity marked [Activity(MainLauncher = true)] in " + head.GetName().Name);
            Looper.Invoke(() =>
            {
                Application = (Android.App.Application)Activator.CreateInstance(appType);
                Application.OnCreate();
                var intent = new Intent(Application, launcher);
                intent.SetAction(Intent.ActionMain);
                Launch(intent, null, -1);
            });
        }

        /// <summary>The phone's Back key, given to the top activity.</summary>
        public static void BackPressed() => Looper.Post(() => TopActivity?.OnBackPressed());

        public static void StartActivity(Context from, Intent intent, int requestCode)
        {
            if (intent.ComponentType != null)
            {
                Looper.Post(() => Launch(intent, from as Activity, requestCode));
                return;
            }
            if (intent.Action == Intent.ActionPick && intent.Type == Android.Provider.ContactsContract.CommonDataKinds.Phone.ContentType)
            {
                PickContact(from as Activity, requestCode);
                return;
            }
            if (ResolveOutside(intent, out var line) == null)
                throw new ActivityNotFoundException("No Activity found to handle " + intent);
            // An implicit intent that another app takes only shows its line here, and the calling
            // activity stays resumed. On Android, the other app's activity comes to the front and
            // the caller is paused and stopped.
            Show(line);
        }

        /// <summary>The contacts app's phone picker: "answer NUMBER" picks that number, "back" leaves it.</summary>
        static void PickContact(Activity caller, int requestCode)
        {
            void Deliver(Android.App.Result result, Intent data)
            {
                if (caller != null && requestCode >= 0)
                    Looper.Post(() => caller.PerformActivityResult(requestCode, result, data));
            }
            OpenDialog(new NativeDialog("[contacts] pick a phone number", answer =>
            {
                var number = answer?.Trim();
                if (string.IsNullOrEmpty(number))
                    return "answer with a phone number";
                Deliver(Android.App.Result.Ok, new Intent().SetData(Android.Net.Uri.Parse(ContactPhonesUri + System.Uri.EscapeDataString(number))));
                return null;
            }, () => Deliver(Android.App.Result.Canceled, null)));
        }

        public static string ResolveOutside(Intent intent) => ResolveOutside(intent, out _);

        /// <summary>The package of the app that handles an implicit intent (null: none), and the line it shows.</summary>
        static string ResolveOutside(Intent intent, out string line)
        {
            string shown = null;
            var pkg = Resolve(intent, ref shown);
            line = pkg == null ? null : shown;
            return pkg;
        }

        static string Resolve(Intent intent, ref string line)
        {
            string shown = null;
            if (intent.Package != null && !IsInstalled(intent.Package))
                return null;
            var data = intent.Data?.ToString();
            var scheme = intent.Data?.Scheme?.ToLowerInvariant();
            string Need(string package, string text)
            {
                var pkg = intent.Package ?? package;
                if (!IsInstalled(pkg))
                    return null;
                shown = text;
                return pkg;
            }
            var result = ResolveAction(intent, data, scheme, Need, ref line);
            if (shown != null)
                line = shown;
            return result;
        }

        static string ResolveAction(Intent intent, string data, string scheme, Func<string, string, string> Need, ref string line)
        {
            switch (intent.Action)
            {
                case Intent.ActionChooser:
                    var target = intent.GetExtra(Intent.ExtraIntent) as Intent;
                    if (target == null || Resolve(target, ref line) == null)
                        line = "[intent] " + intent.GetExtra(Intent.ExtraTitle) + ": no app can do this";
                    return "android";
                case Intent.ActionView:
                    switch (scheme)
                    {
                        case "http":
                        case "https":
                            return intent.Package == "com.google.android.apps.maps" ? Need(null, "[map] " + data) : Need("com.android.chrome", "[link] " + data);
                        case "market": return Need("com.android.vending", "[intent] store " + data);
                        case "geo":
                        case "google.navigation":
                        case "google.streetview": return Need("com.google.android.apps.maps", "[map] " + data);
                        case "vnd.youtube": return Need("com.google.android.youtube", "[intent] youtube " + data);
                        case "tel": return Need("com.android.dialer", "[dial] " + data.Substring(4));
                        case "mailto": return Need("com.google.android.gm", "[mail] " + data.Substring(7));
                        case "content":
                        case "file":
                            var type = intent.Type ?? "";
                            if (type.StartsWith("image/", StringComparison.Ordinal))
                                return Need("com.google.android.apps.photos", "[intent] open " + data + " " + type);
                            if (type == "application/pdf")
                                return Need("com.google.android.apps.docs", "[intent] open " + data + " " + type);
                            return null;
                        default: return null;
                    }
                case Intent.ActionDial:
                    return Need("com.android.dialer", "[dial] " + (data ?? "").Replace("tel:", ""));
                case Intent.ActionSend:
                case Intent.ActionSendMultiple:
                    var files = intent.GetExtra(Intent.ExtraStream);
                    var names = files is IEnumerable<Android.OS.IParcelable> many ? string.Join(", ", many) : files?.ToString();
                    line = "[share] " + intent.GetExtra(Intent.ExtraText) + (string.IsNullOrEmpty(names) ? "" : " [" + names + "]");
                    return "android";
                default:
                    if (intent.Action != null && intent.Action.StartsWith("android.settings.", StringComparison.Ordinal))
                        return Need("com.android.settings", "[intent] settings " + intent.Action);
                    return null;
            }
        }

        public static void SendBroadcast(Context from, Intent intent)
        {
            var extras = intent.Extras;
            var text = extras == null ? "" : " " + string.Join(" ", extras.KeySet().Select(k => k + "=" + extras.Get(k)));
            // Broadcasts only show a line on the screen and no BroadcastReceiver is run. Android
            // delivers the intent to the matching registered or declared receivers.
            Show("[broadcast] " + intent.Action + (intent.Data != null ? " " + intent.Data : "") + text);
        }

        static bool NoHistory(Activity a)
            => a.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true
            || (a.Intent != null && (a.Intent.Flags & ActivityFlags.NoHistory) != 0);

        static void Launch(Intent intent, Activity caller, int requestCode)
        {
            var prev = TopActivity;
            var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
            activity.Intent = intent;
            if (requestCode >= 0)
            {
                activity.ResultTo = caller;
                activity.RequestCode = requestCode;
            }
            prev?.PerformPause();
            Activities.Add(activity);
            activity.PerformCreate(null);
            if (activity.IsFinishing)
                return;
            activity.PerformStart();
            activity.PerformResume();
            if (prev != null && !prev.IsFinishing)
            {
                prev.PerformStop();
                prev.Stopped = true;
                if (NoHistory(prev))
                    Finish(prev);
            }
        }

        public static void Finish(Activity activity)
        {
            if (!Looper.IsMainThread)
            {
                Looper.Post(() => Finish(activity));
                return;
            }
            if (activity.IsFinishing || !Activities.Contains(activity))
                return;
            activity.IsFinishing = true;
            // An activity that finishes while its create step runs is already top. Here it is
            // paused, stopped and destroyed, and the one below resumes. Android gives an activity
            // that calls finish in onCreate only onDestroy.
            bool wasTop = activity == TopActivity;
            if (wasTop)
                activity.PerformPause();
            Activities.Remove(activity);
            if (activity.ResultTo != null && Activities.Contains(activity.ResultTo))
                activity.ResultTo.PerformActivityResult(activity.RequestCode, activity.ResultCode, activity.ResultData);
            var next = TopActivity;
            if (wasTop && next != null)
            {
                if (next.Stopped)
                {
                    next.PerformRestart();
                    next.PerformStart();
                    next.Stopped = false;
                }
                next.PerformResume();
            }
            if (!activity.Stopped)
            {
                activity.PerformStop();
                activity.Stopped = true;
            }
            activity.PerformDestroy();
        }

        public static void FinishAll()
        {
            Looper.Post(() =>
            {
                foreach (var a in Activities.ToList())
                    Finish(a);
            });
        }
    }
}
