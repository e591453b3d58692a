/*
 * Lets the user share the departure ticket as an image: a dialog picks which parts to show, the
 * page hides the rest and its share button, renders DepartTicket to a cached PNG, then makes the
 * elements visible again and shares the file. The capture only reflects the hidden state because
 * the restore steps run after the image bytes are written.
 */
using TordaVia.ViewModels.Ship;
using Prism;
using Prism.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.IO;
using System.Threading.Tasks;
using System;
using TordaVia.Services;
using Prism.Unity;
using TordaVia.Views.Help;

namespace TordaVia.Views.Ship
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PelniReportDetail : ContentPage
    {
        private PelniReportDetailPageViewModel vm;

        public PelniReportDetail()
        {
            InitializeComponent();

            // Read after InitializeComponent so a context set in the XAML is available; it is null
            // if the context is another type.
            vm = BindingContext as PelniReportDetailPageViewModel;
        }

        private async void Share_Tapped(object sender, EventArgs e)
        {
            var options = await new ShareReportDialog().GetSSMode();
            // A null result ends the share with the page unchanged.
            if (options == null)
            {
                return;
            }

            Booker.IsVisible = options.IsBookerShow;

            PriceTag.IsVisible = options.IsPriceShow;

            CommisionNp.IsVisible = options.IsProfitShow;
            CommisionNpValue.IsVisible = options.IsProfitShow;
            CommisionFsb.IsVisible = options.IsProfitShow;
            CommisionFsbValue.IsVisible = options.IsProfitShow;

            var cached_out = DependencyService.Get<ILocalFileProvider>().SetCachedFile("pelni_receipt_dep.png");

            if (File.Exists(cached_out))
            {
                File.Delete(cached_out);
            }

            (sender as View).IsVisible = false;
            // The 500 ms pause gives the visibility changes time to show before the view is
            // rendered.
            await Task.Delay(500);

            var saved = await DependencyService.Get<ILocalFileProvider>().SaveImageFromView("", DepartTicket);

            File.WriteAllBytes(cached_out, saved);

            // The NP labels return only when the ShowNp resource is true, while the FSB, price and
            // booker elements are always made visible, whatever their state was before sharing.
            if ((bool)Application.Current.Resources["ShowNp"])
            {
                CommisionNp.IsVisible = true;
            }

            CommisionFsb.IsVisible = true;

            if ((bool)Application.Current.Resources["ShowNp"])
            {
                CommisionNpValue.IsVisible = true;
            }

            CommisionFsbValue.IsVisible = true;
            
            PriceTag.IsVisible = true;

            Booker.IsVisible = true;

            (sender as View).IsVisible = true;

            // The caption takes the ship name and PNR from the first booking, so Bookings must
            // hold at least one entry.
            DependencyService.Get<ILocalFileProvider>().ShareImage(
                cached_out,
                $"Kode Booking Pelni ({vm.CurTransaction.Bookings[0].ShipName}): {vm.CurTransaction.Bookings[0].Pnr}"
            );
        }
    }
}
