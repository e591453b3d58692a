/*
 * Builds, in code, the row template for medical kit returns on the flight summary page. Each row
 * is a five-column grid showing an icon, the item's Name, an arrow, the Name of its MedicalKitRet,
 * and a tappable select label. Resources are looked up on the page first, then on the application.
 * Tapping the select label sends the row's item to a command on the binding context of the element
 * named "thiz".
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

using Prism.Navigation;
using Acr.UserDialogs;

using TordaVia.Helpers;
using TordaVia.Models;
using TordaVia.Services;

using Newtonsoft.Json;

using LiteDB;

using Prism.Mvvm;

using AiForms.Layouts;

using SlideOverKit;

namespace TordaVia.Views.Flight
{
	public partial class FlightSummaryPage : ContentPage
	{
		/// <summary>
		/// Page-level entries win over application-level entries with the same key.
		/// </summary>
		private object GetStaticResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			return Application.Current.Resources[key];
		}

		private DataTemplate CreateMedicalKitRetTemplate()
		{
			return new DataTemplate(() =>
			{
				// The star column takes the leftover width, so only the name shrinks and truncates
				// when space runs short.
				var grid = new Grid
				{
					ColumnDefinitions =
					{
						new ColumnDefinition { Width = GridLength.Auto },
						new ColumnDefinition { Width = GridLength.Star },
						new ColumnDefinition { Width = GridLength.Auto },
						new ColumnDefinition { Width = GridLength.Auto },
						new ColumnDefinition { Width = GridLength.Auto }
					}
				};

				// No column is set, so the icon sits in column 0.
				var kitIconLabel = new Label
				{
					Text = "⛑\uFE0F",
					VerticalOptions = LayoutOptions.Center,
					TextColor = Color.PaleVioletRed
				};
				grid.Children.Add(kitIconLabel);

				var nameLabel = new Label
				{
					TextColor = new Color(0.2, 0.2, 0.2, 1),
					MaxLines = 1,
					LineBreakMode = LineBreakMode.TailTruncation
				};
				Grid.SetColumn(nameLabel, 1);
				nameLabel.SetBinding(Label.TextProperty, "Name");
				grid.Children.Add(nameLabel);

				var arrowLabel = new Label
				{
					Text = "➡\uFE0F",
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetColumn(arrowLabel, 2);
				grid.Children.Add(arrowLabel);

				var retNameLabel = new Label();
				retNameLabel.SetBinding(Label.TextProperty, "MedicalKitRet.Name");
				Grid.SetColumn(retNameLabel, 3);
				grid.Children.Add(retNameLabel);

				var selectLabel = new Label();
				Grid.SetColumn(selectLabel, 4);
				// The resource must be an IValueConverter and Accent a Color, or these casts throw
				// while the row is built.
				selectLabel.SetBinding(Label.TextProperty, new Binding("MedicalKitRet", converter: (IValueConverter)GetStaticResource("MedicSelectLabel")));
				selectLabel.TextColor = (Color)GetStaticResource("Accent");

				var tapGesture = new TapGestureRecognizer();
				// "." passes the whole row item as the command parameter.
				tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
				// The row's BindingContext is the item, so the command is reached through the
				// named element's BindingContext instead.
				tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OnMedicalSelectRetCommand", source: this.FindByName<object>("thiz")));
				selectLabel.GestureRecognizers.Add(tapGesture);
				grid.Children.Add(selectLabel);

				return grid;
			});
		}
	}
}
