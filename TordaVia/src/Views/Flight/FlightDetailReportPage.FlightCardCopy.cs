/*
 * Builds, in code, the visual tree for one flight row: a white grid with an airline logo,
 * estimated and scheduled departure and arrival times and dates, a block with airline name, flight
 * number and PNR, and a baggage panel that can be expanded. Every shown value comes from a binding
 * on the row's binding context, which is read by the property names Etd, Eta, Std, Sta,
 * AirlineLogo, AirlineName, FlightNumber, Pnr, TotalBag, DetailLabelTxt, Baggages, IsCollapsed,
 * HasBag and ToggleInfo. Baggage rows come from BaggageItemTemplate through BindableLayout, and
 * tapping the bag summary row runs the bound ToggleInfo command.
 */
using Xamarin.Forms;

namespace TordaVia.Views.Flight
{
  public partial class FlightDetailReportPage : ContentPage
  {
		private sealed partial class FlightItemTemplate
		{
			internal object LoadDataTemplate()
			{
				// Rows from top to bottom: estimated times, scheduled times, dates, flight info,
				// baggage. Columns: a 50-unit logo slot, departure, a 40-unit icon slot, then
				// arrival.
				Grid contentGrid = new Grid
				{
					RowDefinitions =
					{
						new RowDefinition
						{
							Height = GridLength.Auto,
						},
						new RowDefinition
						{
							Height = GridLength.Auto,
						},
						new RowDefinition
						{
							Height = GridLength.Auto,
						},
						new RowDefinition
						{
							Height = GridLength.Auto,
						},
						new RowDefinition
						{
							Height = GridLength.Auto,
						},
					},
					ColumnDefinitions =
					{
						new ColumnDefinition
						{
							Width = new GridLength(50)
						},
						new ColumnDefinition
						{
							Width = GridLength.Auto
						},
						new ColumnDefinition
						{
							Width = new GridLength(40)
						},
						new ColumnDefinition
						{
							Width = GridLength.Auto
						},
					},
					ColumnSpacing = 15,
					RowSpacing = 0,
					Padding = new Thickness(5, 5, 5, 10),
					BackgroundColor = Color.White
				};

				// With no row or column set, the logo sits in row 0, column 0. The row span lets
				// it cover both time rows. Scale 0.8 shrinks the drawn image without changing the
				// cell it occupies.
				var airlineLogo = new FFImageLoading.Forms.CachedImage
				{
					Scale = 0.8
				};
				Grid.SetRowSpan(airlineLogo, 2);
				airlineLogo.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("AirlineLogo"));
				contentGrid.Children.Add(airlineLogo);

				var departureTimeSpan = new Span();
				// For a DateTime Etd of 14:05, the span reads "14:05", and the second span appends
				// " LT" in Micro size.
				departureTimeSpan.SetBinding(Span.TextProperty, new Binding("Etd", stringFormat: "{0:HH:mm}"));
				var departureTimeLabel = new Label
				{
					FontSize = 19,
					TextColor = new Color(0.06666667014360428, 0.06666667014360428, 0.06666667014360428, 1),
					FontAttributes = FontAttributes.Bold,
					FormattedText = new FormattedString
					{
						Spans =
						{
							departureTimeSpan,
							new Span
							{
								FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Micro"),
								Text = " LT"
							}
						}
					}
				};
				// Column 1, row 0 by default, which is the departure column for every row below.
				Grid.SetColumn(departureTimeLabel, 1);
				contentGrid.Children.Add(departureTimeLabel);

				// Fixed 15x15 icon centred in the 40-unit column 2, between departure and arrival.
				var planeIcon = new Image
				{
					HeightRequest = 15,
					HorizontalOptions = (LayoutOptions)new LayoutOptionsConverter().ConvertFromInvariantString("Center"),
					Source = ((ImageSource)new ImageSourceConverter().ConvertFromInvariantString("icon_plane.png")),
					VerticalOptions = (LayoutOptions)new LayoutOptionsConverter().ConvertFromInvariantString("Center"),
					WidthRequest = 15
				};
				Grid.SetColumn(planeIcon, 2);
				contentGrid.Children.Add(planeIcon);

