/*
 * Builds the visual tree for one departure-leg card: a four-column grid with the airline logo,
 * departure and arrival times, stations and dates, and a nested block with airline name, flight
 * number and booking code. Every value except the plane icon, the " LT" suffixes and the booking
 * prefix comes from a binding. The card therefore shows its data only once a binding context
 * exposing AirlineLogo, Etd, Eta, Std, Sta, AirlineName, FlightNumber and Pnr reaches it.
 * LoadDataTemplate keeps no state, and each call returns a new, independent tree.
 */
using Xamarin.Forms;

namespace TordaVia.Views.Flight
{
    public partial class FlightRefundDetailpage : ContentPage
    {
        private sealed partial class DepartureLegRow
        {
            /// <summary>
            /// Returns the root Grid typed as object. Each call creates every element and binding
            /// afresh, so no two cards share views.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Root card grid. Its bottom padding is larger than the other sides, leaving extra
                // space under the detail block. Zero row spacing stacks the time, station and date
                // rows tightly under one another.
                Grid flightCard = new Grid
                {
                    Padding = new Thickness(5d, 5d, 5d, 10d),
                    BackgroundColor = Color.White,
                    ColumnSpacing = 15,
                    RowSpacing = 0,
                };
                // A new name scope per card keeps any element names registered in this tree apart
                // from those of other cards built by the same method.
                var nameScope = new Xamarin.Forms.Internals.NameScope();
                Xamarin.Forms.Internals.NameScope.SetNameScope(flightCard, nameScope);

