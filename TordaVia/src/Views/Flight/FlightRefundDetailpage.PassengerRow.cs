/*
 * Builds the item template for a passenger list: each item becomes a white three-row grid showing
 * the bound name, then the bound status, then a thin grey divider.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Flight
{
    public partial class FlightRefundDetailpage : ContentPage
    {
        private static DataTemplate CreatePassengerTemplate()
        {
            // The factory lambda runs once per rendered item, so each row gets its own grid and
            // labels instead of sharing instances.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(10, 5, 0, 0),
                    BackgroundColor = Color.White,
                    RowSpacing = 0
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // The fixed 6-unit row fits the divider: 1 unit of height plus its 5-unit top
                // margin.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(6) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var nameLabel = new Label { TextColor = Color.FromHex("#333333") };
                nameLabel.SetBinding(Label.TextProperty, "FullName");
                // No row is set, so the name falls into the default row 0.
                grid.Children.Add(nameLabel);

                var statusLabel = new Label { TextColor = Color.FromHex("#777777") };
                Grid.SetRow(statusLabel, 1);
                // The dotted path reads PPStatus through each item's Pivot property.
                statusLabel.SetBinding(Label.TextProperty, "Pivot.PPStatus");
                grid.Children.Add(statusLabel);

                var separator = new BoxView
                {
                    Margin = new Thickness(0, 5, 0, 0),
                    HeightRequest = 1,
                    Color = Color.FromHex("#EEEEEE")
                };
                Grid.SetRow(separator, 2);
                grid.Children.Add(separator);

                return grid;
            });
        }
    }
}
