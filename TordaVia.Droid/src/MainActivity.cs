using Android.App;
using Android.Content;
using Android.OS;
using Plugin.FirebasePushNotification;
using TordaVia.Droid.Renderer;
using TordaVia.Droid.Services;
using TordaVia.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace TordaVia.Droid
{
    /// <summary>
    /// Hosts the Xamarin.Forms app. SplashActivity starts it with the launch extras.
    /// </summary>
    [Activity(Label = "TordaVia")]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// The running main activity. The head's services use it as their Context, and
        /// LocalFileProvider reads it when it is built, so it is set before the app builds any
        /// service.
        /// </summary>
        public static MainActivity InstanceActivity;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            InstanceActivity = this;
            base.OnCreate(savedInstanceState);

            Forms.Init(this, savedInstanceState);
            GifImageViewRenderer.Init();

            // These services carry no [assembly: Dependency], and 001 gets them all through
            // DependencyService.
            DependencyService.Register<IMessage, MessageAndroid>();
            DependencyService.Register<ILocalFileProvider, LocalFileProvider>();
            DependencyService.Register<IChooseContact, ChooseContactDroid>();
            DependencyService.Register<IlocationProviderService, LocationProviderService>();
            DependencyService.Register<IMapsTool, MapsTool>();
            DependencyService.Register<IYoutubeUtils, YoutubeUtils>();

            // The push payload copied here by the splash.
            FirebasePushNotificationManager.ProcessIntent(this, Intent);

            LoadApplication(new App());
            MainApplication.IsAlreadyRunning = true;
        }

        /// <summary>
        /// Results of the Play update flow go to LocalFileProvider, and contact-picker results to
        /// IntentHelper.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            LocalFileProvider.IntentHandler(requestCode, resultCode, data);
            if (IntentHelper.IsMobileIntent(requestCode))
                IntentHelper.ActivityResult(requestCode, data);
        }
    }
}
