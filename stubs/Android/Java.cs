// Stands in for the Java bindings of Mono.Android (java.lang, java.io, java.util, java.text, Java.Interop):
// the peer base class and the few Java library types the head calls, with Java semantics (zero-based months,
// lenient Calendar.set, InputStream.read returning -1 at the end).
using System;

namespace Java.Interop
{
    public interface IJavaPeerable
    {
    }
}

namespace Java.Lang
{
    public class Object : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable, IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposing does nothing in this stub, while Xamarin.Android's Java.Lang.Object releases
        /// its Java peer reference.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message) { }
    }

    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path;
        }

        public string Path { get; }
        /// <summary>
        /// GetFullPath also folds "." and ".." segments, which Java's getAbsolutePath keeps.
        /// </summary>
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string Name => System.IO.Path.GetFileName(Path);
        public override string ToString() => Path;
    }

    public class FileDescriptor : Java.Lang.Object
    {
        internal FileDescriptor(string path)
        {
            FilePath = path;
        }

        internal string FilePath { get; }
    }

    public class InputStream : Java.Lang.Object
    {
        readonly System.IO.Stream _stream;

        protected InputStream(System.IO.Stream stream)
        {
            _stream = stream;
        }

        /// <summary>Java semantics: the count read, or -1 at the end of the stream.</summary>
        public int Read(byte[] buffer)
        {
            int n = _stream.Read(buffer, 0, buffer.Length);
            return n == 0 && buffer.Length > 0 ? -1 : n;
        }

        public void Close() => _stream.Dispose();
    }

    public class OutputStream : Java.Lang.Object
    {
        readonly System.IO.Stream _stream;

        protected OutputStream(System.IO.Stream stream)
        {
            _stream = stream;
        }

        public void Write(byte[] buffer, int offset, int count) => _stream.Write(buffer, offset, count);

        public void Close() => _stream.Dispose();
    }

    public class FileInputStream : InputStream
    {
        public FileInputStream(File file) : base(Open(file.Path)) { }

        static System.IO.Stream Open(string path)
        {
            if (!System.IO.File.Exists(path))
                throw new FileNotFoundException(path + ": open failed: ENOENT (No such file or directory)");
            return System.IO.File.OpenRead(path);
        }
    }

    public class FileOutputStream : OutputStream
    {
        /// <summary>
        /// This opens the file by its path and truncates it, while Java's
        /// FileOutputStream(FileDescriptor) writes to the descriptor that is already open.
        /// </summary>
        public FileOutputStream(FileDescriptor fd) : base(System.IO.File.Create(fd.FilePath)) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}

namespace Java.Util
{
    public enum CalendarField
    {
        Year = 1,
        Month = 2,
        Date = 5,
    }

    public class Date : Java.Lang.Object
    {
        public Date(long time)
        {
            Time = time;
        }

        /// <summary>Milliseconds since 1970-01-01 UTC.</summary>
        public long Time { get; set; }
    }

    public class Locale : Java.Lang.Object
    {
        readonly System.Globalization.CultureInfo _culture;

        Locale(System.Globalization.CultureInfo culture)
        {
            _culture = culture;
        }

        public static Locale Default => new Locale(System.Globalization.CultureInfo.CurrentCulture);

        internal System.Globalization.CultureInfo Culture => _culture;
    }

    public class Calendar : Java.Lang.Object
    {
        /// <summary>Local time kept by the calendar.</summary>
        protected DateTime Value = DateTime.Now;

        public static Calendar Instance => new GregorianCalendar();

        public long TimeInMillis
        {
            get => new DateTimeOffset(Value).ToUnixTimeMilliseconds();
            set => Value = DateTimeOffset.FromUnixTimeMilliseconds(value).LocalDateTime;
        }

        public Date Time => new Date(TimeInMillis);

        /// <summary>Month is zero-based, as in Java.</summary>
        public int Get(CalendarField field)
        {
            switch (field)
            {
                case CalendarField.Year: return Value.Year;
                case CalendarField.Month: return Value.Month - 1;
                default: return Value.Day;
            }
        }

        /// <summary>Lenient, as in Java: a zero-based month, and months or days past their range roll over.</summary>
        public void Set(int year, int month, int date)
        {
            Value = new DateTime(year, 1, 1).AddMonths(month).AddDays(date - 1) + Value.TimeOfDay;
        }

        public void Set(int year, int month, int date, int hourOfDay, int minute, int second)
        {
            var ms = Value.Millisecond;
            Value = new DateTime(year, 1, 1).AddMonths(month).AddDays(date - 1)
                .AddHours(hourOfDay).AddMinutes(minute).AddSeconds(second).AddMilliseconds(ms);
        }
    }

    public class GregorianCalendar : Calendar
    {
    }
}

namespace Java.Text
{
    public class SimpleDateFormat : Java.Lang.Object
    {
        readonly string _pattern;
        readonly Java.Util.Locale _locale;

        public SimpleDateFormat(string pattern, Java.Util.Locale locale)
        {
            _pattern = pattern;
            _locale = locale;
        }

        public string Format(Java.Util.Date date)
        {
            var local = DateTimeOffset.FromUnixTimeMilliseconds(date.Time).LocalDateTime;
            // The Java pattern goes straight to .NET's DateTime.ToString, so letters the two read
            // differently, such as E or a, print as .NET reads them rather than as Java's day name
            // or AM/PM marker.
            return local.ToString(_pattern, _locale.Culture);
        }
    }
}
