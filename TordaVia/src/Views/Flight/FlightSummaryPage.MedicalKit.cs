/*
 * Builds the row template for a list of medical kits in code. Each row is a grid showing an icon,
 * the item's Name, an arrow, the Name of its MedicalKitDep, and a tappable select label. The
 * select label's text comes from a converter resource applied to MedicalKitDep. Tapping it runs
 * OnMedicalSelectCommand on the BindingContext of the element named "thiz", passing the row item.
 */
using Xamarin.Forms;

namespace TordaVia.Views.Flight
{
public partial class FlightSummaryPage : ContentPage
{
	private DataTemplate CreateMedicalKitTemplate()
	{
		return new DataTemplate(() =>
		{
			Grid grid = new Grid();
			// Only the second column is star-sized, so the name takes the leftover width and is
			// cut to one line, while the other columns size to their content.
			grid.ColumnDefinitions = (ColumnDefinitionCollection)new ColumnDefinitionCollectionTypeConverter().ConvertFromInvariantString("auto,*,auto,auto,auto");
			Label iconLabel = new Label();
			iconLabel.Text = "⛑️";
			iconLabel.VerticalOptions = LayoutOptions.Center;
			iconLabel.TextColor = Color.PaleVioletRed;
			grid.Children.Add(iconLabel);
			Label nameLabel = new Label();
			Grid.SetColumn(nameLabel, 1);
			nameLabel.TextColor = new Color(0.2, 0.2, 0.2, 1.0);
			nameLabel.SetBinding(Label.TextProperty, new Binding { Path = "Name" });
			nameLabel.MaxLines = 1;
			nameLabel.LineBreakMode = LineBreakMode.TailTruncation;
			grid.Children.Add(nameLabel);
			Label arrowLabel = new Label();
			Grid.SetColumn(arrowLabel, 2);
			arrowLabel.Text = "➡️";
			arrowLabel.VerticalOptions = LayoutOptions.Center;
			grid.Children.Add(arrowLabel);
			Label depLabel = new Label();
			depLabel.SetBinding(Label.TextProperty, new Binding { Path = "MedicalKitDep.Name" });
			Grid.SetColumn(depLabel, 3);
			grid.Children.Add(depLabel);
			Label selectLabel = new Label();
			Grid.SetColumn(selectLabel, 4);
			Binding selectBinding = new Binding { Converter = (IValueConverter)FindTemplateResource("MedicSelectLabel"), Path = "MedicalKitDep" };
			selectLabel.SetBinding(Label.TextProperty, selectBinding);
			selectLabel.TextColor = (Color)FindTemplateResource("Accent");
			TapGestureRecognizer selectTap = new TapGestureRecognizer();
			selectTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding { Path = "." });
			// Inside the row the BindingContext is the item, so the command is reached through the
			// named element instead.
			selectTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding { Source = FindByName("thiz"), Path = "BindingContext.OnMedicalSelectCommand" });
			selectLabel.GestureRecognizers.Add(selectTap);
			grid.Children.Add(selectLabel);
			return grid;
		});
	}

	/// <summary>
	/// Looks in the page's resources first, then in the application's, and returns null when
	/// neither holds the key.
	/// </summary>
	private object FindTemplateResource(string key)
	{
		if (Resources != null && Resources.TryGetValue(key, out object value))
			return value;
		if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
			return value;
		return null;
	}
}
}
