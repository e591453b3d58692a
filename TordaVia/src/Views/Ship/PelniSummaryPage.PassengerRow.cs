/*
 * Builds the visual for one passenger row in code instead of XAML: a white, padded grid with an
 * index label on the left and, in the right-hand column, either a prompt with a chevron or the
 * UBAH label. Each piece binds to the whole row item through converters, so those converters
 * decide the text and which right-hand piece shows. Colours and converters come from FindResource,
 * which searches the elements in parentValues and then the application's resources.
 */
using System.Collections.Generic;
using TordaVia.Controls;
using TordaVia.Extensions;
using TordaVia.ViewModels.Ship;
using Xamarin.Forms;

namespace TordaVia.Views.Ship
{
    public partial class PelniSummaryPage : ContentPage
    {
        private sealed partial class PassengerRow
        {
            internal object LoadDataTemplate()
            {
                // Column 0 is star-sized and takes the leftover width, while column 1 sizes to
                // whichever right-hand child is visible.
                var grid = new Grid
                {
                    BackgroundColor = Color.White,
                    Padding = new Thickness(15),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Star }
                    }
                };

                var indexLabel = new Label();
                // Path "." passes the whole bound item to the converter, so the converter alone
                // produces the index text.
                indexLabel.SetBinding(Label.TextProperty, new Binding(".", converter: (IValueConverter)FindResource("TravelerIndexConverter")));
                indexLabel.TextColor = (Color)FindResource("MediumGrayTextColor");
                Grid.SetRow(indexLabel, 0);
                Grid.SetColumn(indexLabel, 0);
                grid.Children.Add(indexLabel);

                var fillStack = new StackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetRow(fillStack, 0);
                Grid.SetColumn(fillStack, 1);
                // fillStack and changeLabel sit in the same cell, so they overlap unless their two
                // converters give opposite visibility for the same item.
                fillStack.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: (IValueConverter)FindResource("TravelerDetailFillTitleNegativeVisibilityConverter")));

                var fillLabel = new Label
                {
                    Text = (string)new TranslateExtension { Text = "TravelerDetailFillTitle" }.ProvideValue(null),
                    TextColor = (Color)FindResource("LightTextColor")
                };
                fillStack.Children.Add(fillLabel);

                var chevron = new TintedImage
                {
                    TintColor = (Color)FindResource("Accent"),
                    Source = "icon_chevron_right.png",
                    HeightRequest = 20,
                    WidthRequest = 20,
                    HorizontalOptions = LayoutOptions.End
                };
                fillStack.Children.Add(chevron);
                grid.Children.Add(fillStack);

                var changeLabel = new Label { Text = "UBAH" };
                Grid.SetRow(changeLabel, 0);
                Grid.SetColumn(changeLabel, 1);
                changeLabel.TextColor = (Color)FindResource("Accent");
                changeLabel.HorizontalOptions = LayoutOptions.End;
                changeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: (IValueConverter)FindResource("TravelerDetailFillTitleVisibilityConverter")));
                grid.Children.Add(changeLabel);

                return grid;
            }

            /// <summary>
            /// Elements in parentValues are checked in order and the first match wins, so their
            /// resources take precedence over application-level ones.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var value in parentValues)
                    {
                        if (value is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var found))
                            return found;
                    }
                }

                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;

                // A missing key throws here, so the failure names the key instead of surfacing
                // later as a failed cast.
                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
