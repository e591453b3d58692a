/*
 * Launcher activity shown in the splash theme. It hands its launch intent to
 * FirebasePushNotificationManager, then on each resume starts a background task that waits 3.3
 * seconds (no wait when MainApplication.IsAlreadyRunning) and starts MainActivity with the launch
 * intent's extras copied over. NoHistory keeps it off the back stack, and the back button does
 * nothing while it is showing. New intents that arrive while it runs have their extras logged and
 * are also passed to the push manager.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using System.Threading.Tasks;
using Plugin.CurrentActivity;
using Plugin.FirebasePushNotification;

namespace TordaVia.Droid
{
    [Activity(Theme = "@style/MyTheme.Splash", MainLauncher = true, NoHistory = true)]
    public class SplashActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        static readonly string TAG = "X:" + typeof(SplashActivity).Name;
        protected override void OnCreate(Bundle bundle)
        {

            base.OnCreate(bundle);
            Android.Util.Log.Debug(TAG, "SplashActivity.OnCreate");
            FirebasePushNotificationManager.ProcessIntent(this, Intent, true);

        }



        // Simulates background work that happens behind the splash screen
        protected override void OnResume()
        {
            base.OnResume();
            // A new task is started on every resume, so each resume schedules its own MainActivity
            // launch.
            Task startupWork = new Task(() => { SimulateStartup();});
            startupWork.Start();
        }

        async void SimulateStartup()
        {
            Android.Util.Log.Debug(TAG, "Performing some startup work that takes a bit of time.");
            await Task.Delay(MainApplication.IsAlreadyRunning ? 0 : 3300); // Simulate a bit of startup work.
            Android.Util.Log.Debug(TAG, "Startup work is finished - starting MainActivity.");
            Intent i = new Intent(Android.App.Application.Context, typeof(MainActivity));
            try
            {
                // Copying the extras hands whatever the launch intent carried to MainActivity. If
                // copying throws, the error is ignored and MainActivity still starts.
                if (this.Intent.Extras != null)
                {
                    i.PutExtras(this.Intent.Extras);
                }
            }
            catch { }
            StartActivity(i);
        }

        /// <summary>
        /// An empty override stops the back button from closing the splash.
        /// </summary>
        public override void OnBackPressed() { }

        protected override void OnNewIntent(Intent intent)
        {
            var extras = intent.Extras;
            if (extras != null)
            {
                foreach (var key in extras.KeySet())
                {
                    var value = extras.Get(key);
                    Console.WriteLine(string.Format("==-- ANDROID INTENT>> {0} = {1}", key, value));
                }
            }

            // The intent goes to the push manager after its extras are logged, and before the base
            // handling.
            FirebasePushNotificationManager.ProcessIntent(this, intent, true);
            base.OnNewIntent(intent);
        }
    }
}