				// Mirrors the departure label, but binds Eta and goes to column 3.
				var arrivalTimeSpan = new Span();
				arrivalTimeSpan.SetBinding(Span.TextProperty, new Binding("Eta", stringFormat: "{0:HH:mm}"));
				var arrivalTimeLabel = new Label
				{
					FontSize = 19,
					TextColor = new Color(0.06666667014360428, 0.06666667014360428, 0.06666667014360428, 1),
					FontAttributes = FontAttributes.Bold,
					FormattedText = new FormattedString
					{
						Spans =
						{
							arrivalTimeSpan,
							new Span
							{
								FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Micro"),
								Text = " LT"
							}
						}
					}
				};
				Grid.SetColumn(arrivalTimeLabel, 3);
				contentGrid.Children.Add(arrivalTimeLabel);

				// The scheduled labels bind Std and Sta with no format string, so they show each
				// value's default text as it comes from the context.
				var scheduledDepartureLabel = new Label
				{
					FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Small"),
					TextColor = new Color(0.266666680574417, 0.266666680574417, 0.266666680574417, 1),
					HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
					FontAttributes = FontAttributes.Bold
				};
				Grid.SetRow(scheduledDepartureLabel, 1);
				Grid.SetColumn(scheduledDepartureLabel, 1);
				scheduledDepartureLabel.SetBinding(Label.TextProperty, new Binding("Std"));
				contentGrid.Children.Add(scheduledDepartureLabel);

				var scheduledArrivalLabel = new Label
				{
					FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Small"),
					TextColor = new Color(0.266666680574417, 0.266666680574417, 0.266666680574417, 1),
					HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
					FontAttributes = FontAttributes.Bold
				};
				Grid.SetRow(scheduledArrivalLabel, 1);
				Grid.SetColumn(scheduledArrivalLabel, 3);
				scheduledArrivalLabel.SetBinding(Label.TextProperty, new Binding("Sta"));
				contentGrid.Children.Add(scheduledArrivalLabel);

				// The date labels bind Etd and Eta again and show only day, abbreviated month and
				// two-digit year. The times in row 0 come from the same properties.
				var departureDateLabel = new Label
				{
					FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Micro"),
					TextColor = new Color(0.266666680574417, 0.266666680574417, 0.266666680574417, 1),
					HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center")
				};
				Grid.SetRow(departureDateLabel, 2);
				Grid.SetColumn(departureDateLabel, 1);
				departureDateLabel.SetBinding(Label.TextProperty, new Binding("Etd", stringFormat: "{0:dd MMM yy}"));
				contentGrid.Children.Add(departureDateLabel);

				var arrivalDateLabel = new Label
				{
					FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Micro"),
					TextColor = new Color(0.266666680574417, 0.266666680574417, 0.266666680574417, 1),
					HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center")
				};
				Grid.SetRow(arrivalDateLabel, 2);
				Grid.SetColumn(arrivalDateLabel, 3);
				arrivalDateLabel.SetBinding(Label.TextProperty, new Binding("Eta", stringFormat: "{0:dd MMM yy}"));
				contentGrid.Children.Add(arrivalDateLabel);

				var airlineNameLabel = new Label
				{
					FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Small"),
					TextColor = new Color(0.40000000596046448, 0.40000000596046448, 0.40000000596046448, 1),
					VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center")
				};
				// The airline name and flight number labels are not added to contentGrid. They are
				// stacked vertically inside flightInfoGrid.
				airlineNameLabel.SetBinding(Label.TextProperty, new Binding("AirlineName"));

				// The converter parses the string "11" as a plain numeric size, unlike the named
				// sizes used elsewhere.
				var flightNumberLabel = new Label
				{
					FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("11"),
					TextColor = new Color(0.53333336114883423, 0.53333336114883423, 0.53333336114883423, 1),
					VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
					FontAttributes = FontAttributes.Bold
				};
				flightNumberLabel.SetBinding(Label.TextProperty, new Binding("FlightNumber"));

