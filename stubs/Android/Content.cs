// Stands in for Android.Content (+ .PM, .Res) of Mono.Android: Context with the phone's services, Intent,
// BroadcastReceiver, ContentResolver and PackageManager. Starting activities and outside apps is handed to
// the host (Host/AndroidHost.cs), which plays the phone.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string PrintService = "print";

        Res.Resources _resources;

        public Res.Resources Resources => _resources ?? (_resources = new Res.Resources());
        public Res.AssetManager Assets => Resources.Assets;
        public ContentResolver ContentResolver => ContentResolver.Instance;
        public PM.PackageManager PackageManager => PM.PackageManager.Instance;

        /// <summary>The app's package: no manifest names it here, so it is the head assembly's name in lower case, as the build makes it.</summary>
        public string PackageName => AndroidHost.PackageName;

        public Java.IO.File CacheDir
        {
            get
            {
                var dir = System.IO.Path.Combine(AndroidHost.DataDir, "cache");
                System.IO.Directory.CreateDirectory(dir);
                return new Java.IO.File(dir);
            }
        }

        public Java.Lang.Object GetSystemService(string name)
        {
            // Only the print service is answered. Any other name, such as connectivity or
            // clipboard, gives null here, where Android returns that system service.
            return name == PrintService ? new Android.Print.PrintManager() : null;
        }

        public virtual void StartActivity(Intent intent) => AndroidHost.StartActivity(this, intent, -1);

        public void SendBroadcast(Intent intent) => AndroidHost.SendBroadcast(this, intent);
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        NoHistory = 0x40000000,
        NewTask = 0x10000000,
        ClearWhenTaskReset = 0x80000,
        ClearTop = 0x4000000,
    }

    public class ActivityNotFoundException : Exception
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        public string PackageName { get; }
        public string ClassName { get; }
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendMultiple = "android.intent.action.SEND_MULTIPLE";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";

        Bundle _extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; private set; }
        public string Package { get; private set; }
        public ActivityFlags Flags { get; private set; }

        /// <summary>The activity class named by the intent (an explicit intent), else null.</summary>
        internal Type ComponentType { get; }

        /// <summary>Null when the intent carries no extras, as on Android.</summary>
        public Bundle Extras => _extras == null || _extras.IsEmpty ? null : new Bundle(_extras);

        Bundle EnsureExtras() => _extras ?? (_extras = new Bundle());

        internal object GetExtra(string name) => _extras?.Get(name);

        public Intent PutExtras(Bundle extras)
        {
            EnsureExtras().PutAll(extras);
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            EnsureExtras().Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, bool value)
        {
            EnsureExtras().Put(name, value);
            return this;
        }

        public Intent PutExtra(string name, IParcelable value)
        {
            EnsureExtras().Put(name, value);
            return this;
        }

        public Intent PutParcelableArrayListExtra(string name, IList<IParcelable> value)
        {
            // A null list throws ArgumentNullException here from ToList, while Android stores a
            // null extra.
            EnsureExtras().Put(name, value.ToList());
            return this;
        }

        public string GetStringExtra(string name) => _extras?.Get(name) as string;

        public Intent SetType(string type)
        {
            Type = type;
            Data = null;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            Type = null;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetPackage(string packageName)
        {
            Package = packageName;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        /// <summary>The activity that would handle this intent on the phone, or null when no app does.</summary>
        public ComponentName ResolveActivity(PM.PackageManager pm)
        {
            // For an explicit intent, the package here is the activity class's assembly name and
            // the class is its .NET full name, whereas Android gives the app's package and the
            // activity's Java class name; for an outside app, both parts are the same handler
            // string.
            if (ComponentType != null)
                return new ComponentName(ComponentType.Assembly.GetName().Name, ComponentType.FullName);
            var handler = AndroidHost.ResolveOutside(this);
            return handler == null ? null : new ComponentName(handler, handler);
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        public override string ToString()
        {
            var parts = new List<string>();
            if (Action != null) parts.Add("act=" + Action);
            if (Data != null) parts.Add("dat=" + Data);
            if (Type != null) parts.Add("typ=" + Type);
            if (Package != null) parts.Add("pkg=" + Package);
            if (ComponentType != null) parts.Add("cmp=" + ComponentType.Name);
            return "Intent { " + string.Join(" ", parts) + " }";
        }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();

        /// <summary>
        /// Answers the contacts provider for a number handed back by the contact picker
        /// (content://com.android.contacts/data/phones/NUMBER); other uris have no rows.
        /// </summary>
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            // Selection, its arguments and the sort order are ignored, and a null projection
            // throws once the uri matches; Android filters and sorts the rows and treats a null
            // projection as all columns.
            var rows = new List<string[]>();
            var text = uri?.ToString() ?? "";
            if (text.StartsWith(AndroidHost.ContactPhonesUri, StringComparison.Ordinal))
            {
                var number = System.Uri.UnescapeDataString(text.Substring(AndroidHost.ContactPhonesUri.Length));
                rows.Add(projection.Select(c => c == Android.Provider.ContactsContract.CommonDataKinds.Phone.Number ? number : null).ToArray());
            }
            return new Android.Database.ListCursor(projection, rows);
        }

        /// <summary>The MIME type of the file behind a content or file uri, from its extension.</summary>
        public string GetType(Android.Net.Uri uri)
        {
            // The type comes from the file extension alone rather than from a content provider,
            // and an unknown extension gives application/octet-stream, where Android's getType can
            // return null.
            var path = uri?.LocalPath;
            if (path == null)
                return null;
            switch (System.IO.Path.GetExtension(path).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".gif": return "image/gif";
                case ".webp": return "image/webp";
                case ".pdf": return "application/pdf";
                case ".txt": return "text/plain";
                case ".html": return "text/html";
                case ".mp4": return "video/mp4";
                default: return "application/octet-stream";
            }
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
        Signatures = 64,
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }

        /// <summary>The signing certificate (only filled for the app itself, with Signatures asked for).</summary>
        public Signature[] Signatures { get; internal set; }
    }

    public class Signature : Java.Lang.Object
    {
        readonly byte[] _cert;

        internal Signature(byte[] cert)
        {
            _cert = cert;
        }

        /// <summary>The certificate's bytes as hex characters, as android.content.pm.Signature.toCharsString.</summary>
        public string ToCharsString() => Convert.ToHexString(_cert).ToLowerInvariant();
    }

    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        public class NameNotFoundException : Exception
        {
            public NameNotFoundException(string message) : base(message) { }
        }

        /// <summary>Answers for the apps installed on the phone played here (AndroidHost.InstalledPackages).</summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName == AndroidHost.PackageName)
            {
                var sigs = (flags & PackageInfoFlags.Signatures) != 0 ? new[] { new Signature(AndroidHost.SigningCertificate()) } : null;
                return new PackageInfo { PackageName = packageName, Signatures = sigs };
            }
            if (!AndroidHost.IsInstalled(packageName))
                throw new NameNotFoundException(packageName);
            return new PackageInfo { PackageName = packageName };
        }
    }
}

namespace Android.Content.Res
{
    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2,
    }

    public class AssetManager : Java.Lang.Object
    {
        /// <summary>The app's packaged assets: the head ships none here, so an asset is a file under "assets" in the device folder.</summary>
        internal string Find(string name)
        {
            var path = System.IO.Path.Combine(AndroidHost.DataDir, "assets", name);
            return System.IO.File.Exists(path) ? path : null;
        }
    }

    public class Resources : Java.Lang.Object
    {
        public class Theme : Java.Lang.Object
        {
        }

        internal AssetManager Assets { get; } = new AssetManager();
    }
}
