/*
 * Builds, in code, the cell template for one flight ticket in a search result list, and looks up
 * shared resources for it. LoadDataTemplate stacks three parts in order: a white grid with logo,
 * times, airports and route; a price strip; and a platform-specific shadow. Per-ticket values come
 * from bindings on the cell's own binding context, while price visibility, opacity and the detail
 * command bind to the binding context of the first FlightSearchResult found in parentValues.
 * FindResource searches parentValues in order and then the application resources, so converters
 * and colours resolve from the nearest scope holding the key.
 */
using System.Linq;
using TordaVia.Controls;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace TordaVia.Views.Flight {


    public partial class FlightSearchResult : ContentPage {

        private sealed partial class TicketRow {

            /// <summary>
            /// Returns a ViewCell as object; each call creates a new view tree, so cells share no
            /// controls, only the converter objects that FindResource returns.
            /// </summary>
            internal object LoadDataTemplate() {
                // Null when parentValues holds no FlightSearchResult; the page-level bindings
                // below then have no page to read from.
                object rootPage = parentValues.OfType<FlightSearchResult>().FirstOrDefault();
                // Computed once and reused for every small caption, so all of them follow the
                // platform's Small size for a Label.
                double smallSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
                // Shared by both price labels; the cast passes a null through, which leaves those
                // bindings without a converter if the key is never found.
                IValueConverter priceConverter = (IValueConverter)FindResource("idr");

                var content = new StackLayout { Spacing = 0, Margin = new Thickness(0, 0, 0, 0) };

                var flightGrid = new Grid {
                    Padding = new Thickness(5, 10, 0, 10),
                    ColumnSpacing = 15,
                    RowSpacing = 0,
                    BackgroundColor = Color.White
                };
                // Three rows: times, airport codes under the times, and a route line spanning the
                // columns to the right of the logo.
                flightGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                flightGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                flightGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Columns are logo (fixed 50), departure-side time, arrow (fixed 25), arrival-side
                // time, then a star column that takes the rest of the width.
                flightGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                flightGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                flightGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
                flightGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                flightGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var airlineLogo = new CachedImage {
                    LoadingPlaceholder = ImageSource.FromFile("ic_flight_unknown.png"),
                    Scale = 0.8
                };
                airlineLogo.SetBinding(CachedImage.SourceProperty, new Binding("AirlineLogo"));
                // Sits in column 0 by default and spans the time and airport rows, so the route
                // line in row 2 starts under it at column 1.
                Grid.SetRowSpan(airlineLogo, 2);
                flightGrid.Children.Add(airlineLogo);

                var boardingTimeLabel = new Label {
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 21,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromHex("#111111")
                };
                Grid.SetColumn(boardingTimeLabel, 1);
                var boardingTimeSpan = new Span();
                // The format prints hours and minutes with a literal colon, e.g. a time of 7:05 in
                // the evening shows as 19:05, followed by the smaller grey " LT" span.
                boardingTimeSpan.SetBinding(Span.TextProperty, new Binding("BoardingTime", stringFormat: "{0:HH':'mm}"));
                var boardingTimeText = new FormattedString();
                boardingTimeText.Spans.Add(boardingTimeSpan);
                boardingTimeText.Spans.Add(new Span { Text = " LT", FontSize = 10, TextColor = Color.FromHex("#555555") });
                boardingTimeLabel.FormattedText = boardingTimeText;
                flightGrid.Children.Add(boardingTimeLabel);

                var arrowImage = new TintedImage {
                    Source = "half_arrow_horizontal2.png",
                    Margin = new Thickness(0, 5, 0, 0),
                    VerticalOptions = LayoutOptions.Center
                };
                // Set through the bindable property rather than an initializer, which keeps the
                // tint on TintedImage's own property.
                arrowImage.SetValue(TintedImage.TintColorProperty, Color.FromHex("#444444"));
                Grid.SetColumn(arrowImage, 2);
                flightGrid.Children.Add(arrowImage);

                var departureTimeLabel = new Label {
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 21,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromHex("#111111")
                };
                // Column 3 places this time right of the arrow, mirroring the label in column 1.
                Grid.SetColumn(departureTimeLabel, 3);
                var departureTimeSpan = new Span();
                departureTimeSpan.SetBinding(Span.TextProperty, new Binding("DepartureTime", stringFormat: "{0:HH':'mm}"));
                var departureTimeText = new FormattedString();
                departureTimeText.Spans.Add(departureTimeSpan);
                departureTimeText.Spans.Add(new Span { Text = " LT", FontSize = 10, TextColor = Color.FromHex("#555555") });
                departureTimeLabel.FormattedText = departureTimeText;
                flightGrid.Children.Add(departureTimeLabel);

                // The negative top margin pulls the airport code up against the time above it.
                var boardingAirportLabel = new Label {
                    Margin = new Thickness(0, -5, 0, 0),
                    FontSize = smallSize,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.FromHex("#444444")
                };
                boardingAirportLabel.SetBinding(Label.TextProperty, new Binding("BoardingAirport"));
                // Row 1 under column 1 lines the code up with its time, and the centred text keeps
                // it centred under that time.
                Grid.SetRow(boardingAirportLabel, 1);
                Grid.SetColumn(boardingAirportLabel, 1);
                flightGrid.Children.Add(boardingAirportLabel);

                var departureAirportLabel = new Label {
                    Margin = new Thickness(0, -5, 0, 0),
                    FontSize = smallSize,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.FromHex("#444444")
                };
                departureAirportLabel.SetBinding(Label.TextProperty, new Binding("DepartureAirport"));
                Grid.SetRow(departureAirportLabel, 1);
                Grid.SetColumn(departureAirportLabel, 3);
                flightGrid.Children.Add(departureAirportLabel);

                var routeLabel = new Label {
                    Margin = new Thickness(0, 5, 0, 0),
                    FontSize = smallSize,
                    TextColor = Color.FromHex("#666666")
                };
                // Column 1 with a span of 4 covers columns 1 through 4, so the route text can use
                // all width right of the logo.
                Grid.SetRow(routeLabel, 2);
                Grid.SetColumnSpan(routeLabel, 4);
                Grid.SetColumn(routeLabel, 1);
                var stopsSpan = new Span();
                stopsSpan.SetBinding(Span.TextProperty, new Binding("StopsAirport"));
                var flightTimeSpan = new Span();
                flightTimeSpan.SetBinding(Span.TextProperty, new Binding("FlightTime"));
                var routeText = new FormattedString();
                routeText.Spans.Add(stopsSpan);
                // The bullet sits between the stops text and the flight time, e.g. "stops •
                // duration", and stays even when either bound value is empty.
                routeText.Spans.Add(new Span { Text = " • " });
                routeText.Spans.Add(flightTimeSpan);
                routeLabel.FormattedText = routeText;
                flightGrid.Children.Add(routeLabel);

                content.Children.Add(flightGrid);

                var priceGrid = new Grid {
                    BackgroundColor = Color.FromHex("#FAFAFA"),
                    Padding = new Thickness(10, 5, 10, 5)
                };
                // One star row with an Auto column for the flight number and detail button and a
                // star column for the price.
                priceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                priceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                priceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // Both price stacks are added to this single-cell grid and overlap; the IsVisible
                // bindings decide which one shows.
                var priceColumn = new Grid();
                Grid.SetColumn(priceColumn, 1);

                var nettPriceStack = new StackLayout {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.End
                };
                // This stack and the one below both bind to IsPriceShowPaxpaid, one through the
                // converter stored under NegativeBooleanConverter and one directly; both also
                // share PriceVisibility for opacity.
                nettPriceStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsPriceShowPaxpaid", converter: (IValueConverter)FindResource("NegativeBooleanConverter"), source: rootPage));
                nettPriceStack.SetBinding(VisualElement.OpacityProperty, new Binding("BindingContext.PriceVisibility", source: rootPage));

                // A single space gives this strike label a line of height, matching the bound
                // strike line in the other stack so the prices align.
                var nettStrikeLabel = new ExtendedLabel {
                    Text = " ",
                    FontSize = smallSize,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.End,
                    TextColor = Color.FromHex("#888888")
                };
                nettStrikeLabel.SetValue(ExtendedLabel.IsStrikeThroughProperty, true);
                nettPriceStack.Children.Add(nettStrikeLabel);

                var nettPriceRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                nettPriceRow.Children.Add(new Label {
                    Text = "IDR ",
                    TextColor = Color.Red,
                    FontSize = 10,
                    VerticalTextAlignment = TextAlignment.Center
                });
                var nettPriceLabel = new Label {
                    TextColor = Color.Red,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 18
                };
                // Shows PriceCoretNum through the shared "idr" converter after the fixed "IDR "
                // prefix label.
                nettPriceLabel.SetBinding(Label.TextProperty, new Binding("PriceCoretNum", converter: priceConverter));
                nettPriceRow.Children.Add(nettPriceLabel);
                nettPriceStack.Children.Add(nettPriceRow);
                priceColumn.Children.Add(nettPriceStack);

                var paxPaidPriceStack = new StackLayout {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.End
                };
                paxPaidPriceStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsPriceShowPaxpaid", source: rootPage));
                paxPaidPriceStack.SetBinding(VisualElement.OpacityProperty, new Binding("BindingContext.PriceVisibility", source: rootPage));

                var paxPaidStrikeLabel = new ExtendedLabel {
                    FontSize = smallSize,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.End,
                    TextColor = Color.FromHex("#888888")
                };
                paxPaidStrikeLabel.SetValue(ExtendedLabel.IsStrikeThroughProperty, true);
                // Bound without the converter, so PriceCoret is shown as it stands, struck through
                // above the main price.
                paxPaidStrikeLabel.SetBinding(Label.TextProperty, new Binding("PriceCoret"));
                paxPaidPriceStack.Children.Add(paxPaidStrikeLabel);

                var paxPaidPriceRow = new StackLayout { Orientation = StackOrientation.Horizontal };
                paxPaidPriceRow.Children.Add(new Label {
                    Text = "IDR ",
                    TextColor = Color.Red,
                    FontSize = 10,
                    VerticalTextAlignment = TextAlignment.Center
                });
                var paxPaidPriceLabel = new Label {
                    TextColor = Color.Red,
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 18
                };
                // Same layout as the other stack but showing Price, so only the bound value
                // differs between the two.
                paxPaidPriceLabel.SetBinding(Label.TextProperty, new Binding("Price", converter: priceConverter));
                paxPaidPriceRow.Children.Add(paxPaidPriceLabel);
                paxPaidPriceStack.Children.Add(paxPaidPriceRow);
                priceColumn.Children.Add(paxPaidPriceStack);

                priceGrid.Children.Add(priceColumn);

                // No column is set, so the stack lands in the Auto column 0 of the price grid,
                // left of the price.
                var detailStack = new StackLayout { Spacing = 3 };
                var detailTap = new TapGestureRecognizer();
                // The command comes from the page's binding context, while the parameter "."
                // passes this row's own binding context, so the page's FlightOptions receives the
                // tapped ticket.
                detailTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.FlightOptions", source: rootPage));
                detailTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                // The recognizer is on the whole stack, so tapping the flight number or the framed
                // label triggers it.
                detailStack.GestureRecognizers.Add(detailTap);

                var flightNoLabel = new Label {
                    VerticalTextAlignment = TextAlignment.Center,
                    FontSize = 11,
                    TextColor = Color.FromHex("#888888")
                };
                flightNoLabel.SetBinding(Label.TextProperty, new Binding("FlightNo"));
                detailStack.Children.Add(flightNoLabel);

                var detailFrame = new Frame {
                    HasShadow = false,
                    Padding = new Thickness(10, 2, 10, 2),
                    CornerRadius = 10f,
                    BackgroundColor = Color.Transparent,
                    BorderColor = Color.FromHex("#AAAAAA"),
                    Content = new Label {
                        Text = "LIHAT DETAIL",
                        VerticalTextAlignment = TextAlignment.Center,
                        FontSize = smallSize,
                        TextColor = Color.FromHex("#999999")
                    }
                };
                detailStack.Children.Add(detailFrame);
                priceGrid.Children.Add(detailStack);

                content.Children.Add(priceGrid);

                // Only the iOS and Android values are set: iOS gets a stretched faint image 8
                // high, Android a 5-high box.
                var shadow = new OnPlatform<View>();
                shadow.iOS = new Image {
                    Source = "shadow_2.png",
                    Aspect = Aspect.Fill,
                    HeightRequest = 8,
                    Opacity = 0.15
                };
                shadow.Android = new BoxView {
                    HeightRequest = 5,
                    Color = (Color)FindResource("ExtraLightTextColor")
                };
                content.Children.Add(shadow);

                // Wrapping the stack in a ViewCell gives list views the cell type they expect from
                // a data template.
                return new ViewCell { View = content };
            }

            /// <summary>
            /// Returns the first match, so a key defined on an earlier entry in parentValues
            /// overrides later ones and the application level; null when no scope has it.
            /// </summary>
            private object FindResource(string key) {
                foreach (object parent in parentValues) {
                    // Entries that are not VisualElement, or have no resource dictionary, are
                    // skipped instead of failing.
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value)) {
                        return value;
                    }
                }
                // Application resources are checked only after every parent, and a missing current
                // application just yields null.
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out object appValue)) {
                    return appValue;
                }
                return null;
            }
        }
    }
}
