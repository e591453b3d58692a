/*
 * Builds the traveler rows of a train summary page in code rather than XAML. The constructor
 * installs a row factory as the list's item template and adds a tap gesture to every row it
 * creates. Each row is a white padded grid: an index label on the left and, in the right cell, a
 * prompt with a chevron and an accent label, each shown or hidden by its own converter. Resource
 * lookups try the page's dictionary first, then the application's.
 */
using TordaVia.Controls;
using TordaVia.Extensions;
using Xamarin.Forms;

namespace TordaVia.Views.Train
{    
    public partial class TrainSummaryPage : ContentPage
    {
        public TrainSummaryPage()
        {
            InitializeComponent();
            // One row per traveler; a tap hands the traveler to the view model.
            BindableLayout.SetItemTemplate(TravelerList, new DataTemplate(() =>
            {
                var row = (View)LoadDataTemplate();
                var tap = new TapGestureRecognizer();
                // Because the source is the page, this binding reads TravelerTapped from the
                // page's binding context, not from the row's traveler; the parameter binding "."
                // passes the row's traveler itself.
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.TravelerTapped", source: this));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                row.GestureRecognizers.Add(tap);
                return row;
            }));
        }

private object LoadDataTemplate()
{
// The star column takes the index label and the auto column sizes to the right-side content.
var __mainGrid = new Grid();
__mainGrid.BackgroundColor = Color.White;
__mainGrid.Padding = new Thickness(15d, 15d, 15d, 15d);
var __ColumnDefinition = new ColumnDefinition();
__ColumnDefinition.Width = GridLength.Star;
__mainGrid.ColumnDefinitions.Add(__ColumnDefinition);
var __ColumnDefinition1 = new ColumnDefinition();
__ColumnDefinition1.Width = GridLength.Auto;
__mainGrid.ColumnDefinitions.Add(__ColumnDefinition1);
var __RowDefinition = new RowDefinition();
__RowDefinition.Height = GridLength.Star;
__mainGrid.RowDefinitions.Add(__RowDefinition);

var __Label = new Label();
// Binding "." gives the converter the whole traveler object, not one of its properties.
__Label.SetBinding(Label.TextProperty, new Binding(".", converter: (IValueConverter)FindTemplateResource("TravelerIndexConverter")));
__Label.TextColor = (Color)FindTemplateResource("MediumGrayTextColor");
Grid.SetRow(__Label, 0);
Grid.SetColumn(__Label, 0);
__mainGrid.Children.Add(__Label);

var __StackLayout = new StackLayout();
__StackLayout.Orientation = StackOrientation.Horizontal;
Grid.SetRow(__StackLayout, 0);
Grid.SetColumn(__StackLayout, 1);
// This view and the accent label share cell (0,1), so if both converters yield true they draw over
// each other.
__StackLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: (IValueConverter)FindTemplateResource("TravelerDetailFillTitleNegativeVisibilityConverter")));

var __TranslateExtension = new TranslateExtension();
__TranslateExtension.Text = "TravelerDetailFillTitle";
// ProvideValue runs once here with no service provider, so the text is fixed when the row is built
// and is not a live binding.
var __Label1 = new Label
{
	Text = (string)__TranslateExtension.ProvideValue(null)
};
__Label1.TextColor = (Color)FindTemplateResource("LightTextColor");
__StackLayout.Children.Add(__Label1);

var __TintedImage = new TintedImage
{
	TintColor = (Color)FindTemplateResource("Accent"),
	Source = "icon_chevron_right.png",
	HeightRequest = 20d,
	WidthRequest = 20d,
	HorizontalOptions = LayoutOptions.End
};
__StackLayout.Children.Add(__TintedImage);
__mainGrid.Children.Add(__StackLayout);

var __Label2 = new Label
{
	Text = "UBAH",
	TextColor = (Color)FindTemplateResource("Accent"),
	HorizontalOptions = LayoutOptions.End
};
Grid.SetRow(__Label2, 0);
Grid.SetColumn(__Label2, 1);
__Label2.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: (IValueConverter)FindTemplateResource("TravelerDetailFillTitleVisibilityConverter")));
__mainGrid.Children.Add(__Label2);
return __mainGrid;
}

private object FindTemplateResource(string key)
{
	// The application indexer throws when the key is in neither dictionary, and callers cast the
	// result, so a wrong type also throws.
	if (Resources != null && Resources.TryGetValue(key, out var value))
		return value;
	return Application.Current.Resources[key];
}
    }
}
