using System;
using AiForms.Layouts;
using Xamarin.Forms;

namespace TordaVia.Views.Product
{
    public partial class ProductReportDetailPage : ContentPage
    {
        private ScrollView scrolroot;
        private StackLayout RootContainer;
        private Grid PriceTotal;
        private Grid PriceCargo;
        private Grid PriceSubtotal;
        private StackLayout errform;

        public ProductReportDetailPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The share item's command (the view model's ShareAction) shares the order; the click itself needs nothing more.
        /// </summary>
        private void Share_Clicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// "ISI DATA": scrolls down to the form of the held upgrade.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await scrolroot.ScrollToAsync(errform, ScrollToPosition.Start, true);
        }

        /// <summary>
        /// "LIHAT CARA BAYAR": how an order waiting for payment is paid.
        /// </summary>
        private async void ViewPayTuts(object sender, EventArgs e)
        {
            await DisplayAlert("CARA BAYAR", "Tekan LANJUT PEMBAYARAN lalu masukkan PIN Anda: pesanan dibayar dari saldo deposit. Bila saldo tidak mencukupi, atau dengan GANTI METODE PEMBAYARAN, selesaikan pembayaran di halaman pembayaran online.", "OK");
        }

        /// <summary>
        /// One line of the order: the product, its quantity and price, and the line's total.
        /// </summary>
        private sealed class ProductItemTemplate
        {
            internal object[] parentValues;
            internal ProductReportDetailPage root;

            internal object LoadDataTemplate()
            {
                var rupiah = (IValueConverter)root.Resources["RupiahFormat"];
                var small = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                var name = new Label { FontAttributes = FontAttributes.Bold, TextColor = Color.FromHex("#333333") };
                name.SetBinding(Label.TextProperty, "ProductDetail.Name");
                var qty = new Label { FontSize = small, TextColor = Color.FromHex("#777777") };
                qty.SetBinding(Label.TextProperty, new Binding("Quantity", stringFormat: "{0} x"));
                var price = new Label { FontSize = small, TextColor = Color.FromHex("#777777") };
                price.SetBinding(Label.TextProperty, new Binding("Price", converter: rupiah, stringFormat: "IDR {0}"));
                var total = new Label { FontSize = small, HorizontalOptions = LayoutOptions.EndAndExpand, TextColor = Color.FromHex("#333333") };
                total.SetBinding(Label.TextProperty, new Binding("TotalPrice", converter: rupiah, stringFormat: "IDR {0}"));
                return new StackLayout
                {
                    Padding = new Thickness(10, 5),
                    Spacing = 0,
                    Children = { name, new StackLayout { Orientation = StackOrientation.Horizontal, Children = { qty, price, total } } }
                };
            }
        }
    }
}
