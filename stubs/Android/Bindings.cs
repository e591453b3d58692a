// Stands in for the AndroidX, Google Play services, Play Core, Material and third-party Android bindings
// that the head calls (FileProvider, ResourcesCompat, TextInputLayout, GoogleApiAvailability, SmsRetriever,
// AppUpdateManager, SpinnerDatePicker, GifImageView, RangeDatePicker, FirebasePushNotification,
// CurrentActivity). Plain answers: Play services available, no update available, the SMS retriever starts
// and nothing arrives; the spinner date dialog is answered on the device.
using System;
using System.Globalization;
using Android.Runtime;

namespace AndroidX.Core.Content
{
    public class FileProvider : Java.Lang.Object
    {
        /// <summary>A content uri of the given authority for a file (the provider's paths map the whole device folder).</summary>
        public static global::Android.Net.Uri GetUriForFile(global::Android.Content.Context context, string authority, Java.IO.File file)
        {
            var full = file.AbsolutePath;
            var root = System.IO.Path.GetFullPath(AndroidHost.DataDir);
            var rel = full.StartsWith(root, StringComparison.Ordinal) ? full.Substring(root.Length).TrimStart('/', '\\') : full.TrimStart('/');
            return global::Android.Net.Uri.ForFile("content://" + authority + "/" + rel.Replace('\\', '/'), full);
        }
    }
}

namespace AndroidX.Core.Content.Resources
{
    public static class ResourcesCompat
    {
        /// <summary>A drawable of the app's resources: 24dp at the screen density.</summary>
        public static global::Android.Graphics.Drawables.Drawable GetDrawable(global::Android.Content.Res.Resources res, int id, global::Android.Content.Res.Resources.Theme theme)
            => new global::Android.Graphics.Drawables.Drawable(id, 24 * AndroidHost.Density);

        public static global::Android.Graphics.Typeface GetFont(global::Android.Content.Context context, int id)
            => global::Android.Graphics.Typeface.FromResource(id);
    }
}

namespace Google.Android.Material.TextField
{
    public class TextInputLayout : global::Android.Widget.LinearLayout
    {
        public interface IOnEditTextAttachedListener : IJavaObject
        {
            void OnEditTextAttached(TextInputLayout textInputLayout);
        }

        /// <summary>
        /// Unlike Material's TextInputLayout, whose EditText stays null until an EditText child is
        /// added, this stub creates and adds its own EditText at construction, so EditText is never
        /// null here.
        /// </summary>
        public TextInputLayout(global::Android.Content.Context context) : base(context)
        {
            EditText = new global::Android.Widget.EditText(context);
            AddView(EditText);
        }

        public global::Android.Widget.EditText EditText { get; }
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
        public const int ServiceVersionUpdateRequired = 2;
        public const int ServiceDisabled = 3;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        GoogleApiAvailability() { }

        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        /// <summary>The phone played here has Play services.</summary>
        public int IsGooglePlayServicesAvailable(global::Android.Content.Context context)
            => AndroidHost.IsInstalled("com.google.android.gms") ? ConnectionResult.Success : ConnectionResult.ServiceMissing;

        public bool IsUserResolvableError(int errorCode)
            => errorCode == ConnectionResult.ServiceMissing || errorCode == ConnectionResult.ServiceVersionUpdateRequired || errorCode == ConnectionResult.ServiceDisabled;

        public string GetErrorString(int errorCode)
        {
            switch (errorCode)
            {
                case ConnectionResult.Success: return "SUCCESS";
                case ConnectionResult.ServiceMissing: return "SERVICE_MISSING";
                case ConnectionResult.ServiceVersionUpdateRequired: return "SERVICE_VERSION_UPDATE_REQUIRED";
                case ConnectionResult.ServiceDisabled: return "SERVICE_DISABLED";
                default: return "UNKNOWN_ERROR_CODE(" + errorCode + ")";
            }
        }
    }
}

namespace Android.Gms.Tasks
{
    public class Task : Java.Lang.Object
    {
        internal Task(bool successful)
        {
            IsSuccessful = successful;
        }

        public bool IsSuccessful { get; }
        /// <summary>
        /// A Play services task may still be pending when returned; here every task is complete
        /// from construction, and its success flag is fixed by the caller.
        /// </summary>
        public bool IsComplete => true;
    }
}

namespace Android.Gms.Auth.Api.Phone
{
    public class SmsRetrieverClient : Java.Lang.Object
    {
        /// <summary>The retriever starts listening; no SMS arrives on the phone played here.</summary>
        public global::Android.Gms.Tasks.Task StartSmsRetriever() => new global::Android.Gms.Tasks.Task(true);
    }

    public static class SmsRetriever
    {
        public static SmsRetrieverClient GetClient(global::Android.Content.Context context) => new SmsRetrieverClient();
    }
}

namespace Com.Google.Android.Play.Core.Tasks
{
    public interface IOnSuccessListener : IJavaObject
    {
        void OnSuccess(Java.Lang.Object p0);
    }

    public class Task : Java.Lang.Object
    {
        readonly Java.Lang.Object _result;

