/*
 * Code-behind for a flight detail report page whose nested template builds, in code, the view for
 * one flight item. LoadDataTemplate assembles a five-row grid from top to bottom: the logo beside
 * the departure and arrival times with a plane icon between them, station labels, dates, an
 * airline block with the Pnr value, and a baggage panel that can be toggled. Every shown value
 * comes from a binding on the item's binding context. The three static helpers build the repeated
 * time, station and date labels, so each departure/arrival pair differs only in its binding path.
 */
using System;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Flight
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FlightDetailReportPage : ContentPage
	{
		/// <summary>
		/// InitializeComponent loads the page's XAML, which the XamlCompilation attribute compiles
		/// ahead of time; named XAML elements exist only after it runs.
		/// </summary>
		public FlightDetailReportPage()
		{
			InitializeComponent();
		}

		private sealed partial class FlightItemTemplate
		{
			/// <summary>
			/// Builds a new view tree on every call, so each list item gets its own controls; the
			/// object return type matches the DataTemplate factory form used for
			/// BaggageItemTemplate below.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var itemGrid = new Grid
				{
					Padding = new Thickness(5, 5, 5, 10),
					BackgroundColor = Color.White,
					ColumnSpacing = 15,
					RowSpacing = 0
				};
				itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				// The fixed 50-wide column holds the logo and the fixed 40-wide column the plane
				// icon, while the auto columns size to the departure and arrival texts.
				itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
				itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
				itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

				var airlineLogo = new CachedImage { Scale = 0.8 };
				// Spanning rows 0 and 1 keeps the logo beside both the time line and the station
				// line; Scale 0.8 shrinks it only when drawn, so layout still gives it the full
				// 50-wide cell.
				Grid.SetRowSpan(airlineLogo, 2);
				airlineLogo.SetBinding(CachedImage.SourceProperty, new Binding("AirlineLogo"));
				itemGrid.Children.Add(airlineLogo);

				var departureTimeLabel = CreateTimeLabel("Etd");
				Grid.SetColumn(departureTimeLabel, 1);
				itemGrid.Children.Add(departureTimeLabel);

				var planeIcon = new Image
				{
					HeightRequest = 15,
					WidthRequest = 15,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center,
					Source = ImageSource.FromFile("icon_plane.png")
				};
				Grid.SetColumn(planeIcon, 2);
				itemGrid.Children.Add(planeIcon);

				var arrivalTimeLabel = CreateTimeLabel("Eta");
				Grid.SetColumn(arrivalTimeLabel, 3);
				itemGrid.Children.Add(arrivalTimeLabel);

				// Station and date labels reuse columns 1 and 3 so each departure value lines up
				// under the departure time and each arrival value under the arrival time.
				var departureStationLabel = CreateStationLabel("Std");
				Grid.SetRow(departureStationLabel, 1);
				Grid.SetColumn(departureStationLabel, 1);
				itemGrid.Children.Add(departureStationLabel);

				var arrivalStationLabel = CreateStationLabel("Sta");
				Grid.SetRow(arrivalStationLabel, 1);
				Grid.SetColumn(arrivalStationLabel, 3);
				itemGrid.Children.Add(arrivalStationLabel);

				var departureDateLabel = CreateDateLabel("Etd");
				Grid.SetRow(departureDateLabel, 2);
				Grid.SetColumn(departureDateLabel, 1);
				itemGrid.Children.Add(departureDateLabel);

				var arrivalDateLabel = CreateDateLabel("Eta");
				Grid.SetRow(arrivalDateLabel, 2);
				Grid.SetColumn(arrivalDateLabel, 3);
				itemGrid.Children.Add(arrivalDateLabel);

				// The nested grid in row 3 puts the name and flight number stack in an auto column
				// and the Pnr in the star column, which takes the remaining width so EndAndExpand
				// can push the Pnr to the right.
				var airlineGrid = new Grid
				{
					Padding = new Thickness(10, 5, 10, 0),
					RowSpacing = 1
				};
				Grid.SetRow(airlineGrid, 3);
				Grid.SetColumnSpan(airlineGrid, 5);
				airlineGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				airlineGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				airlineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
				airlineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

				var airlineStack = new StackLayout { Spacing = 0 };

				var airlineNameLabel = new Label
				{
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
					TextColor = Color.FromHex("#666666"),
					VerticalTextAlignment = TextAlignment.Center
				};
				airlineNameLabel.SetBinding(Label.TextProperty, new Binding("AirlineName"));
				airlineStack.Children.Add(airlineNameLabel);

				var flightNumberLabel = new Label
				{
					FontAttributes = FontAttributes.Bold,
					FontSize = 11,
					TextColor = Color.FromHex("#888888"),
					VerticalTextAlignment = TextAlignment.Center
				};
				flightNumberLabel.SetBinding(Label.TextProperty, new Binding("FlightNumber"));
				airlineStack.Children.Add(flightNumberLabel);

				airlineGrid.Children.Add(airlineStack);

				var pnrLabel = new Label
				{
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
					HorizontalOptions = LayoutOptions.EndAndExpand,
					TextColor = Color.Green,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetRowSpan(pnrLabel, 2);
				Grid.SetColumn(pnrLabel, 1);
				pnrLabel.SetBinding(Label.TextProperty, new Binding("Pnr"));
				airlineGrid.Children.Add(pnrLabel);

				itemGrid.Children.Add(airlineGrid);

				var baggageStack = new StackLayout
				{
					Spacing = 5,
					BackgroundColor = Color.FromHex("#EDFBFF"),
					Padding = new Thickness(10)
				};
				Grid.SetRow(baggageStack, 4);
				Grid.SetColumnSpan(baggageStack, 5);
				// The whole panel is shown only while HasBag is true; while it is hidden, neither
				// the header nor the list appears, whatever IsCollapsed holds.
				baggageStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasBag"));

				var baggageHeader = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.Fill
				};
				// A tap anywhere on the header runs the item's ToggleInfo command; the list below
				// reacts only through its IsCollapsed binding, so the command must change that
				// value for the list to show or hide.
				var toggleTap = new TapGestureRecognizer();
				toggleTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ToggleInfo"));
				baggageHeader.GestureRecognizers.Add(toggleTap);

				var totalBagLabel = new Label
				{
					VerticalOptions = LayoutOptions.CenterAndExpand,
					FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
					FontAttributes = FontAttributes.Bold,
					TextColor = Color.FromHex("#343434")
				};
				totalBagLabel.SetBinding(Label.TextProperty, new Binding("TotalBag"));
				baggageHeader.Children.Add(totalBagLabel);

				// The Accent resource is read when the template runs, so the application resources
				// must already hold an Accent entry that is a Color, or the lookup or cast throws.
				var detailLabel = new Label
				{
					VerticalOptions = LayoutOptions.CenterAndExpand,
					FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
					FontAttributes = FontAttributes.Bold,
					TextColor = (Color)Application.Current.Resources["Accent"],
					HorizontalOptions = LayoutOptions.EndAndExpand
				};
				detailLabel.SetBinding(Label.TextProperty, new Binding("DetailLabelTxt"));
				baggageHeader.Children.Add(detailLabel);

				baggageStack.Children.Add(baggageHeader);

				var baggageList = new StackLayout();
				// BindableLayout creates one child per Baggages entry through the baggage template
				// and updates them when the collection raises change notifications.
				baggageList.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("Baggages"));
				baggageList.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCollapsed"));
				// The DataTemplate keeps this one BaggageItemTemplate instance's method as its
				// factory and calls it for every bag entry.
				BindableLayout.SetItemTemplate(baggageList, new DataTemplate(new BaggageItemTemplate().LoadDataTemplate));
				baggageStack.Children.Add(baggageList);

				itemGrid.Children.Add(baggageStack);

				return itemGrid;
			}

			/// <summary>
			/// Builds a bold label from two spans: the bound value as 24-hour hours and minutes,
			/// then a small fixed " LT" suffix; a DateTime at 14:05 shows "14:05 LT".
			/// </summary>
			private static Label CreateTimeLabel(string path)
			{
				var timeLabel = new Label
				{
					FontAttributes = FontAttributes.Bold,
					FontSize = 19,
					TextColor = Color.FromHex("#111111")
				};
				var formattedTime = new FormattedString();
				var timeSpan = new Span();
				// The format takes effect only for formattable values such as DateTime; a bound
				// string would show unchanged.
				timeSpan.SetBinding(Span.TextProperty, new Binding(path, stringFormat: "{0:HH:mm}"));
				formattedTime.Spans.Add(timeSpan);
				formattedTime.Spans.Add(new Span
				{
					FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Span)),
					Text = " LT"
				});
				timeLabel.FormattedText = formattedTime;
				return timeLabel;
			}

			/// <summary>
			/// Binds the raw value with no format, centred under the matching time.
			/// </summary>
			private static Label CreateStationLabel(string path)
			{
				var stationLabel = new Label
				{
					FontAttributes = FontAttributes.Bold,
					FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
					HorizontalTextAlignment = TextAlignment.Center,
					TextColor = Color.FromHex("#444444")
				};
				stationLabel.SetBinding(Label.TextProperty, new Binding(path));
				return stationLabel;
			}

			private static Label CreateDateLabel(string path)
			{
				var dateLabel = new Label
				{
					FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
					HorizontalTextAlignment = TextAlignment.Center,
					TextColor = Color.FromHex("#444444")
				};
				// The "dd MMM yy" pattern gives a two-digit day, an abbreviated month name and a
				// two-digit year, in that order.
				dateLabel.SetBinding(Label.TextProperty, new Binding(path, stringFormat: "{0:dd MMM yy}"));
				return dateLabel;
			}
		}
	}
}
