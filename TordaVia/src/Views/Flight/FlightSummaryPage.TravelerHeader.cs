/*
 * Builds one traveler header row in code: a white grid with an avatar image, a title label, and a
 * right-hand cell holding either a fill prompt with a chevron or a change label. Each of those two
 * views gets its visibility from its own converter, applied to the whole bound item. Converters
 * and colors come through FindResource, which searches parentValues in order and then the
 * application resources. A missing converter key gives a binding with no converter, while a
 * missing color key makes the Color cast throw.
 */
#pragma warning disable 1591

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TordaVia.Controls;
using TordaVia.Extensions;

namespace TordaVia.Views.Flight {
    public partial class FlightSummaryPage : ContentPage {

        private sealed partial class TravelerHeaderTemplate {

            internal object LoadDataTemplate() {
                Grid __rootGrid = new Grid();
                __rootGrid.Padding = new Thickness(10D, 15D, 10D, 15D);
                __rootGrid.BackgroundColor = Color.White;
                // The avatar gets a fixed 20-unit column, the title gets the remaining width, and
                // the right column sizes to its widest child.
                __rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20D) });
                __rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                __rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                __rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                // No row or column is set, so the image falls into row 0, column 0 by default.
                Image __Image_1 = new Image();
                __Image_1.SetBinding(Image.SourceProperty, new Binding("Title", converter: (IValueConverter)FindResource("TitleToAvatar")));
                __rootGrid.Children.Add(__Image_1);

                Label HeaderTitleLabel = new Label();
                HeaderTitleLabel.SetValue(Grid.RowProperty, 0);
                HeaderTitleLabel.SetValue(Grid.ColumnProperty, 1);
                // The path "." hands the whole item to the converter, so the header text is
                // derived from the item rather than from one property.
                HeaderTitleLabel.SetBinding(Label.TextProperty, new Binding(".", converter: (IValueConverter)FindResource("TravelerIndexConverter")));
                HeaderTitleLabel.TextColor = (Color)FindResource("MediumGrayTextColor");
                __rootGrid.Children.Add(HeaderTitleLabel);

                StackLayout HeaderFillStackLayout = new StackLayout();
                HeaderFillStackLayout.SetValue(Grid.RowProperty, 0);
                HeaderFillStackLayout.SetValue(Grid.ColumnProperty, 2);
                // This layout shares column 2 with HeaderChangeLabel. If both converters return
                // true for an item, the two views overlap in that cell.
                HeaderFillStackLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: (IValueConverter)FindResource("TravelerDetailFillTitleNegativeVisibilityConverter")));
                HeaderFillStackLayout.Orientation = StackOrientation.Horizontal;

                Label HeaderFillValueLabel = new Label();
                TranslateExtension fillTitleTranslation = new TranslateExtension { Text = "TravelerDetailFillTitle" };
                // ProvideValue runs once with no service provider and the result is assigned
                // directly, so the text is fixed when the template is built and is not a binding.
                HeaderFillValueLabel.Text = (string)((IMarkupExtension)fillTitleTranslation).ProvideValue(null);
                HeaderFillValueLabel.TextColor = (Color)FindResource("LightTextColor");
                HeaderFillStackLayout.Children.Add(HeaderFillValueLabel);

                TintedImage __TintedImage_1 = new TintedImage();
                __TintedImage_1.HeightRequest = 20D;
                __TintedImage_1.HorizontalOptions = LayoutOptions.End;
                __TintedImage_1.Source = "icon_chevron_right.png";
                __TintedImage_1.TintColor = (Color)FindResource("Accent");
                __TintedImage_1.WidthRequest = 20D;
                HeaderFillStackLayout.Children.Add(__TintedImage_1);
                __rootGrid.Children.Add(HeaderFillStackLayout);

                Label HeaderChangeLabel = new Label();
                HeaderChangeLabel.SetValue(Grid.RowProperty, 0);
                HeaderChangeLabel.SetValue(Grid.ColumnProperty, 2);
                HeaderChangeLabel.HorizontalOptions = LayoutOptions.End;
                HeaderChangeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: (IValueConverter)FindResource("TravelerDetailFillTitleVisibilityConverter")));
                HeaderChangeLabel.Text = "UBAH";
                HeaderChangeLabel.TextColor = (Color)FindResource("Accent");
                __rootGrid.Children.Add(HeaderChangeLabel);

                return __rootGrid;
            }

            private object FindResource(string key) {
                // Parents are checked in enumeration order, and the first VisualElement whose
                // Resources holds the key wins, so a closer parent listed earlier shadows later
                // ones.
                if (parentValues != null) {
                    foreach (object parent in parentValues) {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                            return value;
                    }
                }
                // The application resources are reached only when no parent supplies the key.
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                    return appValue;
                return null;
            }
        }
    }
}

#pragma warning restore 1591
