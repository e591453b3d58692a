using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TordaVia.Views.Help
{
    /// <summary>
    /// Asks what a shared receipt image shows: the booker, the price, the profit rows and, when the member price is
    /// lower than the paid price, the member price in place of the paid one. GetSSMode gives the choice, or null on
    /// BATAL.
    /// </summary>
    public class ShareReportDialog : AnswerPopupPage<ShareReportDialog.ShareOptions>
    {
        readonly Switch _booker = new Switch { IsToggled = true };
        readonly Switch _price = new Switch { IsToggled = true };
        readonly Switch _profit = new Switch { IsToggled = false };
        readonly Switch _memberPrice = new Switch { IsToggled = false };

        /// <summary>
        /// A ticket's receipt (Pelni) offers the booker.
        /// </summary>
        public ShareReportDialog() : this(true, false)
        {
        }

        /// <summary>
        /// The PPOB receipt shows no booker (bookerOption false); memberPriceOption offers the member price.
        /// </summary>
        public ShareReportDialog(bool bookerOption, bool memberPriceOption)
        {
            var cancel = new Button { Text = "BATAL" };
            cancel.Clicked += (s, e) => Close(null);
            var share = new Button { Text = "BAGIKAN", BackgroundColor = (Color)Application.Current.Resources["Accent"], TextColor = Color.White };
            share.Clicked += (s, e) => Close(new ShareOptions
            {
                IsBookerShow = bookerOption && _booker.IsToggled,
                IsPriceShow = _price.IsToggled,
                IsProfitShow = _profit.IsToggled,
                IsShowAsPriceMember = _memberPrice.IsToggled
            });

            var rows = new StackLayout { Padding = 20, BackgroundColor = Color.White, VerticalOptions = LayoutOptions.Center, Margin = 20 };
            rows.Children.Add(new Label { Text = "Bagikan Struk", FontAttributes = FontAttributes.Bold, FontSize = 18 });
            if (bookerOption)
                rows.Children.Add(Row("Tampilkan pemesan", _booker));
            rows.Children.Add(Row("Tampilkan harga", _price));
            rows.Children.Add(Row("Tampilkan profit", _profit));
            if (memberPriceOption)
                rows.Children.Add(Row("Tampilkan harga member", _memberPrice));
            rows.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End, Children = { cancel, share } });
            Content = rows;
        }

        static View Row(string text, Switch toggle)
        {
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { new Label { Text = text, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.StartAndExpand }, toggle }
            };
        }

        public Task<ShareOptions> GetSSMode()
        {
            return Ask();
        }

        public class ShareOptions
        {
            public bool IsBookerShow { get; set; }
            public bool IsPriceShow { get; set; }
            public bool IsProfitShow { get; set; }
            public bool IsShowAsPriceMember { get; set; }
        }
    }
}
