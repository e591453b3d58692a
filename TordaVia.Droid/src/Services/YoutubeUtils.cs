/*
 * Plays YouTube videos in the YouTube app when it can and otherwise on the website. It also saves
 * image bytes into the public Pictures folder and announces them to the gallery.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using TordaVia.Services;

namespace TordaVia.Droid.Services
{
	public class YoutubeUtils: IYoutubeUtils
	{
		public bool IsYoutubeInstalled()
		{

			return IsAppInstalled(@"com.google.android.youtube");
		}

		public void Watch(string vid_id, bool fullscreen = false)
		{
			var appIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("vnd.youtube:" + vid_id));

			var webIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://www.youtube.com/watch?v=" + vid_id));

			try
			{
				// Pinning the package makes StartActivity throw ActivityNotFoundException when the
				// app is missing or cannot take the vnd.youtube URI, and the catch then switches
				// to the web intent.
				appIntent.SetPackage("com.google.android.youtube");
				if (fullscreen)
					appIntent.PutExtra("force_fullscreen", true);
				MainActivity.InstanceActivity.StartActivity(appIntent);
			}
			catch (Android.Content.ActivityNotFoundException ex)
			{
				MainActivity.InstanceActivity.StartActivity(webIntent);
			}

		}

		public bool IsAppInstalled(string packageName)
		{
			var pm = MainActivity.InstanceActivity.PackageManager;
			bool isInstalled;

			try
			{
				// A not-found exception means the package is absent; any other error propagates to
				// the caller.
				pm.GetPackageInfo(packageName, Android.Content.PM.PackageInfoFlags.Activities);
				isInstalled = true;
			}
			catch (Android.Content.PM.PackageManager.NameNotFoundException)
			{
				isInstalled = false;
			}

			return isInstalled;
		}

		public System.Threading.Tasks.Task<string> AddMediaToGallery(byte[] file, string filename)
		{
			var tcs = new TaskCompletionSource<string>();
			try
			{
				var dirs = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures);//Pictures
				var pathImg = System.IO.Path.Combine(dirs.ToString(), filename);
				// Overwrites any existing file of the same name, and the scan broadcast then lets
				// the gallery list it.
				System.IO.File.WriteAllBytes(pathImg, file);

				Intent mediaScanIntent = new Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE");

				mediaScanIntent.SetData(Android.Net.Uri.FromFile(new Java.IO.File(pathImg)));
				MainActivity.InstanceActivity.SendBroadcast(mediaScanIntent);
				tcs.SetResult(pathImg);
			}
			catch (Exception)
			{
				// Any failure, including the storage write, completes with an empty string instead
				// of faulting, and the task is always complete on return.
				tcs.SetResult("");
			}

			return tcs.Task;
		}

	}
}
