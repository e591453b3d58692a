/*
 * Shows a rebook or refund detail page and lets the user capture its RootS view as an image. One
 * handler writes the capture to a cached file and shares it. The other saves it to device media
 * and makes it visible in the gallery. Both get the platform ILocalFileProvider service from
 * DependencyService.
 */
using System;
using TordaVia.Helpers;
using TordaVia.Services;
using TordaVia.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Flight
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FlightRefundDetailpage : ContentPage
	{
        public FlightRefundDetailpage()
        {
            InitializeComponent();
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("REBOOK/REFUND DETAIL");
        }

        async void Share_Action(object sender, EventArgs e)
        {
            var path_cache = DependencyService.Get<ILocalFileProvider>().SetCachedFile("ss_report.png");

            // A previous capture under the same fixed cache name is removed before the new one is
            // written.
            if (System.IO.File.Exists(path_cache))
            {
                System.IO.File.Delete(path_cache);
            }
            await System.Threading.Tasks.Task.Delay(200);

            var data = await DependencyService.Get<ILocalFileProvider>().SaveImageFromView("", this.RootS);

            System.IO.File.WriteAllBytes(path_cache, data);

            DependencyService.Get<ILocalFileProvider>().ShareImage(path_cache, "Laporan Rebook");
        }
        async void Download_Ticket(object sender, EventArgs e)
        {
            var data = await DependencyService.Get<ILocalFileProvider>().SaveImageFromView("", this.RootS);

            // The name embeds the current time, for example rbk_050324031530.jpg; hh is the
            // 12-hour clock with no AM/PM marker.
            string path = DependencyService.Get<ILocalFileProvider>().SaveMediaTakenPath("rbk_" + DateTime.Now.ToString("ddMMyyhhmmss") + ".jpg");

            System.IO.File.WriteAllBytes(path, data);
            // On Android, the photos permission is checked and requested only after the file is
            // already written, and the gallery refresh runs whatever the result.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                AskPermission Permit = new AskPermission();
                var res = Permit.GetStatus(Plugin.Permissions.Abstractions.Permission.Photos);
                if (!res)
                {
                    await Permit.ReqPermissionsAppPhoto();
                }
            }
            DependencyService.Get<ILocalFileProvider>().RefreshGallery(path);
            await DisplayAlert("Download", "Screenshot Tersimpan", "Oke");
        }
    }
}
