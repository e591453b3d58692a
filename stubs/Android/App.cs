// Stands in for Android.App of Mono.Android and AndroidX.AppCompat.App: Application, Activity with the
// lifecycle the host drives (create, start, resume, pause, stop, destroy, results), and the AppCompat
// AlertDialog, whose progress dialog shows on the device as "[loading] text" / "[loading] off".
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }

    /// <summary>
    /// Only four of Xamarin.Android's ActivityAttribute properties are here; others, such as Icon
    /// or ScreenOrientation, don't exist in this stub.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
    }

    public class Application : Context
    {
        /// <summary>The running application (the phone creates it before any activity).</summary>
        public static Context Context => AndroidHost.Application;

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : Context
    {
        Android.Views.ViewGroup _content;

        public Intent Intent { get; set; }

        public bool IsFinishing { get; internal set; }

        internal Activity ResultTo;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal bool Stopped;

        /// <summary>
        /// These bases are empty, so an override that skips base.OnCreate runs without complaint
        /// here, while Android throws SuperNotCalledException when the super call is missing.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        /// <summary>Back leaves the activity, as on Android.</summary>
        public virtual void OnBackPressed() => Finish();

        public override void StartActivity(Intent intent) => AndroidHost.StartActivity(this, intent, -1);

        public void StartActivityForResult(Intent intent, int requestCode) => AndroidHost.StartActivity(this, intent, requestCode);

        public void SetResult(Result resultCode, Intent data = null)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public void Finish() => AndroidHost.Finish(this);

        /// <summary>The activity's content frame (android.R.id.content), the size of the screen below the status bar.</summary>
        public Android.Views.View FindViewById(int id)
        {
            // Any other id gives null here, even for views added to the content frame, while
            // Android searches the activity's whole view hierarchy.
            if (id != Android.Resource.Id.Content)
                return null;
            if (_content == null)
            {
                var decor = new Android.Views.ViewGroup(this);
                decor.Layout(0, 0, AndroidHost.ScreenWidthPx, AndroidHost.ScreenHeightPx);
                _content = new Android.Views.ViewGroup(this);
                _content.Layout(0, AndroidHost.StatusBarPx, AndroidHost.ScreenWidthPx, AndroidHost.ScreenHeightPx - AndroidHost.StatusBarPx);
                decor.AddView(_content);
            }
            return _content;
        }

        internal void PerformCreate(Bundle b) => OnCreate(b);
        internal void PerformStart() => OnStart();
        internal void PerformRestart() => OnRestart();
        internal void PerformResume() => OnResume();
        internal void PerformPause() => OnPause();
        internal void PerformStop() => OnStop();
        internal void PerformDestroy() => OnDestroy();
        internal void PerformNewIntent(Intent i) => OnNewIntent(i);
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }
}

namespace AndroidX.AppCompat.App
{
    using Android.Widget;

    public class AppCompatActivity : Android.App.Activity
    {
    }

    public class AlertDialog : Java.Lang.Object
    {
        readonly Android.Views.View _view;
        bool _showing;
        bool _progress;

        AlertDialog(Android.Views.View view)
        {
            _view = view;
        }

        /// <summary>A dialog holding a progress bar shows as "[loading] its text"; any other as "[dialog] its text".</summary>
        public void Show()
        {
            if (_showing)
                return;
            _showing = true;
            var texts = new List<string>();
            _progress = false;
            Collect(_view, texts, ref _progress);
            AndroidHost.Show((_progress ? "[loading] " : "[dialog] ") + string.Join(" ", texts));
        }

        public void Dismiss()
        {
            if (!_showing)
                return;
            _showing = false;
            AndroidHost.Show(_progress ? "[loading] off" : "[dialog] off");
        }

        static void Collect(Android.Views.View v, List<string> texts, ref bool progress)
        {
            if (v is TextView tv && !string.IsNullOrEmpty(tv.Text))
                texts.Add(tv.Text);
            if (v is ProgressBar)
                progress = true;
            if (v is Android.Views.ViewGroup g)
                for (int i = 0; i < g.ChildCount; i++)
                    Collect(g.GetChildAt(i), texts, ref progress);
        }

        public class Builder : Java.Lang.Object
        {
            Android.Views.View _view;

            public Builder(Android.Content.Context context)
            {
            }

            public Builder SetView(Android.Views.View view)
            {
                _view = view;
                return this;
            }

            /// <summary>
            /// The flag is dropped, and here a dialog closes only through Dismiss; on Android a
            /// cancelable dialog also closes on back.
            /// </summary>
            public Builder SetCancelable(bool cancelable) => this;

            public AlertDialog Create() => new AlertDialog(_view);
        }
    }
}
