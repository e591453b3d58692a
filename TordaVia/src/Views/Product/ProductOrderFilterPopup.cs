/*
 * Builds a popup in code with two pickers whose SelectedIndex values become Filter1 and Filter2 of
 * an OrderFilterModel. Filter presets both pickers, then awaits Ask, which completes when Close is
 * called by one of the two buttons.
 */
using System.Threading.Tasks;
using TordaVia.ViewModels.Product;
using Xamarin.Forms;

namespace TordaVia.Views.Product
{
    /// <summary>
    /// Asks how to filter the stockist's orders: by who sends them and by their stage. Filter gives the choice, or
    /// null on BATAL.
    /// </summary>
    public class ProductOrderFilterPopup : AnswerPopupPage<OrderFilterModel>
    {
        /// <summary>
        /// Filter1 is the index into this array, so 0 means every sender, 1 the centre and 2 the
        /// master; reordering these items changes what each stored value means.
        /// </summary>
        readonly Picker pengirim = new Picker { Title = "Pengirim", ItemsSource = new[] { "Semua Pengirim", "Dikirim Pusat", "Dikirim Master" } };
        /// <summary>
        /// Filter2 runs from 0 for every status to 4 for Diterima, in this order.
        /// </summary>
        readonly Picker status = new Picker { Title = "Status", ItemsSource = new[] { "Semua Status", "Menunggu Pembayaran", "Diproses", "Dikirim", "Diterima" } };

        public ProductOrderFilterPopup()
        {
            var cancel = new Button { Text = "BATAL" };
            // Null marks a cancel, which differs from applying with both indexes at 0.
            cancel.Clicked += (s, e) => Close(null);
            var apply = new Button { Text = "TERAPKAN", BackgroundColor = (Color)Application.Current.Resources["Accent"], TextColor = Color.White };
            apply.Clicked += (s, e) => Close(new OrderFilterModel { Filter1 = pengirim.SelectedIndex, Filter2 = status.SelectedIndex });
            Content = new StackLayout
            {
                Padding = 20,
                Margin = 20,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label { Text = "Filter Orderan", FontAttributes = FontAttributes.Bold, FontSize = 18 },
                    pengirim,
                    status,
                    new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End, Children = { cancel, apply } }
                }
            };
        }

        /// <summary>
        /// Opens with the current filter chosen (all when none).
        /// </summary>
        public Task<OrderFilterModel> Filter(OrderFilterModel current)
        {
            // A null current selects index 0 in both pickers; a current with Filter1 2 and Filter2
            // 3 preselects Dikirim Master and Dikirim.
            pengirim.SelectedIndex = current?.Filter1 ?? 0;
            status.SelectedIndex = current?.Filter2 ?? 0;
            return Ask();
        }
    }
}
