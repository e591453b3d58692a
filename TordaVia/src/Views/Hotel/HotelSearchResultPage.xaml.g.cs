namespace TordaVia.Views.Hotel {
    using Xamarin.Forms;
    
    
    public partial class HotelSearchResultPage : ContentPage {
        
        private DataTemplate CreatePriceRangeTemplate() {
            return new DataTemplate(() => {
                var layout = new StackLayout();

                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, "name");
                nameLabel.TextColor = Color.FromHex("#555555");
                layout.Children.Add(nameLabel);

                var priceGrid = new Grid {
                    ColumnDefinitions = {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };

                var minEntry = new Entry();
                minEntry.PlaceholderColor = GetAccentColor();
                minEntry.BackgroundColor = Color.White;
                minEntry.Visual = VisualMarker.Material;
                minEntry.Keyboard = Keyboard.Numeric;
                minEntry.SetBinding(Entry.TextProperty, "min");
                minEntry.Placeholder = "Harga minimal";
                minEntry.MaxLength = 8;
                priceGrid.Children.Add(minEntry);

                var maxEntry = new Entry();
                maxEntry.PlaceholderColor = GetAccentColor();
                maxEntry.BackgroundColor = Color.White;
                maxEntry.Visual = VisualMarker.Material;
                maxEntry.Keyboard = Keyboard.Numeric;
                maxEntry.MaxLength = 8;
                maxEntry.SetBinding(Entry.TextProperty, "max");
                maxEntry.Placeholder = "Harga maksimal";
                Grid.SetColumn(maxEntry, 1);
                priceGrid.Children.Add(maxEntry);

                layout.Children.Add(priceGrid);
                return layout;
            });
        }

        private Color GetAccentColor() {
            object value;
            if (Resources != null && Resources.TryGetValue("Accent", out value))
                return (Color)value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue("Accent", out value))
                return (Color)value;
            return default(Color);
        }
    }
}
