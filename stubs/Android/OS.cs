// Stands in for Android.OS and Android.Net of Mono.Android: Bundle, Build, the public storage folders,
// Looper/Handler over the host's main thread, and android.net.Uri.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.OS
{
    public interface IParcelable : IJavaObject
    {
    }

    public interface IInterface : IJavaObject
    {
    }

    public class Bundle : Java.Lang.Object, IParcelable
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle other)
        {
            if (other != null)
                foreach (var kv in other._values)
                    _values[kv.Key] = kv.Value;
        }

        public ICollection<string> KeySet() => new List<string>(_values.Keys);

        public object Get(string key) => _values.TryGetValue(key, out var v) ? v : null;

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        public bool IsEmpty => _values.Count == 0;

        public void PutString(string key, string value) => _values[key] = value;

        public string GetString(string key) => Get(key) as string;

        internal void Put(string key, object value) => _values[key] = value;

        internal void PutAll(Bundle other)
        {
            foreach (var kv in other._values)
                _values[kv.Key] = kv.Value;
        }

        public override string ToString() => "Bundle[" + string.Join(", ", KeySet()) + "]";
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19,
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        P = 28,
        Q = 29,
        R = 30,
        S = 31,
        Tiramisu = 33,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The phone played here runs Android 13.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    public static class Environment
    {
        public const string DirectoryPictures = "Pictures";

        /// <summary>The shared storage folder of the given kind, inside the device's data folder.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var dir = System.IO.Path.Combine(AndroidHost.DataDir, "storage", type);
            // Creates the folder on each call, unlike Android, where this folder may not exist yet
            // and the caller must create it.
            System.IO.Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }
    }

    public class CancellationSignal : Java.Lang.Object
    {
        public bool IsCanceled { get; private set; }

        public void Cancel() => IsCanceled = true;
    }

    public class ParcelFileDescriptor : Java.Lang.Object
    {
        internal ParcelFileDescriptor(string path)
        {
            FileDescriptor = new Java.IO.FileDescriptor(path);
        }

        public Java.IO.FileDescriptor FileDescriptor { get; }
    }

    public sealed class Looper : Java.Lang.Object
    {
        static readonly Looper _main = new Looper();

        Looper()
        {
        }

        public static Looper MainLooper => _main;

        /// <summary>
        /// Only the main thread has a looper in this stub; Android also returns the looper of any
        /// other thread that has prepared one.
        /// </summary>
        public static Looper MyLooper() => global::Android.Runtime.MainLooper.Main.IsMainThread ? _main : null;
    }

    public class Handler : Java.Lang.Object
    {
        /// <summary>
        /// The looper argument is ignored: every post goes to the host's main looper, whereas
        /// Android queues work on the given looper's thread.
        /// </summary>
        public Handler(Looper looper)
        {
        }

        public bool Post(Action action)
        {
            MainLooper.Main.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            MainLooper.Main.PostDelayed(action, TimeSpan.FromMilliseconds(delayMillis));
            return true;
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        readonly string _text;

        Uri(string text, string localPath)
        {
            _text = text;
            LocalPath = localPath;
        }

        /// <summary>The file behind a file: or FileProvider content: uri (none for other uris).</summary>
        internal string LocalPath { get; }

        public static Uri Parse(string uriString) => new Uri(uriString, null);

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath, file.AbsolutePath);

        internal static Uri ForFile(string text, string localPath) => new Uri(text, localPath);

        public string Scheme
        {
            get
            {
                int i = _text.IndexOf(':');
                return i > 0 ? _text.Substring(0, i) : null;
            }
        }

        public override string ToString() => _text;
    }
}
