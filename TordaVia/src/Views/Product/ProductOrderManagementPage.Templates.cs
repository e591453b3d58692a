/*
 * Holds the order page's row templates, built in code, and the handler for its period pickers.
 * Each LoadDataTemplate builds a new view tree for a single row and reads the ToRupiah converter
 * from root's resources, so root must be set before the first row loads. An order row sends its
 * tap to the page view model's OnOrderSelected, passing the row itself, whereas a detail row only
 * displays. Picking either date rewrites both date labels and asks the view model for that
 * period's orders.
 */
using System;
using TordaVia.ViewModels.Product;
using Xamarin.Forms;

namespace TordaVia.Views.Product
{
    public partial class ProductOrderManagementPage : ContentPage
    {
        /// <summary>
        /// One order of the list: its number, date, stage and total; a tap opens its detail in the drawer.
        /// </summary>
        private sealed class OrderListItemTemplate
        {
            internal object[] parentValues;
            internal ProductOrderManagementPage root;

            internal object LoadDataTemplate()
            {
                var small = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                // The star column takes the remaining width for the number and date; the auto
                // column is only as wide as the status and total.
                var grid = new Grid
                {
                    Padding = new Thickness(12, 8),
                    BackgroundColor = Color.White,
                    ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Auto } }
                };
                var id = new Label { FontAttributes = FontAttributes.Bold, TextColor = Color.FromHex("#333333") };
                // An Id of 1024 shows as "#1024".
                id.SetBinding(Label.TextProperty, new Binding("Id", stringFormat: "#{0}"));
                var date = new Label { FontSize = small, TextColor = Color.FromHex("#888888") };
                // CreatedAt shows as day/month/year and 24-hour time.
                date.SetBinding(Label.TextProperty, new Binding("CreatedAt", stringFormat: "{0:dd/MM/yyyy HH:mm}"));
                grid.Children.Add(new StackLayout { Spacing = 2, Children = { id, date } });
                var status = new Label { FontSize = small, HorizontalOptions = LayoutOptions.End, TextColor = Color.SlateGray };
                status.SetBinding(Label.TextProperty, "StatusLabel");
                var total = new Label { FontSize = small, HorizontalOptions = LayoutOptions.End, TextColor = Color.DarkRed };
                // ToRupiah runs first and its output fills "IDR {0}"; a page without a ToRupiah
                // resource throws here as each row is built.
                total.SetBinding(Label.TextProperty, new Binding("TotalPayment", converter: (IValueConverter)root.Resources["ToRupiah"], stringFormat: "IDR {0}"));
                var right = new StackLayout { Spacing = 2, Children = { status, total } };
                // The left stack stays in column 0 by default; only the right one needs a column
                // set.
                Grid.SetColumn(right, 1);
                grid.Children.Add(right);
                var tap = new TapGestureRecognizer();
                // With root as the source, the path resolves against the page's view model rather
                // than the row's order, which has no such command.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OnOrderSelected", source: root));
                // "." hands the row's own order to the command.
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                grid.GestureRecognizers.Add(tap);
                // The grid is wrapped in a ViewCell so it can serve as a list cell.
                return new ViewCell { View = grid };
            }
        }

        /// <summary>
        /// One line of the opened order: the product, its quantity and price.
        /// </summary>
        private sealed class OrderDetailItemTemplate
        {
            internal object[] parentValues;
            internal ProductOrderManagementPage root;

            /// <summary>
            /// Unlike the order row, this returns a bare view, not a cell.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var small = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                var name = new Label { FontSize = small, TextColor = Color.FromHex("#333333") };
                name.SetBinding(Label.TextProperty, "ProductDetail.Name");
                var qty = new Label { FontSize = small, TextColor = Color.FromHex("#777777") };
                // A Quantity of 3 shows as "3 barang".
                qty.SetBinding(Label.TextProperty, new Binding("Quantity", stringFormat: "{0} barang"));
                var price = new Label { FontSize = small, HorizontalOptions = LayoutOptions.EndAndExpand, TextColor = Color.FromHex("#555555") };
                // The "@" marks the price as per item, formatted through ToRupiah like the order
                // total.
                price.SetBinding(Label.TextProperty, new Binding("Price", converter: (IValueConverter)root.Resources["ToRupiah"], stringFormat: "@ IDR {0}"));
                return new StackLayout
                {
                    Spacing = 0,
                    Children = { name, new StackLayout { Orientation = StackOrientation.Horizontal, Children = { qty, price } } }
                };
            }
        }

        /// <summary>
        /// A date picked for either end of the period: both ends show, and the orders of the period load.
        /// </summary>
        private void Period_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Both labels are rewritten whichever picker fired, so one handler serves both; the
            // fetch that follows is skipped when the binding context is not the order view model.
            tglstart.Text = pick_start.Date.ToString("dd/MM/yyyy");
            tglend.Text = pick_end.Date.ToString("dd/MM/yyyy");
            (BindingContext as ProductOrderManagementPageViewModel)?.FetchData(pick_start.Date, pick_end.Date);
        }
    }
}
