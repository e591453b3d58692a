using Android.App;

namespace TordaVia.Droid
{
    /// <summary>
    /// The app's process: created before any activity, it lives as long as the process does.
    /// </summary>
    public class MainApplication : Application
    {
        /// <summary>
        /// Set once MainActivity has loaded the app in this process, so a later launch through the
        /// splash hands over at once instead of waiting.
        /// </summary>
        public static bool IsAlreadyRunning;
    }
}
