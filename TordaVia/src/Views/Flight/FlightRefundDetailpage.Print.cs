/*
 * Runs when the print button on the refund detail page is pressed: it asks whether prices should
 * be shown, then opens a PDF viewer for this refund and pushes it onto the main page's navigation
 * stack.
 */
using System;
using TordaVia.Services;
using TordaVia.ViewModels.Flight;
using TordaVia.Views.Help;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Flight
{
    public partial class FlightRefundDetailpage : ContentPage
    {
        private async void Print_ButtonClicked(object sender, EventArgs e)
        {
            FlightRefundDetailpageViewModel viewModel = this.BindingContext as FlightRefundDetailpageViewModel;

            var action = await DisplayActionSheet("Tampilan Harga", null, "Batal", new string[] { "Tampilkan Harga", "Tanpa Harga" });
            // Nothing happens if the sheet returns null or the cancel label.
            if (action != null && !action.Equals("Batal"))
            {
                string flag = "";
                // Only the option starting with "Tampilkan" sends f=1; the other option sends f=0.
                if (action.StartsWith("Tampilkan", StringComparison.Ordinal))
                {
                    flag = "?f=1";
                }
                else
                {
                    flag = "?f=0";
                }
                var pdfv = new PDFViewerPage();
                // Appending "" turns the id into a string.
                pdfv.LoadById(viewModel.RefundDetails.Id + "", PDFViewerPage.ReceiptType.REBOOK, "Rebook", flag);
                await Prism.PrismApplicationBase.Current.MainPage.Navigation.PushAsync(pdfv);
            }
        }
    }
}
