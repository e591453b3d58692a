// Stands in for Android.Provider, Android.Database, Android.Util and Android.Resource of Mono.Android:
// contacts columns, system settings actions, the stable ANDROID_ID, cursors, logging and framework ids.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Provider
{
    public static class ContactsContract
    {
        public static class CommonDataKinds
        {
            public static class Phone
            {
                public const string Number = "data1";
                public const string ContentType = "vnd.android.cursor.dir/phone_v2";
            }
        }
    }

    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";

        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// ANDROID_ID: 16 hex digits made once for this phone and kept in its data folder, so it stays the
            /// same across runs. Other settings are unset (null).
            /// </summary>
            public static string GetString(Android.Content.ContentResolver resolver, string name)
            {
                if (name != AndroidId)
                    return null;
                var path = System.IO.Path.Combine(AndroidHost.DataDir, "android_id");
                lock (typeof(Secure))
                {
                    if (System.IO.File.Exists(path))
                        return System.IO.File.ReadAllText(path).Trim();
                    var bytes = new byte[8];
                    System.Security.Cryptography.RandomNumberGenerator.Fill(bytes);
                    var id = Convert.ToHexString(bytes).ToLowerInvariant();
                    System.IO.File.WriteAllText(path, id);
                    return id;
                }
            }
        }
    }
}

namespace Android.Database
{
    public interface ICursor : IJavaObject, IDisposable
    {
        bool MoveToFirst();
        string GetString(int columnIndex);
        int GetColumnIndex(string columnName);
    }

    internal sealed class ListCursor : Java.Lang.Object, ICursor
    {
        readonly string[] _columns;
        readonly List<string[]> _rows;
        int _position = -1;

        public ListCursor(string[] columns, List<string[]> rows)
        {
            _columns = columns;
            _rows = rows;
        }

        public bool MoveToFirst()
        {
            _position = 0;
            return _rows.Count > 0;
        }

        public string GetString(int columnIndex) => _rows[_position][columnIndex];

        public int GetColumnIndex(string columnName) => Array.IndexOf(_columns, columnName);
    }
}

namespace Android.Util
{
    public interface IAttributeSet : IJavaObject
    {
    }

    public static class Log
    {
        /// <summary>Logcat: kept to the debug trace, not the phone's screen.</summary>
        public static int Debug(string tag, string msg)
        {
            System.Diagnostics.Debug.WriteLine(tag + ": " + msg);
            return 0;
        }
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int Content = 16908290;
        }
    }
}