                // Row 0 holds the times, row 1 the stations, row 2 the dates and row 3 the airline
                // detail block. All four rows are auto-height, so each grows to its tallest child.
                flightCard.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                flightCard.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                flightCard.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                flightCard.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // The logo column is fixed at 50 and the plane-icon column at 40. The departure
                // and arrival columns are auto, so each is only as wide as its longest text and a
                // long station name widens just its own side.
                flightCard.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50d) });
                flightCard.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                flightCard.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40d) });
                flightCard.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // No row or column is set, so the logo lands in row 0, column 0. With a span of 2
                // it covers both the time and station rows.
                FFImageLoading.Forms.CachedImage airlineLogo = new FFImageLoading.Forms.CachedImage();
                Grid.SetRowSpan(airlineLogo, 2);
                // Scale draws the image at 80 percent around its centre but does not change the
                // space the grid reserves for it.
                airlineLogo.Scale = 0.8d;
                airlineLogo.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "AirlineLogo");
                flightCard.Children.Add(airlineLogo);

                Label departureTimeLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 19d,
                    TextColor = new Color(0.06666667014360428d, 0.06666667014360428d, 0.06666667014360428d, 1.0d),
                };
                Grid.SetColumn(departureTimeLabel, 1);
                // HH uses the 24-hour clock, so a departure at 7:30 pm reads 19:30. The fixed "
                // LT" span that follows is drawn in the smaller micro size.
                Span departureTimeSpan = new Span();
                departureTimeSpan.SetBinding(Span.TextProperty, "Etd", stringFormat: "{0:HH:mm}");
                departureTimeLabel.FormattedText = new FormattedString
                {
                    Spans =
                    {
                        departureTimeSpan,
                        new Span
                        {
                            FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Span)),
                            Text = " LT",
                        },
                    },
                };
                flightCard.Children.Add(departureTimeLabel);

                // The icon is fixed at 15 by 15 and centred in the 40-wide column. Its source is a
                // file name rather than a binding, so it is the same on every card.
                Image planeIcon = new Image
                {
                    HeightRequest = 15d,
                    HorizontalOptions = LayoutOptions.Center,
                    Source = "icon_plane.png",
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 15d,
                };
                Grid.SetColumn(planeIcon, 2);
                flightCard.Children.Add(planeIcon);

                // The arrival time mirrors the departure time but sits in column 3 and is bound to
                // Eta.
                Label arrivalTimeLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 19d,
                    TextColor = new Color(0.06666667014360428d, 0.06666667014360428d, 0.06666667014360428d, 1.0d),
                };
                Grid.SetColumn(arrivalTimeLabel, 3);
                Span arrivalTimeSpan = new Span();
                arrivalTimeSpan.SetBinding(Span.TextProperty, "Eta", stringFormat: "{0:HH:mm}");
                arrivalTimeLabel.FormattedText = new FormattedString
                {
                    Spans =
                    {
                        arrivalTimeSpan,
                        new Span
                        {
                            FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Span)),
                            Text = " LT",
                        },
                    },
                };
                flightCard.Children.Add(arrivalTimeLabel);

                Label departureStationLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = new Color(0.2666666805744171d, 0.2666666805744171d, 0.2666666805744171d, 1.0d),
                };
                Grid.SetRow(departureStationLabel, 1);
                Grid.SetColumn(departureStationLabel, 1);
                // Std is bound without a format, so its value appears as plain text. Centred
                // alignment lines it up under the time above it.
                departureStationLabel.SetBinding(Label.TextProperty, "Std");
                flightCard.Children.Add(departureStationLabel);

                Label arrivalStationLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = new Color(0.2666666805744171d, 0.2666666805744171d, 0.2666666805744171d, 1.0d),
                };
                Grid.SetRow(arrivalStationLabel, 1);
                Grid.SetColumn(arrivalStationLabel, 3);
                arrivalStationLabel.SetBinding(Label.TextProperty, "Sta");
                flightCard.Children.Add(arrivalStationLabel);

                Label departureDateLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = new Color(0.2666666805744171d, 0.2666666805744171d, 0.2666666805744171d, 1.0d),
                };
                Grid.SetRow(departureDateLabel, 2);
                Grid.SetColumn(departureDateLabel, 1);
                // This is the same Etd value as the time label, formatted here as a two-digit day,
                // abbreviated month name and two-digit year, so one source value feeds two rows.
                departureDateLabel.SetBinding(Label.TextProperty, "Etd", stringFormat: "{0:dd MMM yy}");
                flightCard.Children.Add(departureDateLabel);

                Label arrivalDateLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = new Color(0.2666666805744171d, 0.2666666805744171d, 0.2666666805744171d, 1.0d),
                };
                Grid.SetRow(arrivalDateLabel, 2);
                Grid.SetColumn(arrivalDateLabel, 3);
                arrivalDateLabel.SetBinding(Label.TextProperty, "Eta", stringFormat: "{0:dd MMM yy}");
                flightCard.Children.Add(arrivalDateLabel);

                // Nested grid for the airline details. It sits in row 3 and spans across the
                // card's columns, so it can use the full width below the time block.
                Grid detailGrid = new Grid
                {
                    Padding = new Thickness(10d, 5d, 10d, 0d),
                    RowSpacing = 1d,
                };
                Grid.SetRow(detailGrid, 3);
                Grid.SetColumnSpan(detailGrid, 5);
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                // The auto first column sizes to the airline block, and the star column takes
                // whatever width is left.
                detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1d, GridUnitType.Star) });

                // Zero spacing stacks the airline name, flight number and booking lines with no
                // gaps between them.
                StackLayout airlineInfo = new StackLayout
                {
                    Spacing = 0,
                };

                Label airlineNameLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    TextColor = new Color(0.4000000059604645d, 0.4000000059604645d, 0.4000000059604645d, 1.0d),
                    VerticalTextAlignment = TextAlignment.Center,
                };
                airlineNameLabel.SetBinding(Label.TextProperty, "AirlineName");
                airlineInfo.Children.Add(airlineNameLabel);

                Label flightNumberLabel = new Label
                {
                    FontSize = 11d,
                    TextColor = new Color(0.5333333611488342d, 0.5333333611488342d, 0.5333333611488342d, 1.0d),
                    VerticalTextAlignment = TextAlignment.Center,
                };
                flightNumberLabel.SetBinding(Label.TextProperty, "FlightNumber");
                airlineInfo.Children.Add(flightNumberLabel);

                // This span sets its own bold weight, large size and green colour, so the bound
                // Pnr stands out against the micro-sized label and its grey prefix.
                Span bookingCodeSpan = new Span
                {
                    FontAttributes = FontAttributes.Bold,
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Span)),
                    TextColor = Color.Green,
                };
                bookingCodeSpan.SetBinding(Span.TextProperty, "Pnr");
                Label bookingLabel = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    FormattedText = new FormattedString
                    {
                        Spans =
                        {
                            new Span
                            {
                                // Literal prefix text with no binding, so it stays the same
                                // whatever data the card shows.
                                Text = "Kode Booking: ",
                                TextColor = new Color(0.20000000298023224d, 0.20000000298023224d, 0.20000000298023224d, 1.0d),
                            },
                            bookingCodeSpan,
                        },
                    },
                };
                airlineInfo.Children.Add(bookingLabel);

                // airlineInfo sets no row or column, so it occupies detailGrid's first cell.
                detailGrid.Children.Add(airlineInfo);
                flightCard.Children.Add(detailGrid);

                // The grid is returned with its bindings still unresolved. They take values only
                // when a binding context is applied to the card.
                return flightCard;
            }
        }
    }
}
