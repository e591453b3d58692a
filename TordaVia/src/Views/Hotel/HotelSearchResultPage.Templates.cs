/*
 * Builds the views for the result page's data templates in code: a hotel row cell, a sort radio
 * button, a checkbox filter group and a min-max filter. Each builder class keeps a reference to
 * the page in root, and LoadDataTemplate creates one fresh view per call. All controls bind by
 * property name to whatever item becomes their binding context. The row reads its colour and
 * converter from the page's resources first and falls back to the application's. The filter
 * builders call into the page itself, so root must be set before either of them is used.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using TordaVia.Models;
using Prism.Navigation;
using TordaVia.ViewModels;
using Prism;
using Prism.Events;
using TordaVia.Services;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Essentials;
using TordaVia.Resources;
using Plugin.Multilingual;
using Refit;
using TordaVia.Controls;
using FFImageLoading.Forms;

namespace TordaVia.Views.Hotel
{
    public partial class HotelSearchResultPage : ContentPage
    {
        /// <summary>
        /// A hotel row of the result list; root is the page whose resources it reads first.
        /// </summary>
        private sealed partial class HotelItemTemplate
        {
            /// <summary>
            /// Set by the page before LoadDataTemplate runs. If it is null, FindResource skips it
            /// and reads straight from the application resources.
            /// </summary>
            internal HotelSearchResultPage root;

            /// <summary>
            /// Rebuilt on every read, so a later change to root is seen by the next FindResource
            /// call.
            /// </summary>
            private object[] parentValues => new object[] { root };

            /// <summary>
            /// Returns a new ViewCell on every call, so rows never share controls. Every binding
            /// path is resolved against the row's item when it is assigned.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                var container = new StackLayout
                {
                    Spacing = 0
                };
                // When the item's IsAvb matches "false", the whole row, separator included, is
                // drawn at 30% opacity. While the trigger matches, its setter takes precedence
                // over the default opacity.
                var unavailableTrigger = new DataTrigger(typeof(StackLayout))
                {
                    Binding = new Binding("IsAvb"),
                    Value = "false"
                };
                unavailableTrigger.Setters.Add(new Setter { Property = Xamarin.Forms.VisualElement.OpacityProperty, Value = 0.3 });
                container.Triggers.Add(unavailableTrigger);

                var itemGrid = new Grid
                {
                    BackgroundColor = Color.White,
                    VerticalOptions = LayoutOptions.Start,
                    ColumnSpacing = new OnPlatform<double> { iOS = 5d, Android = 15d }
                };
                // The row height is fixed at 120, whatever the text length. The star widths split
                // the remaining width 1 : 1.4, so the thumbnail gets about 1/2.4 ≈ 42% and the
                // details about 58%.
                itemGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(120) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1.4, GridUnitType.Star) });

                // ErrorPlaceholder is used when ThumbSmall fails to load, and ThumbLazy is shown
                // while it loads. DownsampleToViewSize decodes the image at the cell's size rather
                // than at full size.
                var thumbnail = new CachedImage
                {
                    ErrorPlaceholder = "hotel_placeholder.png",
                    DownsampleToViewSize = true,
                    Aspect = Aspect.Fill,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                thumbnail.SetBinding(CachedImage.LoadingPlaceholderProperty, new Binding("ThumbLazy"));
                thumbnail.SetBinding(CachedImage.SourceProperty, new Binding("ThumbSmall"));
                Grid.SetColumn(thumbnail, 0);
                itemGrid.Children.Add(thumbnail);

                var detailGrid = new Grid
                {
                    Padding = new Thickness(5),
                    RowSpacing = 0
                };
                Grid.SetColumn(detailGrid, 1);
                // The three Auto rows are sized to their content: rating, name, then address and
                // city. The last row takes all the remaining height, and the price sits at its
                // bottom because of EndAndExpand.
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var rating = new RatingView
                {
                    HeightRequest = 13,
                    Margin = new Thickness(0, 0, 0, 7)
                };
                rating.SetValue(StackLayout.SpacingProperty, 1d);
                rating.SetBinding(RatingView.StarProperty, new Binding("Star"));
                Grid.SetRow(rating, 0);
                detailGrid.Children.Add(rating);

                // FindResource is used here and in the price binding because these are the only
                // page-level resources the row needs. A missing key falls through to the
                // application dictionary.
                var nameLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontSize = 15,
                    TextColor = (Color)FindResource("MediumDarkTextColor")
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                Grid.SetRow(nameLabel, 1);
                detailGrid.Children.Add(nameLabel);

                var locationStack = new StackLayout
                {
                    Spacing = 0
                };
                Grid.SetRow(locationStack, 2);

                var addressLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = Color.FromHex("#888888")
                };
                addressLabel.SetBinding(Label.TextProperty, new Binding("Address"));
                locationStack.Children.Add(addressLabel);

                var cityLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = Color.FromHex("#444444")
                };
                // A formatted label lets a fixed icon glyph in the "Mi" font and the bound
                // CityCountry text share one truncating line.
                var cityText = new FormattedString();
                cityText.Spans.Add(new Span
                {
                    Text = "\uF34E",
                    FontFamily = "Mi",
                    TextColor = Color.IndianRed
                });
                var citySpan = new Span();
                citySpan.SetBinding(Span.TextProperty, new Binding("CityCountry"));
                cityText.Spans.Add(citySpan);
                cityLabel.FormattedText = cityText;
                locationStack.Children.Add(cityLabel);
                detailGrid.Children.Add(locationStack);

                var priceStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.End
                };
                Grid.SetRow(priceStack, 3);

                // The struck-through PriceCoret appears above the actual price in the
                // right-aligned stack.
                var originalPriceLabel = new ExtendedLabel
                {
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(ExtendedLabel)),
                    TextColor = Color.FromHex("#777777"),
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    VerticalTextAlignment = TextAlignment.End
                };
                originalPriceLabel.SetValue(ExtendedLabel.IsStrikeThroughProperty, true);
                originalPriceLabel.SetBinding(Label.TextProperty, new Binding("PriceCoret"));
                priceStack.Children.Add(originalPriceLabel);

                var priceLabel = new Label
                {
                    TextColor = Color.Red,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 14,
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalTextAlignment = TextAlignment.End
                };
                // RealPrice first passes through RupiahConverter, and the converter's result then
                // fills {0}. For example, a result of "150.000" would show as "IDR 150.000".
                priceLabel.SetBinding(Label.TextProperty, new Binding("RealPrice", converter: (IValueConverter)FindResource("RupiahConverter"), stringFormat: "IDR {0}"));
                // While RealPrice matches "0", the trigger's text replaces the formatted price.
                // When the trigger stops matching, the binding's text shows again.
                var soldOutTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("RealPrice"),
                    Value = "0"
                };
                soldOutTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Kamar Habis" });
                priceLabel.Triggers.Add(soldOutTrigger);
                priceStack.Children.Add(priceLabel);
                detailGrid.Children.Add(priceStack);

                itemGrid.Children.Add(detailGrid);
                container.Children.Add(itemGrid);

                // The separator sits outside itemGrid but inside container, so the unavailable-row
                // opacity fades it as well.
                var separator = new BoxView
                {
                    HeightRequest = 2,
                    Color = Color.FromHex("#F4F4F4")
                };
                container.Children.Add(separator);

                cell.View = container;
                return cell;
            }

            /// <summary>
            /// Searches parentValues, which is only root, for a page-level resource with this key.
            /// Otherwise it uses the application dictionary's indexer. A page value therefore
            /// overrides an application value with the same key.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    // The element pattern also filters out a null root, because a null never
                    // matches a type pattern.
                    if (parent is Xamarin.Forms.VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        return value;
                }
                return Xamarin.Forms.Application.Current.Resources[key];
            }
        }

        /// <summary>
        /// A sort option (HotelSort) of the sort and filter sheet: a radio button of the "hotelsort" group, whose
        /// value is the sort sent.
        /// </summary>
        private sealed class SortOptionTemplate
        {
            /// <summary>
            /// Not read by this builder; the radio button needs nothing from the page.
            /// </summary>
            internal HotelSearchResultPage root;

            internal object LoadDataTemplate()
            {
                // The item's name is the visible content, and its value becomes the button's
                // Value. The sheet reads this Value to know which sort option is selected.
                var radio = new RadioButton { TextColor = Color.FromHex("#333333") };
                radio.SetBinding(RadioButton.ContentProperty, "name");
                radio.SetBinding(RadioButton.ValueProperty, "value");
                return radio;
            }
        }

        /// <summary>
        /// A checkbox filter (HotelFilter): its name and a check box per option; tapping an option's name ticks it too.
        /// </summary>
        private sealed class FilterOptionTemplate
        {
            /// <summary>
            /// Read only inside the inner item template, so it must be set before the options are
            /// rendered, not merely before this method runs.
            /// </summary>
            internal HotelSearchResultPage root;

            internal object LoadDataTemplate()
            {
                var title = new Label { TextColor = Color.FromHex("#555555"), Margin = new Thickness(0, 10, 0, 0) };
                title.SetBinding(Label.TextProperty, "name");
                var options = new StackLayout { Spacing = 0 };
                // One inner view is built per entry of the item's options collection. Each entry
                // must expose name and IsChecked.
                options.SetBinding(BindableLayout.ItemsSourceProperty, "options");
                BindableLayout.SetItemTemplate(options, new DataTemplate(() =>
                {
                    // Each option's box colour comes from root when that option's view is created.
                    var check = new CheckBox { Color = root.GetAccentColor() };
                    check.SetBinding(CheckBox.IsCheckedProperty, "IsChecked");
                    var name = new Label { VerticalOptions = LayoutOptions.Center, TextColor = Color.FromHex("#333333") };
                    name.SetBinding(Label.TextProperty, "name");
                    var tap = new TapGestureRecognizer();
                    // Toggles the box that belongs to this row. Each DataTemplate invocation has
                    // its own check and its own lambda, so tapping one label never affects another
                    // row.
                    tap.Tapped += (s, e) => check.IsChecked = !check.IsChecked;
                    name.GestureRecognizers.Add(tap);
                    return new StackLayout { Orientation = StackOrientation.Horizontal, Children = { check, name } };
                }));
                return new StackLayout { Children = { title, options } };
            }
        }

        /// <summary>
        /// A min-max filter (HotelFilter), e.g. the price range.
        /// </summary>
        private sealed class FilterInputTemplate
        {
            /// <summary>
            /// Must be non-null before LoadDataTemplate is called, because it is dereferenced
            /// immediately.
            /// </summary>
            internal HotelSearchResultPage root;

            internal object LoadDataTemplate()
            {
                // Delegates to the page's price range template. Each call builds fresh content, so
                // every min-max filter gets its own controls.
                return root.CreatePriceRangeTemplate().CreateContent();
            }
        }
    }
}
