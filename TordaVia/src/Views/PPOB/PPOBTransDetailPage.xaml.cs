/*
 * Shows the details of one PPOB transaction and offers two actions, both open only to transactions
 * whose status is "success". Downloading opens a PDF receipt page for the transaction. Sharing
 * asks the user how to share, briefly changes the page to match the answer, captures the page as a
 * PNG, puts the page back and passes the image to the platform share sheet.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using TordaVia.Models;
using TordaVia.ViewModels.PPOB;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TordaVia.Services;
using TordaVia.Views.Help;
using Xamarin.Essentials;

namespace TordaVia.Views.PPOB
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PPOBTransDetailPage : ContentPage
	{
		PPOBTransDetailPageViewModel vm;

		public PPOBTransDetailPage()
		{
			InitializeComponent();

			// The view model comes from the BindingContext set in XAML, and SetPage gives it a way
			// to call back into this page.
			vm = BindingContext as PPOBTransDetailPageViewModel;
            vm.SetPage(this);
        }

		public void SetScale() {
			// Adds 30 to the measured height of the detail area, so a height of 500 gives 530.
			ScrollRoot.HeightRequest = DetailArea.Height + 30;
		}

		async void Unduh_Clicked(object sender, EventArgs e) {
			if (vm.CurTrans.Status.ToLower() != "success") {
				await Application.Current.MainPage.DisplayAlert("Unduh Struk", "Tidak bisa diunduh. Unduh struk hanya untuk yang ber-status sukses", "OK");
				return;
			}
			PDFViewerPage pDFViewerPage = new PDFViewerPage();
			// Adding "" turns the numeric Id into the string that LoadById takes.
			pDFViewerPage.LoadById(vm.CurTrans.Id + "", PDFViewerPage.ReceiptType.PPOB, "e-Receipt", "");

			await Application.Current.MainPage.Navigation.PushAsync(pDFViewerPage);
		}

		async void Share_Clicked(object sender, EventArgs e) {
			PPOBKeyValue profit = null;
			PPOBKeyValue np = null;
			// The last two rows are kept here so they can be put back after the capture.
			if (vm.PPOBData.Count >= 2) {
				profit = vm.PPOBData[vm.PPOBData.Count - 1];
				np = vm.PPOBData[vm.PPOBData.Count - 2];
			}

			bool isNtaLower = false;
			try {
				isNtaLower = vm.CurTrans.NtaMember < vm.CurTrans.Paxpaid;
			} catch { }

			Console.WriteLine("status==== " + vm.CurTrans.Status);

            var res = new ShareReportDialog(false, isNtaLower);
            ShareReportDialog.ShareOptions ssmode;
            // Any status other than "success" ends the share before the dialog is shown.
            if (vm.CurTrans.Status.ToLower().Equals("success"))
            {
                ssmode = await res.GetSSMode();
                //for share as profit
                if (ssmode == null) return;
                else
                {
                    if (!ssmode.IsProfitShow)
                    {
                        // The two removals drop the last two rows, which are the ones saved above
                        // as np and profit.
                        vm.PPOBData.RemoveAt(vm.PPOBData.Count - 1);
                        vm.PPOBData.RemoveAt(vm.PPOBData.Count - 1);
                    }
                    PriceTag.IsVisible = ssmode.IsPriceShow;
                }
            }
            else return;

            Console.WriteLine(
                $"paxpaid: {vm.CurTrans.Paxpaid},, ntamember: {vm.CurTrans.NtaMember},, lbh murah? {vm.CurTrans.NtaMember < vm.CurTrans.Paxpaid}");

            // For the capture, the price shows the member price, formatted as currency in the
            // id-ID culture with "Rp" removed and "IDR " in front.
            if (vm.CurTrans.NtaMember < vm.CurTrans.Paxpaid && ssmode.IsShowAsPriceMember)
                hrga.Text = "IDR " + vm.CurTrans.NtaMember.ToString("C", new CultureInfo("id-ID")).Replace("Rp", "");

			string cached_out = DependencyService.Get<ILocalFileProvider>().SetCachedFile("ppob_receipt.png");
			if (System.IO.File.Exists(cached_out)) {
				System.IO.File.Delete(cached_out);
			}

			// Waits half a second so the changes made above are on screen when RootContainer is
			// captured.
			await Task.Delay(500);
			var buff = await DependencyService.Get<ILocalFileProvider>().SaveImageFromView("", RootContainer);
			System.IO.File.WriteAllBytes(cached_out, buff);

			//for share as profit
			if (ssmode != null && !ssmode.IsProfitShow)
            {
                // The rows go back in their first order, np before profit.
                vm.PPOBData.Add(np);
                vm.PPOBData.Add(profit);
            }
            PriceTag.IsVisible = true;
            // Sets the price text back to the paid amount after the capture.
            if (vm.CurTrans.NtaMember < vm.CurTrans.Paxpaid && ssmode.IsShowAsPriceMember)
                hrga.Text = "IDR " + vm.CurTrans.Paxpaid.ToString("C", new CultureInfo("id-ID")).Replace("Rp", "");

			string caption = "Transaksi PPOB";
			// A "token" entry in Detail replaces the default caption.
			if (vm.CurTrans.Detail != null && vm.CurTrans.Detail.ContainsKey("token")) {
				caption = "TOKEN PLN: " + vm.CurTrans.Detail["token"] + "";
			} 
			DependencyService.Get<ILocalFileProvider>().ShareImage(cached_out, caption);
		}
	}
}
