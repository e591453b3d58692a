/*
 * Builds a data template for a date chip: a rounded, shadowless frame around a two-row grid with
 * the day in large bold text above the short month name. All text and colours come from bindings,
 * so each bound item needs Date, FontColor, MonthFontColor, BgColor and BorderColor properties.
 */
using Xamarin.Forms;

namespace TordaVia.Views.Flight {
	public partial class FlightSearchResult : ContentPage {
		private DataTemplate CreateDateTemplate ()
		{
			// The factory runs once per displayed item, so every chip gets its own controls.
			return new DataTemplate (() => {
				var dayLabel = new Label {
					HorizontalOptions = LayoutOptions.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					FontSize = 23,
					FontAttributes = FontAttributes.Bold
				};
				// The format " d" gives a space and then the unpadded day, so the 5th shows as "
				// 5".
				dayLabel.SetBinding (Label.TextProperty, new Binding ("Date", stringFormat: "{0: d}"));
				dayLabel.SetBinding (Label.TextColorProperty, new Binding ("FontColor"));

				var monthLabel = new Label {
					HorizontalOptions = LayoutOptions.Center,
					HorizontalTextAlignment = TextAlignment.Center,
					FontSize = Device.GetNamedSize (NamedSize.Small, typeof (Label))
				};
				monthLabel.SetBinding (Label.TextProperty, new Binding ("Date", stringFormat: "{0: MMM}"));
				monthLabel.SetBinding (Label.TextColorProperty, new Binding ("MonthFontColor"));
				// The day label stays in the default row 0, so the month sits beneath it.
				Grid.SetRow (monthLabel, 1);

				var grid = new Grid {
					Padding = new Thickness (10),
					RowSpacing = 0,
					HorizontalOptions = LayoutOptions.Start,
					RowDefinitions = {
						new RowDefinition { Height = GridLength.Auto },
						new RowDefinition { Height = GridLength.Auto }
					},
					ColumnDefinitions = {
						new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) }
					}
				};
				grid.Children.Add (dayLabel);
				grid.Children.Add (monthLabel);

				var frame = new Frame {
					HasShadow = false,
					CornerRadius = 10f,
					Padding = new Thickness (10, 5, 10, 5),
					HorizontalOptions = LayoutOptions.Start,
					Content = grid
				};
				frame.SetBinding (VisualElement.BackgroundColorProperty, new Binding ("BgColor"));
				frame.SetBinding (Frame.BorderColorProperty, new Binding ("BorderColor"));
				return frame;
			});
		}
	}
}
