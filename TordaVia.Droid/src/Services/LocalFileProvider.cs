/*
 * Provides the app's Android file and device services, all reaching the platform through the
 * static MainActivity.InstanceActivity. That activity must be set before this class is built,
 * because _rootDir reads its cache directory. Downloads and cached file paths share one cache
 * subfolder, and files are handed to other apps through a FileProvider authority. The in-app
 * update spans three pieces: CheckForUpdate stores a static result action and registers
 * AppUpdateSuccessListener, that listener starts the Play update flow with request code 235, and
 * IntentHandler maps the activity result back to the stored action.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using TordaVia.Droid;
using TordaVia.Services;

namespace TordaVia.Droid.Services
{
	public class LocalFileProvider : ILocalFileProvider
	{
		/// <summary>
		/// Static and replaced on each CheckForUpdate, so only the latest caller hears the update
		/// result.
		/// </summary>
		static Action<UpdateAppResult> _appUpdateAction;
		static int AppUpdateIntentCode = 235;
		/// <summary>
		/// Evaluated once per instance. It names a subfolder called imgshare_ under the activity's
		/// cache directory, not a file name prefix.
		/// </summary>
		readonly string _rootDir = Path.Combine(MainActivity.InstanceActivity.CacheDir.Path, "imgshare_");
		
		public string DeviceId()
		{
			var id = Android.Provider.Settings.Secure.GetString(MainActivity.InstanceActivity.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
			// A missing id becomes the literal text "null", so callers always get a non-null
			// string.
			return id ?? "null";
		}

		public bool IsTelegramInstalled()
		{

			return IsAppInstalled("org.telegram.messenger") || IsAppInstalled("org.thunderdog.challegram");
		}

		public bool IsAppInstalled(string packageName)
		{
			var pm = MainActivity.InstanceActivity.PackageManager;
			bool isInstalled;

			try
			{
				// Only the not-found exception means the package is absent; any other exception
				// from the package manager propagates.
				pm.GetPackageInfo(packageName, Android.Content.PM.PackageInfoFlags.Activities);
				isInstalled = true;
			}
			catch (Android.Content.PM.PackageManager.NameNotFoundException)
			{
				isInstalled = false;
			}

			return isInstalled;
		}

		

		public async Task<string> SaveFileToDisk(string url, string fileName)
		{
			if (!Directory.Exists(_rootDir))
				Directory.CreateDirectory(_rootDir);
			string file_path = Path.Combine(_rootDir, fileName);

			// With TestimoniShareUsingTemp on, an existing file of the same name is reused and no
			// download happens. With it off, every file already in the folder is removed first, so
			// only the newest download remains.
			if (App.TestimoniShareUsingTemp && File.Exists(file_path))
				return file_path;
			//delete all file exists before delete
			foreach (var item in Directory.GetFiles(_rootDir))
			{
				if (!App.TestimoniShareUsingTemp)
				{
					// GetFiles yields full paths, and Path.Combine returns its second argument
					// when that argument is rooted, so this is the same path as item.
					var filepath = Path.Combine(_rootDir, item);
					if (File.Exists(filepath))
						File.Delete(filepath);
				}
			}

			System.Console.WriteLine("--- tiket ke: " + file_path);
			var client = new System.Net.WebClient();
			// Network or write errors surface as a faulted task; the returned path is the file
			// just written.
			await client.DownloadFileTaskAsync(url, file_path);

			return file_path;
		}

		public Task<byte[]> SaveImageFromView(string path, Xamarin.Forms.View contentView)
		{
			// Draws the native Android view behind the Forms view, so the Forms view must already
			// have a renderer and a laid-out size. A width or height of zero makes CreateBitmap
			// throw.
			var renderer = Xamarin.Forms.Platform.Android.VisualElementExtensions.GetRenderer(contentView);
			var view = renderer.View;

			var bitmap = Android.Graphics.Bitmap.CreateBitmap(view.Width, view.Height, Android.Graphics.Bitmap.Config.Argb8888);
			Android.Graphics.Canvas canvas = new Android.Graphics.Canvas(bitmap);
			// Filling with white first makes transparent parts of the view come out white in the
			// PNG.
			canvas.DrawColor(Android.Graphics.Color.White);

			view.Draw(canvas); //apply drawing to bitmap canvas

			using (MemoryStream stream = new MemoryStream())
			{
				// PNG is lossless, so the quality value 100 does not change the bytes, and the
				// returned task is already complete.
				bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, stream);
				return Task.FromResult(stream.ToArray());
			}
		}

		public void DeleteFile(string path)
		{
			File.Delete(path);
		}

		public string SetCachedFile(string path)
		{
			if (!Directory.Exists(_rootDir))
				Directory.CreateDirectory(_rootDir);
			// Only builds the path inside the cache folder, creating the folder if needed; no file
			// is written.
			return Path.Combine(_rootDir, path);
		}

		public string SaveMediaTakenPath(string fileName)
		{
			// Returns a path in the public Pictures directory without creating the file or the
			// directory.
			var dir = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures);
			return Path.Combine(dir.ToString(), fileName);
		}

		public void RefreshGallery(string path)
		{
			// Asks the media scanner to index this one file so that it appears in the gallery.
			var mediaScanIntent = new Android.Content.Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE");
			mediaScanIntent.SetData(Android.Net.Uri.FromFile(new Java.IO.File(path)));
			MainActivity.InstanceActivity.SendBroadcast(mediaScanIntent);
		}

		public bool ShareImage(string path, string message)
		{
			// GetUriForFile needs the authority to match a provider declared for the app and the
			// file to lie under a path that provider exposes; otherwise it throws.
			var uri = AndroidX.Core.Content.FileProvider.GetUriForFile(MainActivity.InstanceActivity,
				"com.rennezo.sapcbo.fileprovider",
				new Java.IO.File(path.Replace("imgshare_", "imgshare_")));
			if (uri != null)
			{
				Android.Content.Intent intent = new Android.Content.Intent();
				intent.SetAction(Android.Content.Intent.ActionSend);
				intent.AddFlags(Android.Content.ActivityFlags.GrantReadUriPermission);

				// The provider works out the MIME type from the file's extension.
				intent.SetDataAndType(uri, MainActivity.InstanceActivity.ContentResolver.GetType(uri));
				intent.PutExtra(Android.Content.Intent.ExtraStream, uri);
                intent.PutExtra(Android.Content.Intent.ExtraText, message);
				MainActivity.InstanceActivity.StartActivity(Android.Content.Intent.CreateChooser(intent, "Choose an app"));
				return true;
			}
			return false;
		}

		public bool ShareImageMulti(System.Collections.Generic.List<string> paths, string message = "")
		{
			var lst = new System.Collections.Generic.List<Android.OS.IParcelable>();
			foreach (var item in paths)
			{
				var uri = AndroidX.Core.Content.FileProvider.GetUriForFile(MainActivity.InstanceActivity,
					"com.rennezo.sapcbo.fileprovider",
					new Java.IO.File(item.Replace("imgshare_", "imgshare_")));
				// Paths that yield no URI are skipped. If every path is skipped, or the list is
				// empty, nothing is shown and false is returned.
				if (uri != null)
					lst.Add(uri);
			}

			if (lst.Count > 0)
			{
				Android.Content.Intent intent = new Android.Content.Intent();
				intent.SetAction(Android.Content.Intent.ActionSendMultiple);
				intent.AddFlags(Android.Content.ActivityFlags.GrantReadUriPermission);
				// One wildcard type is sent for the whole set, so every path is expected to be an
				// image.
				intent.SetType("image/*");
				intent.PutParcelableArrayListExtra(Android.Content.Intent.ExtraStream, lst);
				intent.PutExtra(Android.Content.Intent.ExtraText, message);
				MainActivity.InstanceActivity.StartActivity(Android.Content.Intent.CreateChooser(intent, "Choose an app"));
				return true;
			}
			return false;
		}

		public void Print(string path)
		{
            // Printing needs API 19; below that level the call does nothing.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 19)
			{
                //Create a new instance of our Document Adapter
                try
                {
                    PdfDocumentAdapter pdfDocumentAdapter = new PdfDocumentAdapter(MainActivity.InstanceActivity, path);
                    var manager = (Android.Print.PrintManager)MainActivity.InstanceActivity.GetSystemService(Android.Content.Context.PrintService);

                    var printAttributes = new Android.Print.PrintAttributes.Builder().Build();
                    // The print framework then pulls the file through PdfDocumentAdapter's
                    // OnLayout and OnWrite callbacks.
                    manager.Print("Document", pdfDocumentAdapter, printAttributes);
                }
                catch (Exception ex)
                {
                    // Any failure while setting up the job is shown briefly to the user, with the
                    // exception message appended.
                    Android.Widget.Toast.MakeText(MainActivity.InstanceActivity, "TIDAK BISA PRINT, " + ex.Message, Android.Widget.ToastLength.Short).Show();
                }
            }
		}

		/// <summary>
		/// Acts only on request code 235 and ignores every other code. Ok, Canceled and FirstUser
		/// map to Ok, Cancel and Failed, and any other result code is dropped. Nothing happens if
		/// CheckForUpdate never stored an action.
		/// </summary>
		internal static void IntentHandler(int requestCode, Android.App.Result resultCode, Android.Content.Intent data)
		{
			if (requestCode == AppUpdateIntentCode)
			{
				switch (resultCode)
				{
					case Android.App.Result.Ok:
						if (_appUpdateAction != null)
							_appUpdateAction(UpdateAppResult.Ok);
						break;
					case Android.App.Result.Canceled:
						if (_appUpdateAction != null)
							_appUpdateAction(UpdateAppResult.Cancel);
						break;
					case Android.App.Result.FirstUser:
						if (_appUpdateAction != null)
							_appUpdateAction(UpdateAppResult.Failed);
						break;
				}
			}
		}

		public void OpenPdf(string path)
		{
			var uri = AndroidX.Core.Content.FileProvider.GetUriForFile(MainActivity.InstanceActivity, "com.rennezo.sapcbo.fileprovider", new Java.IO.File(path.Replace("imgshare_", "imgshare_")));

            Android.Content.Intent pdfItent = new Android.Content.Intent(Android.Content.Intent.ActionView);
            pdfItent.SetFlags(Android.Content.ActivityFlags.NoHistory);
            pdfItent.AddFlags(Android.Content.ActivityFlags.GrantReadUriPermission);

            pdfItent.SetDataAndType(uri, MainActivity.InstanceActivity.ContentResolver.GetType(uri));
            pdfItent.PutExtra(Android.Content.Intent.ExtraStream, uri);
            Android.Content.Intent intent = Android.Content.Intent.CreateChooser(pdfItent, "Open File"); 
            
			try
            {
				// If the launch throws ActivityNotFoundException, a long toast is shown instead.
				MainActivity.InstanceActivity.StartActivity(intent);
            }
			catch (Android.Content.ActivityNotFoundException)
			{
				Android.Widget.Toast.MakeText(MainActivity.InstanceActivity, "PEMBUKA PDF BELUM TERPASANG", Android.Widget.ToastLength.Long).Show();
			}
		}

		public void OpenAppStore()
		{
            var appId = "com.rennezo.sapcbo";
            var appStoreUrl ="";
			try
            {
				// Any exception here, normally because the Play Store package is absent, selects
				// the web URL. Otherwise the market scheme opens the store app directly.
				MainActivity.InstanceActivity.PackageManager.GetPackageInfo("com.android.vending", 0);
	            appStoreUrl = "market://details?id=" + appId; 
            }
            catch(Exception ex)
            {
                appStoreUrl = $"https://play.google.com/store/apps/details?id={appId}";
            }

            var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(appStoreUrl));
            intent.AddFlags(
                Android.Content.ActivityFlags.ClearWhenTaskReset
                | Android.Content.ActivityFlags.NewTask
            );

            MainActivity.InstanceActivity.StartActivity(intent);
		}

		public string GenerateHashKey()
		{
			return new AppHashKeyHelper().GetAppHashKey(MainActivity.InstanceActivity);
		}

		public void StartListenSMSOtp()
		{
			try
			{
				var client = Android.Gms.Auth.Api.Phone.SmsRetriever.GetClient(MainActivity.InstanceActivity);
	            // The returned task is not awaited, so only exceptions thrown while starting the
	            // listener are caught and logged.
	            var task = client.StartSmsRetriever();
			}
			catch (Exception ex)
			{
				System.Console.WriteLine("!!!!! ERR: GA BISA LISTENING. " + ex.Message);
			}
		}

		public void CheckForUpdate(UpdateAppType type, Action<UpdateAppResult> action, Action<UpdateAppStatus> updateinfo)
		{
			// Stored before the update query, so IntentHandler has the action when the update flow
			// returns.
			_appUpdateAction = action;
			var appUpdateManager = Com.Google.Android.Play.Core.Appupdate.AppUpdateManagerFactory.Create(MainActivity.InstanceActivity);

			appUpdateManager.AppUpdateInfo.AddOnSuccessListener(new AppUpdateSuccessListener(appUpdateManager, MainActivity.InstanceActivity, AppUpdateIntentCode, type, updateinfo));
		}

		public Task<string> GetInstallReferrer()
		{
            var tcs = new TaskCompletionSource<string>();
            var googlePlayAvailability = Android.Gms.Common.GoogleApiAvailability.Instance;
            var googlePlayAvailabilityResult = googlePlayAvailability.IsGooglePlayServicesAvailable(MainActivity.InstanceActivity);
            // Without Play services the task completes at once with an empty string. Otherwise it
            // completes later through InstallReferrerConnListener, with the referrer text or null.
            if (googlePlayAvailabilityResult == Android.Gms.Common.ConnectionResult.Success)
            {
                var referrerClient = Com.Android.Installreferrer.Api.InstallReferrerClient.NewBuilder(MainActivity.InstanceActivity).Build();

                referrerClient.StartConnection(new InstallReferrerConnListener(referrerClient, tcs));
            }
            else
            {
                tcs.SetResult("");
            }

            return tcs.Task;
        }


        public Task<string> IsGoogleServiceAvailable()
        {
            var gpAvailability = Android.Gms.Common.GoogleApiAvailability.Instance;
            int googlePlayAvailabilityResult = gpAvailability.IsGooglePlayServicesAvailable(MainActivity.InstanceActivity);
            bool isServiceAvailable = googlePlayAvailabilityResult == Android.Gms.Common.ConnectionResult.Success;
            // Checked before success. A user-resolvable error returns its error text, success
            // returns "ok", and any other code returns an empty string.
            if (gpAvailability.IsUserResolvableError(googlePlayAvailabilityResult))
            {
                string errorString = gpAvailability.GetErrorString(googlePlayAvailabilityResult);
                return System.Threading.Tasks.Task.FromResult(errorString??"");
            }
            else if (isServiceAvailable)
            {
                return System.Threading.Tasks.Task.FromResult("ok");
            }
            return System.Threading.Tasks.Task.FromResult("");

        }
    }

    /// <summary>
    /// Bridges the install referrer client's setup callback to the task from GetInstallReferrer,
    /// and ends the connection after each setup result.
    /// </summary>
    public class InstallReferrerConnListener : Java.Lang.Object, Com.Android.Installreferrer.Api.IInstallReferrerStateListener
    {
        readonly Com.Android.Installreferrer.Api.InstallReferrerClient _installReferrerClient;
        readonly TaskCompletionSource<string> _completionSource;
        public InstallReferrerConnListener(Com.Android.Installreferrer.Api.InstallReferrerClient installReferrerClient,
        TaskCompletionSource<string> completionSource)
        {
            this._installReferrerClient = installReferrerClient;
            this._completionSource = completionSource;
        }

        public void OnInstallReferrerServiceDisconnected()
        {

        }

        public void OnInstallReferrerSetupFinished(int responseCode)
        {
            // Any response code not listed here completes the task with null, like the other
            // failures.
            switch (responseCode)
            {
                case Com.Android.Installreferrer.Api.InstallReferrerResponse.Ok:
                    // On success the referrer string is read from the details object before the
                    // connection is ended.
                    var response = _installReferrerClient.InstallReferrer;
                    var installReferrer = response.InstallReferrer; //referrer
                    _completionSource.SetResult(installReferrer);
                    Console.WriteLine($"reffinstall: " + installReferrer);
                    _installReferrerClient.EndConnection();
                    break;
                case Com.Android.Installreferrer.Api.InstallReferrerResponse.FeatureNotSupported:
                    _completionSource.SetResult(null);
                    _installReferrerClient.EndConnection();
                    break;
                case Com.Android.Installreferrer.Api.InstallReferrerResponse.ServiceUnavailable:
                    _completionSource.SetResult(null);
                    _installReferrerClient.EndConnection();
                    break;
                default:
                    _completionSource.TrySetResult(null);
                    _installReferrerClient.EndConnection();
                    break;
            }

        }
    }

    /// <summary>
    /// Receives the Play update info requested by CheckForUpdate and reports it to the status
    /// callback. When the update type is allowed, it starts the update flow, whose result comes
    /// back under _update_request.
    /// </summary>
    public class AppUpdateSuccessListener : Java.Lang.Object, Com.Google.Android.Play.Core.Tasks.IOnSuccessListener
    {
        readonly Com.Google.Android.Play.Core.Appupdate.IAppUpdateManager _appUpdateManager;
        readonly Android.App.Activity _mainActivity;
        readonly int _update_request;
        UpdateAppType _updateAppType;
        Action<UpdateAppStatus> _avbcallback;

        public AppUpdateSuccessListener(Com.Google.Android.Play.Core.Appupdate.IAppUpdateManager appUpdateManager, Android.App.Activity mainActivity, int update_request, UpdateAppType updateAppType, Action<UpdateAppStatus> avbcallback)
        {
            _appUpdateManager = appUpdateManager;
            _mainActivity = mainActivity;
            _update_request = update_request;
            _updateAppType = updateAppType;
            _avbcallback = avbcallback;
        }

        public void OnSuccess(Java.Lang.Object p0)
        {
            var info = p0 as Com.Google.Android.Play.Core.Appupdate.AppUpdateInfo;
            if (info == null)
                return;
            Console.WriteLine($"apks: {info.BytesDownloaded()} // {info.InstallStatus()} // {info.TotalBytesToDownload()} // {info.AvailableVersionCode()}");
            var avbty = info.UpdateAvailability();
            // DoUpdate lets the caller choose when to run CompleteUpdate, Play's step for
            // installing a flexible update that has finished downloading.
            Action callback = () => { _appUpdateManager.CompleteUpdate(); };

            if (_avbcallback != null)
                _avbcallback(new UpdateAppStatus
                {
                    Availability = avbty,
                    UpdateStatus = info.InstallStatus(),
                    VersionAvbl = info.AvailableVersionCode(),
                    DoUpdate = callback
                });
            // The flow starts when an update is available or when one the app started is already
            // in progress, so an interrupted flow is resumed.
            if (avbty.Equals(Com.Google.Android.Play.Core.Install.Model.UpdateAvailability.UpdateAvailable) ||
            avbty.Equals(Com.Google.Android.Play.Core.Install.Model.UpdateAvailability.DeveloperTriggeredUpdateInProgress))
            {
                // Flexible maps to Play's flexible type and any other UpdateAppType value to
                // immediate. The flow starts only if Play allows that type for this update.
                bool allow = info.IsUpdateTypeAllowed(_updateAppType == UpdateAppType.Flexible ? Com.Google.Android.Play.Core.Install.Model.AppUpdateType.Flexible : Com.Google.Android.Play.Core.Install.Model.AppUpdateType.Immediate);
                if (allow)
                {
                    _appUpdateManager.StartUpdateFlowForResult(info, _updateAppType == UpdateAppType.Flexible ? Com.Google.Android.Play.Core.Install.Model.AppUpdateType.Flexible : Com.Google.Android.Play.Core.Install.Model.AppUpdateType.Immediate
			            , _mainActivity, _update_request);
                }


            }


        }
    }
}