        internal Task(Java.Lang.Object result)
        {
            _result = result;
        }

        /// <summary>The result is handed to the listener on the main thread, after the caller returns.</summary>
        public Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            // The listener is posted whether or not the task succeeded, since this stub has no
            // failure path; a real Play Core task calls success listeners only on success.
            MainLooper.Main.Post(() => listener.OnSuccess(_result));
            return this;
        }
    }
}

namespace Com.Google.Android.Play.Core.Install.Model
{
    public static class UpdateAvailability
    {
        public const int Unknown = 0;
        public const int UpdateNotAvailable = 1;
        public const int UpdateAvailable = 2;
        public const int DeveloperTriggeredUpdateInProgress = 3;
    }

    public static class AppUpdateType
    {
        public const int Flexible = 0;
        public const int Immediate = 1;
    }

    public static class InstallStatus
    {
        public const int Unknown = 0;
    }
}

namespace Com.Google.Android.Play.Core.Appupdate
{
    using Com.Google.Android.Play.Core.Install.Model;

    public class AppUpdateInfo : Java.Lang.Object
    {
        /// <summary>
        /// Every value here is fixed, unlike the store-reported state of a real AppUpdateInfo, so
        /// the download progress, install status and version code always read zero or Unknown.
        /// </summary>
        public long BytesDownloaded() => 0;
        public long TotalBytesToDownload() => 0;
        public int InstallStatus() => Install.Model.InstallStatus.Unknown;
        public int AvailableVersionCode() => 0;

        /// <summary>The store has no newer version of the app.</summary>
        public int UpdateAvailability() => Install.Model.UpdateAvailability.UpdateNotAvailable;

        /// <summary>
        /// This always returns false for both Flexible and Immediate, whereas the real answer
        /// depends on the update the store offers.
        /// </summary>
        public bool IsUpdateTypeAllowed(int appUpdateType) => false;
    }

    public interface IAppUpdateManager : IJavaObject
    {
        Tasks.Task AppUpdateInfo { get; }
        Tasks.Task CompleteUpdate();
        bool StartUpdateFlowForResult(AppUpdateInfo appUpdateInfo, int appUpdateType, global::Android.App.Activity activity, int requestCode);
    }

    public static class AppUpdateManagerFactory
    {
        public static IAppUpdateManager Create(global::Android.Content.Context context) => new Manager();

        sealed class Manager : Java.Lang.Object, IAppUpdateManager
        {
            public Tasks.Task AppUpdateInfo => new Tasks.Task(new AppUpdateInfo());

            /// <summary>
            /// The real call starts installing a downloaded flexible update; here it only returns a
            /// task with a null result.
            /// </summary>
            public Tasks.Task CompleteUpdate() => new Tasks.Task(null);

            /// <summary>No update is ever allowed here, so the flow does not start.</summary>
            public bool StartUpdateFlowForResult(AppUpdateInfo appUpdateInfo, int appUpdateType, global::Android.App.Activity activity, int requestCode) => false;
        }
    }
}

namespace Tsongkha.SpinnerDatePicker
{
    public class DatePicker : global::Android.Views.View
    {
        public DatePicker(global::Android.Content.Context context) : base(context)
        {
        }
    }

    public class DatePickerDialog : Java.Lang.Object
    {
        public interface IOnDateSetListener : IJavaObject
        {
            void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth);
        }

        public interface IOnDateCancelListener : IJavaObject
        {
            void OnCancelled(DatePicker view);
        }

        readonly SpinnerDatePickerDialogBuilder _b;

        internal DatePickerDialog(SpinnerDatePickerDialogBuilder b)
        {
            _b = b;
        }