				var pnrLabel = new Label
				{
					FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Large"),
					TextColor = Color.Green,
					FontAttributes = FontAttributes.Bold,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.EndAndExpand
				};
				// Column 1 of the inner grid, spanning both of its rows. EndAndExpand pushes the
				// PNR to the right edge.
				Grid.SetRowSpan(pnrLabel, 2);
				Grid.SetColumn(pnrLabel, 1);
				pnrLabel.SetBinding(Label.TextProperty, new Binding("Pnr"));

				// The Auto column fits the name and number stack. The star column takes the rest
				// of the width, so the PNR lines up on the right.
				var flightInfoGrid = new Grid
				{
					RowSpacing = 1,
					Padding = new Thickness(10, 5, 10, 0),
					RowDefinitions =
					 {
						 new RowDefinition
						 {
							 Height = GridLength.Auto
						 },
						 new RowDefinition
						 {
							 Height = GridLength.Auto
						 },
					  },
					ColumnDefinitions =
					 {
						 new ColumnDefinition
						 {
							 Width = GridLength.Auto
						 },
						 new ColumnDefinition
						 {
							 Width = new GridLength(1.0, GridUnitType.Star)
						 },
					  },
					Children = {
						new StackLayout {
							Spacing = 0,
							Children = {
								airlineNameLabel,
								flightNumberLabel,
							}
						},
						pnrLabel
					}
				};
				// Row 3 of the outer grid, below the dates.
				Grid.SetRow(flightInfoGrid, 3);
				Grid.SetColumnSpan(flightInfoGrid, 5);
				contentGrid.Children.Add(flightInfoGrid);

				var toggleInfoGesture = new TapGestureRecognizer();
				toggleInfoGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ToggleInfo"));

				var totalBagLabel = new Label
				{
					FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Micro"),
					FontAttributes = FontAttributes.Bold,
					TextColor = new Color(0.20392157137393951, 0.20392157137393951, 0.20392157137393951, 1),
					VerticalOptions = LayoutOptions.CenterAndExpand
				};
				totalBagLabel.SetBinding(Label.TextProperty, new Binding("TotalBag"));

				var detailLabel = new Label
				{
					FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Micro"),
					FontAttributes = FontAttributes.Bold,
					VerticalOptions = LayoutOptions.CenterAndExpand,
					HorizontalOptions = LayoutOptions.EndAndExpand
				};
				detailLabel.SetBinding(Label.TextProperty, new Binding("DetailLabelTxt"));
				// As a dynamic resource, the text colour follows any later change to the "Accent"
				// resource.
				detailLabel.SetDynamicResource(Label.TextColorProperty, "Accent");

				var baggageList = new StackLayout();
				// BindableLayout makes one child per item in Baggages. The list is visible exactly
				// when IsCollapsed is true.
				baggageList.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Baggages"));
				baggageList.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCollapsed"));
				// Passing the method group gives every baggage item its own tree built by
				// BaggageItemTemplate.
				BindableLayout.SetItemTemplate(baggageList, new DataTemplate(new BaggageItemTemplate().LoadDataTemplate));

				var baggagePanel = new StackLayout
				{
					Spacing = 5,
					BackgroundColor = new Color(0.92941176891326904, 0.98431372642517085, 1, 1),
					Padding = new Thickness(10),
					Children = {
						new StackLayout
						{
							// Horizontal row: the total on the left and the detail text pushed to
							// the end. A tap anywhere in this row fires toggleInfoGesture.
							Orientation = StackOrientation.Horizontal,
							HorizontalOptions = LayoutOptions.Fill,
							GestureRecognizers = {
								toggleInfoGesture
							},
							Children = {
								totalBagLabel,
								detailLabel,
							}
						},
						baggageList
					}
				};
				Grid.SetRow(baggagePanel, 4);
				Grid.SetColumnSpan(baggagePanel, 5);
				// HasBag hides the whole panel, summary included, whatever the value of
				// IsCollapsed. IsCollapsed controls only the list inside it.
				baggagePanel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasBag"));
				contentGrid.Children.Add(baggagePanel);

				// Gives the returned tree its own NameScope, so names registered inside one row
				// stay separate from other rows and from the page.
				Xamarin.Forms.Internals.NameScope.SetNameScope(contentGrid, new Xamarin.Forms.Internals.NameScope());
				return contentGrid;
			}
		}
	}
}
