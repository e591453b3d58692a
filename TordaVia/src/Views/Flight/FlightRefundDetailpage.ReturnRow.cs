/*
 * Builds, in code, the controls of one return-leg row on the flight refund detail page and hands
 * back the root grid as a plain object. Every element is created first, then configured and
 * attached to its parent. The bindings carry no source of their own, so they resolve against the
 * BindingContext the returned grid gets once it is placed in the UI. Departure data fills column
 * 1, arrival data column 3, and a booking block runs along the bottom row.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace TordaVia.Views.Flight
{
	public partial class FlightRefundDetailpage : ContentPage
	{
		private sealed partial class ReturnLegRow
		{
			/// <summary>
			/// Builds a fresh tree on every call, so no two rows share controls; the return type is
			/// object although the value is always rootGrid.
			/// </summary>
			internal object LoadDataTemplate()
			{
				// Declaring every element up front keeps creation apart from wiring; an element
				// that never reaches an Add call below is built but never shown.
				Grid rootGrid = new Grid();
				CachedImage airlineLogoImage = new CachedImage();
				Span departureTimeSpan = new Span();
				Span departureZoneSpan = new Span();
				FormattedString departureTimeText = new FormattedString();
				Label departureTimeLabel = new Label();
				Image planeImage = new Image();
				Span arrivalTimeSpan = new Span();
				Span arrivalZoneSpan = new Span();
				FormattedString arrivalTimeText = new FormattedString();
				Label arrivalTimeLabel = new Label();
				Label departureStationLabel = new Label();
				Label arrivalStationLabel = new Label();
				Label departureDateLabel = new Label();
				Label arrivalDateLabel = new Label();
				Grid detailGrid = new Grid();
				StackLayout detailStack = new StackLayout();
				Label airlineNameLabel = new Label();
				Label flightNumberLabel = new Label();
				Span bookingCaptionSpan = new Span();
				Span bookingCodeSpan = new Span();
				FormattedString bookingText = new FormattedString();
				Label bookingLabel = new Label();

				// The bottom padding is twice the other sides, which leaves a gap below each row.
				rootGrid.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(5.0, 5.0, 5.0, 10.0));
				rootGrid.SetValue(VisualElement.BackgroundColorProperty, Color.White);
				rootGrid.SetValue(Grid.ColumnSpacingProperty, 15.0);
				rootGrid.SetValue(Grid.RowSpacingProperty, 0.0);
				// Four Auto rows from top to bottom: times, stations, dates, then the booking
				// block.
				rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				// Columns: a fixed 50 for the logo, Auto for departure, a fixed 40 for the plane
				// icon, Auto for arrival, so the two data columns grow to fit their widest text.
				rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50.0) });
				rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40.0) });
				rootGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				// With no row or column set the logo sits at row 0, column 0, and its span of 2
				// covers the time and station rows; Scale shrinks how it is drawn, not the layout
				// slot it takes.
				airlineLogoImage.SetValue(Grid.RowSpanProperty, 2);
				airlineLogoImage.SetValue(VisualElement.ScaleProperty, 0.8);
				// CachedImage from FFImageLoading loads the image named by AirlineLogo.
				airlineLogoImage.SetBinding(CachedImage.SourceProperty, new Binding("AirlineLogo"));
				rootGrid.Children.Add(airlineLogoImage);

				departureTimeLabel.SetValue(Grid.ColumnProperty, 1);
				departureTimeLabel.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
				departureTimeLabel.SetValue(Label.FontSizeProperty, 19.0);
				departureTimeLabel.SetValue(Label.TextColorProperty, new Color(0.06666667014360428, 0.06666667014360428, 0.06666667014360428, 1.0));
				// The format only shapes the text when Etd holds a formattable time such as a
				// DateTime: a value at 7:05 in the morning shows as 07:05, followed by the small "
				// LT" span.
				departureTimeSpan.SetBinding(Span.TextProperty, new Binding("Etd", stringFormat: "{0:HH:mm}"));
				departureTimeText.Spans.Add(departureTimeSpan);
				// The suffix uses the Micro named size so it reads smaller than the 19-point time
				// beside it.
				departureZoneSpan.SetValue(Span.FontSizeProperty, Device.GetNamedSize(NamedSize.Micro, typeof(Span)));
				departureZoneSpan.SetValue(Span.TextProperty, " LT");
				departureTimeText.Spans.Add(departureZoneSpan);
				// The label is given its FormattedText only after both spans are added, and the
				// spans get their BindingContext through the label.
				departureTimeLabel.SetValue(Label.FormattedTextProperty, departureTimeText);
				rootGrid.Children.Add(departureTimeLabel);

				planeImage.SetValue(Grid.ColumnProperty, 2);
				planeImage.SetValue(VisualElement.HeightRequestProperty, 15.0);
				planeImage.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
				// A fixed 15 by 15 icon, centred in the 40-wide column between the two times.
				planeImage.SetValue(Image.SourceProperty, ImageSource.FromFile("icon_plane.png"));
				planeImage.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
				planeImage.SetValue(VisualElement.WidthRequestProperty, 15.0);
				rootGrid.Children.Add(planeImage);

				arrivalTimeLabel.SetValue(Grid.ColumnProperty, 3);
				arrivalTimeLabel.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
				arrivalTimeLabel.SetValue(Label.FontSizeProperty, 19.0);
				arrivalTimeLabel.SetValue(Label.TextColorProperty, new Color(0.06666667014360428, 0.06666667014360428, 0.06666667014360428, 1.0));
				// Mirrors the departure time but binds Eta and sits in column 3.
				arrivalTimeSpan.SetBinding(Span.TextProperty, new Binding("Eta", stringFormat: "{0:HH:mm}"));
				arrivalTimeText.Spans.Add(arrivalTimeSpan);
				arrivalZoneSpan.SetValue(Span.FontSizeProperty, Device.GetNamedSize(NamedSize.Micro, typeof(Span)));
				arrivalZoneSpan.SetValue(Span.TextProperty, " LT");
				arrivalTimeText.Spans.Add(arrivalZoneSpan);
				arrivalTimeLabel.SetValue(Label.FormattedTextProperty, arrivalTimeText);
				rootGrid.Children.Add(arrivalTimeLabel);

				// Row 1, column 1 places the station directly under the departure time, centred to
				// match.
				departureStationLabel.SetValue(Grid.RowProperty, 1);
				departureStationLabel.SetValue(Grid.ColumnProperty, 1);
				departureStationLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, typeof(Label)));
				departureStationLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
				// Std is shown as given, with no format.
				departureStationLabel.SetBinding(Label.TextProperty, new Binding("Std"));
				departureStationLabel.SetValue(Label.TextColorProperty, new Color(0.2666666805744171, 0.2666666805744171, 0.2666666805744171, 1.0));
				rootGrid.Children.Add(departureStationLabel);

				arrivalStationLabel.SetValue(Grid.RowProperty, 1);
				arrivalStationLabel.SetValue(Grid.ColumnProperty, 3);
				arrivalStationLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, typeof(Label)));
				arrivalStationLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
				arrivalStationLabel.SetBinding(Label.TextProperty, new Binding("Sta"));
				arrivalStationLabel.SetValue(Label.TextColorProperty, new Color(0.2666666805744171, 0.2666666805744171, 0.2666666805744171, 1.0));
				rootGrid.Children.Add(arrivalStationLabel);

				// Row 2 holds the dates under the stations.
				departureDateLabel.SetValue(Grid.RowProperty, 2);
				departureDateLabel.SetValue(Grid.ColumnProperty, 1);
				departureDateLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Micro, typeof(Label)));
				departureDateLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
				// Etd is bound a second time with a date-only format, so a single value feeds both
				// the time and the date label of this side.
				departureDateLabel.SetBinding(Label.TextProperty, new Binding("Etd", stringFormat: "{0:dd MMM yy}"));
				departureDateLabel.SetValue(Label.TextColorProperty, new Color(0.2666666805744171, 0.2666666805744171, 0.2666666805744171, 1.0));
				rootGrid.Children.Add(departureDateLabel);

				// Same layout as the departure date, but in column 3 with Eta.
				arrivalDateLabel.SetValue(Grid.RowProperty, 2);
				arrivalDateLabel.SetValue(Grid.ColumnProperty, 3);
				arrivalDateLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Micro, typeof(Label)));
				arrivalDateLabel.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
				arrivalDateLabel.SetBinding(Label.TextProperty, new Binding("Eta", stringFormat: "{0:dd MMM yy}"));
				arrivalDateLabel.SetValue(Label.TextColorProperty, new Color(0.2666666805744171, 0.2666666805744171, 0.2666666805744171, 1.0));
				rootGrid.Children.Add(arrivalDateLabel);

				// The booking block goes in row 3 from column 0.
				detailGrid.SetValue(Grid.RowProperty, 3);
				detailGrid.SetValue(Grid.ColumnSpanProperty, 5);
				detailGrid.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(10.0, 5.0, 10.0, 0.0));
				detailGrid.SetValue(Grid.RowSpacingProperty, 1.0);
				// Of the two rows and two columns defined here, the stack is the only child and
				// sits in row 0, column 0, so the Auto column takes its width.
				detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

				// Zero spacing stacks the airline name, flight number and booking line tightly.
				detailStack.SetValue(StackLayout.SpacingProperty, 0.0);

				airlineNameLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Small, typeof(Label)));
				airlineNameLabel.SetBinding(Label.TextProperty, new Binding("AirlineName"));
				airlineNameLabel.SetValue(Label.TextColorProperty, new Color(0.4000000059604645, 0.4000000059604645, 0.4000000059604645, 1.0));
				airlineNameLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
				detailStack.Children.Add(airlineNameLabel);

				// A fixed 11-point size here, not a named size as on the other labels.
				flightNumberLabel.SetValue(Label.FontSizeProperty, 11.0);
				flightNumberLabel.SetBinding(Label.TextProperty, new Binding("FlightNumber"));
				flightNumberLabel.SetValue(Label.TextColorProperty, new Color(0.5333333611488342, 0.5333333611488342, 0.5333333611488342, 1.0));
				flightNumberLabel.SetValue(Label.VerticalTextAlignmentProperty, TextAlignment.Center);
				detailStack.Children.Add(flightNumberLabel);

				bookingLabel.SetValue(Label.FontSizeProperty, Device.GetNamedSize(NamedSize.Micro, typeof(Label)));
				// The caption text is fixed, while the code after it is bound to Pnr and drawn
				// larger, bold and green.
				bookingCaptionSpan.SetValue(Span.TextProperty, "Kode Booking: ");
				bookingCaptionSpan.SetValue(Span.TextColorProperty, new Color(0.20000000298023224, 0.20000000298023224, 0.20000000298023224, 1.0));
				bookingText.Spans.Add(bookingCaptionSpan);
				bookingCodeSpan.SetValue(Span.FontAttributesProperty, FontAttributes.Bold);
				bookingCodeSpan.SetValue(Span.FontSizeProperty, Device.GetNamedSize(NamedSize.Large, typeof(Span)));
				bookingCodeSpan.SetBinding(Span.TextProperty, new Binding("Pnr"));
				bookingCodeSpan.SetValue(Span.TextColorProperty, Color.Green);
				bookingText.Spans.Add(bookingCodeSpan);
				bookingLabel.SetValue(Label.FormattedTextProperty, bookingText);
				detailStack.Children.Add(bookingLabel);

				// Inner parts are attached before the block joins rootGrid, and rootGrid is the
				// value returned.
				detailGrid.Children.Add(detailStack);
				rootGrid.Children.Add(detailGrid);
				return rootGrid;
			}
		}
	}
}