        /// <summary>
        /// Opens the spinner dialog on the device: "answer yyyy-MM-dd" sets a date within its range (the month handed to
        /// the listener is zero-based, as in Java); "back" cancels it.
        /// </summary>
        public void Show()
        {
            var picker = new DatePicker(_b.Ctx);
            var title = _b.ShowTitleFlag ? _b.Title : null;
            var text = "[date] " + (title != null ? title + " " : "") + _b.Default.ToString("yyyy-MM-dd") + " (" + _b.Min.ToString("yyyy-MM-dd") + " .. " + _b.Max.ToString("yyyy-MM-dd") + ")";
            AndroidHost.OpenDialog(new NativeDialog(text, answer =>
            {
                if (!DateTime.TryParseExact(answer, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d))
                    return "answer with a date yyyy-MM-dd";
                if (d < _b.Min.Date || d > _b.Max.Date)
                    return "the date must be within " + _b.Min.ToString("yyyy-MM-dd") + " .. " + _b.Max.ToString("yyyy-MM-dd");
                _b.SetListener?.OnDateSet(picker, d.Year, d.Month - 1, d.Day);
                return null;
            }, () => _b.CancelListener?.OnCancelled(picker)));
        }
    }

    public class SpinnerDatePickerDialogBuilder : Java.Lang.Object
    {
        internal global::Android.Content.Context Ctx;
        internal DatePickerDialog.IOnDateSetListener SetListener;
        internal DatePickerDialog.IOnDateCancelListener CancelListener;
        internal string Title;
        internal bool ShowTitleFlag;
        internal DateTime Min = DateTime.MinValue;
        internal DateTime Max = DateTime.MaxValue;
        internal DateTime Default = DateTime.Today;

        public SpinnerDatePickerDialogBuilder Context(global::Android.Content.Context context) { Ctx = context; return this; }
        public SpinnerDatePickerDialogBuilder Callback(DatePickerDialog.IOnDateSetListener callback) { SetListener = callback; return this; }
        public SpinnerDatePickerDialogBuilder OnCancel(DatePickerDialog.IOnDateCancelListener listener) { CancelListener = listener; return this; }
        public SpinnerDatePickerDialogBuilder CustomTitle(string title) { Title = title; return this; }
        public SpinnerDatePickerDialogBuilder ShowTitle(bool show) { ShowTitleFlag = show; return this; }
        /// <summary>
        /// The argument is ignored: the library hides the day spinner when this is false, but the
        /// stub's dialog always asks for a full date.
        /// </summary>
        public SpinnerDatePickerDialogBuilder ShowDaySpinner(bool show) => this;
        public SpinnerDatePickerDialogBuilder MinDate(DateTime date) { Min = date; return this; }
        public SpinnerDatePickerDialogBuilder MaxDate(DateTime date) { Max = date; return this; }
        public SpinnerDatePickerDialogBuilder DefaultDate(DateTime date) { Default = date; return this; }
        public DatePickerDialog Build() => new DatePickerDialog(this);
    }
}

namespace Felipecsl.GifImageViewLibrary
{
    public class GifImageView : global::Android.Views.View
    {
        public GifImageView(global::Android.Content.Context context) : base(context)
        {
        }

        internal byte[] Bytes { get; private set; }
        internal bool Animating { get; private set; }

        public void SetBytes(byte[] bytes) => Bytes = bytes;
        /// <summary>
        /// Only a flag is kept: nothing is decoded or drawn, unlike the library, which plays the
        /// GIF. Without bytes, the flag stays false.
        /// </summary>
        public void StartAnimation() => Animating = Bytes != null;
        public void StopAnimation() => Animating = false;
    }
}

namespace Savvi.RangeDatePicker
{
    public class DateSelectedEventArgs : EventArgs
    {
        internal DateSelectedEventArgs(Java.Util.Date date)
        {
            Date = date;
        }

        public Java.Util.Date Date { get; }
    }

    public class CalendarPickerView : global::Android.Views.View
    {
        public enum SelectionMode
        {
            Single = 0,
            Multiple = 1,
            Range = 2,
        }

        public class FluentInitializer : Java.Lang.Object
        {
            readonly CalendarPickerView _view;

            internal FluentInitializer(CalendarPickerView view)
            {
                _view = view;
            }

            public FluentInitializer InMode(SelectionMode mode)
            {
                _view.Mode = mode;
                return this;
            }
        }

        public CalendarPickerView(global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs) : base(context)
        {
        }

        internal long MinTime { get; private set; }
        internal long MaxTime { get; private set; }
        internal SelectionMode Mode { get; private set; }
        internal Java.Util.Date Selected { get; private set; }

        public event EventHandler<DateSelectedEventArgs> DateSelected;

        /// <summary>
        /// The month name format is ignored, and the dates are not checked, so a min date after the
        /// max date is accepted here.
        /// </summary>
        public FluentInitializer Init(Java.Util.Date minDate, Java.Util.Date maxDate, Java.Text.SimpleDateFormat monthNameFormat)
        {
            MinTime = minDate.Time;
            MaxTime = maxDate.Time;
            return new FluentInitializer(this);
        }

        /// <summary>Selects a date within the range (as a tap on its cell does, without the event).</summary>
        public bool SelectDate(Java.Util.Date date)
        {
            if (date.Time < MinTime || date.Time >= MaxTime)
                return false;
            Selected = date;
            return true;
        }

        internal void Tap(Java.Util.Date date)
        {
            if (SelectDate(date))
                DateSelected?.Invoke(this, new DateSelectedEventArgs(date));
        }
    }
}

namespace Plugin.FirebasePushNotification
{
    public static class FirebasePushNotificationManager
    {
        /// <summary>The extras of the last intent handed over (a notification tap carries its payload there).</summary>
        internal static global::Android.OS.Bundle LastExtras;

        /// <summary>No push service reaches the phone played here, so an intent never carries a notification to open.</summary>
        public static void ProcessIntent(global::Android.App.Activity activity, global::Android.Content.Intent intent, bool enableDelayedResponse = true)
        {
            LastExtras = intent?.Extras;
        }
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        global::Android.App.Activity Activity { get; }
    }

    public static class CrossCurrentActivity
    {
        sealed class Current_ : ICurrentActivity
        {
            public global::Android.App.Activity Activity => AndroidHost.TopActivity;
        }

        public static ICurrentActivity Current { get; } = new Current_();
    }
}
