/*
 * Builds the row template for the page's room list in code. Each row is a two-column grid: a room
 * summary on the left and, on the right, a cell created from a button template passed in by the
 * caller. CreateRoomItemView lays out four rows of labels, bound by property name to the row's
 * binding context, beside an icon in a fixed 20-unit column. The price converter is looked up in
 * the page's resources first, then in the application's.
 */
using System;

using TordaVia.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Hotel
{
	public partial class HotelDetailPage : ContentPage
	{
		/// <summary>
		/// A room of the list: the room itself (CreateRoomItemView) beside the XAML's cell, its button.
		/// </summary>
		private DataTemplate RoomItemTemplate(DataTemplate button)
		{
			// The factory runs for each row the list realizes, so every row gets its own views.
			// The button template must produce a View, or the cast throws.
			return new DataTemplate(() => new Grid
			{
				ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star }, new ColumnDefinition { Width = GridLength.Auto } },
				Children = { CreateRoomItemView(), (View)button.CreateContent() }
			});
		}

		private View CreateRoomItemView()
		{
			var grid = new Grid
			{
				Padding = new Thickness(10, 10, 5, 5),
				BackgroundColor = Color.White,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				RowSpacing = 0
			};
			// Puts the summary in the outer grid's star column, leaving the auto-width column for
			// the button.
			Grid.SetColumn(grid, 0);
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });

			var moreIcon = new Image
			{
				Source = new FontImageSource { FontFamily = "Mi", Glyph = "\uF142" },
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(moreIcon, 1);
			// Spanning all four rows centres the icon against the whole summary.
			Grid.SetRowSpan(moreIcon, 4);
			grid.Children.Add(moreIcon);

			var characteristicLabel = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				HorizontalOptions = LayoutOptions.StartAndExpand,
				TextColor = Color.FromHex("#333333")
			};
			Grid.SetRow(characteristicLabel, 0);
			// Bindings with no explicit source resolve against the inherited binding context, the
			// room item.
			characteristicLabel.SetBinding(Label.TextProperty, new Binding("Characteristic"));
			grid.Children.Add(characteristicLabel);

			var bedBoardLabel = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				LineBreakMode = LineBreakMode.TailTruncation,
				TextColor = Color.FromHex("#777777")
			};
			Grid.SetRow(bedBoardLabel, 1);
			var bedSpan = new Span();
			bedSpan.SetBinding(Span.TextProperty, new Binding("Bed"));
			var boardSpan = new Span();
			boardSpan.SetBinding(Span.TextProperty, new Binding("Board"));
			// The bound values are joined as "Bed - Board"; the literal separator still shows when
			// either value is empty.
			var bedBoardText = new FormattedString();
			bedBoardText.Spans.Add(bedSpan);
			bedBoardText.Spans.Add(new Span { Text = " - " });
			bedBoardText.Spans.Add(boardSpan);
			bedBoardLabel.FormattedText = bedBoardText;
			grid.Children.Add(bedBoardLabel);

			var oldPriceLabel = new ExtendedLabel
			{
				FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(ExtendedLabel)),
				TextColor = Color.FromHex("#AAAAAA")
			};
			Grid.SetRow(oldPriceLabel, 2);
			// Strikes through the old price.
			oldPriceLabel.SetValue(ExtendedLabel.IsStrikeThroughProperty, true);
			oldPriceLabel.SetBinding(Label.TextProperty, new Binding("PriceCoret"));
			grid.Children.Add(oldPriceLabel);

			var priceLabel = new Label
			{
				FontAttributes = FontAttributes.Bold,
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				HorizontalTextAlignment = TextAlignment.Start,
				TextColor = Color.FromHex("#FF4444"),
				VerticalTextAlignment = TextAlignment.End
			};
			Grid.SetRow(priceLabel, 3);
			object rupiahFormat;
			// If neither dictionary holds the key, or the value is not an IValueConverter, the
			// converter passed below is null. The binding then applies only the string format, so
			// a RealPrice of 500000 shows as "IDR 500000".
			if (!Resources.TryGetValue("RupiahFormat", out rupiahFormat) && Application.Current != null)
			{
				Application.Current.Resources.TryGetValue("RupiahFormat", out rupiahFormat);
			}
			priceLabel.SetBinding(Label.TextProperty, new Binding("RealPrice", converter: rupiahFormat as IValueConverter, stringFormat: "IDR {0}"));
			grid.Children.Add(priceLabel);

			return grid;
		}
	}
}
