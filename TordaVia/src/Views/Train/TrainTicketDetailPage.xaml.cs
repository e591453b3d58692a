/*
 * Shows a train ticket page whose passenger list items are built in code rather than XAML. The
 * constructor loads the XAML, then gives PassengerList a template that builds four stacked labels
 * for each passenger, bound to that item's properties.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Train
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TrainTicketDetailPage : ContentPage
	{
		public TrainTicketDetailPage()
		{
			InitializeComponent();
			// This must run after InitializeComponent, because PassengerList only exists once the
			// XAML is loaded.
			BindableLayout.SetItemTemplate(PassengerList, PassengerTemplate);
		}

		/// <summary>
		/// Each read creates a new DataTemplate, which calls CreatePassengerView for every list
		/// item.
		/// </summary>
		private DataTemplate PassengerTemplate => new DataTemplate(CreatePassengerView);

		/// <summary>
		/// Looks in the page's resources first, then the application's; the indexer throws if
		/// neither has "Uppercase". It is re-resolved on each read, twice per passenger view.
		/// </summary>
		private IValueConverter UppercaseConverter =>
			(IValueConverter)(Resources.TryGetValue("Uppercase", out var converter)
				? converter
				: Application.Current.Resources["Uppercase"]);

		private View CreatePassengerView()
		{
			var layout = new StackLayout { Spacing = 1 };

			var passengerSpan = new Span();
			// With Ages "A" and Index 2, the three spans read "Penumpang A 2".
			passengerSpan.SetBinding(Span.TextProperty, new Binding("Ages", stringFormat: "Penumpang {0}"));
			var separatorSpan = new Span { Text = " " };
			var indexSpan = new Span();
			indexSpan.SetBinding(Span.TextProperty, new Binding("Index"));

			var formattedText = new FormattedString();
			formattedText.Spans.Add(passengerSpan);
			formattedText.Spans.Add(separatorSpan);
			formattedText.Spans.Add(indexSpan);

			var titleLabel = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
				TextColor = Color.FromHex("#444444"),
				FormattedText = formattedText
			};
			layout.Children.Add(titleLabel);

			var nameLabel = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
			};
			nameLabel.SetBinding(Label.TextProperty, new Binding("Name", converter: UppercaseConverter));
			layout.Children.Add(nameLabel);

			var identityLabel = new Label
			{
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				TextColor = Color.FromHex("#777777")
			};
			identityLabel.SetBinding(Label.TextProperty, new Binding("IdentityNumber", converter: UppercaseConverter));
			layout.Children.Add(identityLabel);

			var seatLabel = new Label
			{
				Margin = new Thickness(0, 0, 0, 5),
				FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
				TextColor = Color.FromHex("#555555")
			};
			// A seat value of "12A" displays as "Kursi: 12A".
			seatLabel.SetBinding(Label.TextProperty, new Binding("Seat.Departure.FormatedSeat", stringFormat: "Kursi: {0}"));
			layout.Children.Add(seatLabel);

			return layout;
		}
	}
}
