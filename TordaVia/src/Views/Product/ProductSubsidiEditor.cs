/*
 * Builds a subsidy editor in code for a single ProductItem, with a numeric entry and a save
 * button. Save_Clicked checks the text, posts the product id and the value, and shows a loader
 * while the request runs. Status 200 shows the server's message and closes the page; any other
 * code shows it as an error and keeps the page open. The loader is hidden on success, on a non-200
 * status and on an exception.
 */
using System;
using TordaVia.Models.APIModels.Product;
using TordaVia.Services;
using TordaVia.Services.API;
using Refit;
using Xamarin.Forms;

namespace TordaVia.Views.Product
{
    /// <summary>
    /// The postage-subsidy editor for one stockist product, opened from the stockist product list:
    /// the subsidy per item is saved for the product and the page closes.
    /// </summary>
    public class ProductSubsidiEditor : ContentPage
    {
        readonly ProductItem _item;
        readonly Entry subsidi;

        public ProductSubsidiEditor(ProductItem item)
        {
            _item = item;
            Title = "Set Subsidi Ongkir";
            subsidi = new Entry { Placeholder = "Subsidi ongkir per barang", Keyboard = Keyboard.Numeric };
            var save = new Button { Text = "SIMPAN", TextColor = Color.White, BackgroundColor = (Color)Application.Current.Resources["Primary"] };
            save.Clicked += Save_Clicked;
            Content = new StackLayout
            {
                Padding = new Thickness(12),
                Spacing = 10,
                Children =
                {
                    new Label { Text = item.Name, FontAttributes = FontAttributes.Bold, TextColor = Color.FromHex("#333333") },
                    new Label { Text = "Ongkos kirim pembeli dikurangi subsidi ini untuk setiap barang yang Anda kirim.", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), TextColor = Color.FromHex("#777777") },
                    subsidi,
                    save
                }
            };
        }

        async void Save_Clicked(object sender, EventArgs e)
        {
            // TryParse takes only a plain whole number: "1500" gives 1500, while empty text,
            // "1.500", decimals and values beyond long fail; a negative value is refused too, and
            // 0 is allowed.
            if (!long.TryParse(subsidi.Text, out var value) || value < 0)
            {
                await DisplayAlert("KESALAHAN", "Masukkan nominal subsidi yang benar", "OK");
                return;
            }
            try
            {
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading("menyimpan...");
                var api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
                // The anonymous object sets the request field names product_id and
                // postage_subsidies.
                var response = await api.SetSubsidiOngkirStockiestProducts(new { product_id = _item.Id, postage_subsidies = value }, Constants.Authorization);
                // The loader is hidden before any alert so that the dialog is not covered.
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                // Only 200 counts as success; any other code, even another 2xx, is shown as an
                // error.
                if (response.Status.Code != 200)
                {
                    // A null first message shows as empty text; an empty Message array throws and
                    // falls into the catch.
                    await DisplayAlert("KESALAHAN", response.Status.Message[0] ?? "", "OK");
                    return;
                }
                await DisplayAlert("SUBSIDI ONGKIR", response.Status.Message[0] ?? "", "OK");
                // The page closes only after the success alert is dismissed.
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                // Hidden again here because the exception can come before the hide in the try.
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                await DisplayAlert("KESALAHAN", "Terjadi kesalahan tak terduga. " + ex.Message + ". Coba lagi", "OK");
            }
        }
    }
}
