/*
 * Builds the flight fare-class page entirely in code instead of from markup. It registers the
 * converters, marks the page as Root and lets Prism attach the view model. It then lays out an
 * outbound header and list, plus a return section shown only while ReturnVisible is true. The
 * flight rows come from CreateFlightItemView and CreateReturnFlightItemView, and CreateTripHeader
 * draws each leg's title bar. A fixed LANJUTKAN button runs NextStep, and an overlay bound to
 * IsBusy covers everything while loading.
 */
using TordaVia.Controls;
using TordaVia.Converters;
using AiForms.Layouts;
using Prism.Mvvm;
using Prism.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace TordaVia.Views.Flight
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClassSelectorPage : ContentPage
    {
        public ClassSelectorPage()
        {
            // Runs the code-built InitializeComponent below.
            InitializeComponent();
        }

        /// <summary>
        /// Resources must be filled first, because the row templates read "idr", "BoolToColor" and
        /// "ZeroToBoolean" through GetStaticResource. The scroll, button and overlay share one grid
        /// cell, so later children draw on top. The 65-unit bottom padding keeps the last row clear
        /// of the 55-unit button.
        /// </summary>
        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "idr", new RupiahFormatConverter() },
                { "BoolToColor", new BoolToColorConverter() },
                { "NegativeBoolean", new NegativeBooleanConverter() },
                { "ZeroToBoolean", new ZeroToBoolean() }
            };

            Root = this;
            if (StyleId == null)
            {
                StyleId = "Root";
            }

            Title = "Pilih Kelas";
            ViewModelLocator.SetAutowireViewModel(this, true);
            BackgroundColor = Color.FromRgb(244, 244, 244);

            var content = new StackLayout();

            content.Children.Add(CreateTripHeader("Perjalanan Pergi", "DepDate", false));

            var flights = new RepeatableWrapLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                UniformColumns = 1,
                IsSquare = false,
                Spacing = 2d,
                ItemTemplate = new DataTemplate(CreateFlightItemView)
            };
            flights.SetBinding(RepeatableWrapLayout.ItemsSourceProperty, "Flights");
            content.Children.Add(flights);

            var separator = new Image
            {
                Source = "dashed_line_1.png",
                Aspect = Aspect.Fill,
                HeightRequest = 0.7
            };
            separator.SetBinding(VisualElement.IsVisibleProperty, "ReturnVisible");
            content.Children.Add(separator);

            var returnSection = new StackLayout();
            returnSection.SetBinding(VisualElement.IsVisibleProperty, "ReturnVisible");
            returnSection.Children.Add(CreateTripHeader("Perjalanan Pulang", "RetDate", true));

            var returnFlights = new RepeatableWrapLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                UniformColumns = 1,
                IsSquare = false,
                Spacing = 2d,
                ItemTemplate = new DataTemplate(CreateReturnFlightItemView)
            };
            returnFlights.SetBinding(RepeatableWrapLayout.ItemsSourceProperty, "FlightsReturn");
            returnSection.Children.Add(returnFlights);
            content.Children.Add(returnSection);

            var scroll = new ScrollView
            {
                Padding = new Thickness(0d, 0d, 0d, 65d),
                Content = content
            };

            var nextButton = new Button
            {
                HeightRequest = 55d,
                Text = "LANJUTKAN",
                TextColor = Color.White,
                BackgroundColor = (Color)Application.Current.Resources["Accent"],
                VerticalOptions = LayoutOptions.End,
                BorderRadius = 0
            };
            nextButton.SetBinding(Button.CommandProperty, "NextStep");

            var busyOverlay = new Grid
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, 223)
            };
            busyOverlay.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            busyOverlay.RowDefinitions.Add(new RowDefinition { Height = new GridLength(200) });
            busyOverlay.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            busyOverlay.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            busyOverlay.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            busyOverlay.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var indicator = new ActivityIndicator
            {
                IsRunning = true,
                Color = Color.White,
                Margin = new Thickness(10d)
            };
            Grid.SetRow(indicator, 1);
            busyOverlay.Children.Add(indicator);

            var loadingTitle = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center
            };
            loadingTitle.SetBinding(Label.TextProperty, "LoadingTitle");
            Grid.SetRow(loadingTitle, 2);
            busyOverlay.Children.Add(loadingTitle);

            var waitLabel = new Label
            {
                Text = "Mohon tunggu...",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(waitLabel, 3);
            busyOverlay.Children.Add(waitLabel);

            var layout = new Grid();
            layout.Children.Add(scroll);
            layout.Children.Add(nextButton);
            layout.Children.Add(busyOverlay);

            Content = layout;
        }

        /// <summary>
        /// Builds one leg's header; isReturn changes only the icon's direction. The datePath
        /// binding resolves against the page's view model.
        /// </summary>
        private Grid CreateTripHeader(string title, string datePath, bool isReturn)
        {
            // One dark grey tints the icon, title and date, so the header reads as a single
            // colour.
            var textColor = Color.FromRgb(51, 51, 51);

            var header = new Grid { RowSpacing = 0d };
            header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Three columns hold the 10-unit accent bar, the 30-unit icon, and the title and date
            // text, which take the remaining width.
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var accentBar = new BoxView
            {
                Color = (Color)Application.Current.Resources["Accent"]
            };
            // The bar and the icon span both rows so they sit beside the title and the date.
            Grid.SetRowSpan(accentBar, 2);
            header.Children.Add(accentBar);

            var planeIcon = new TintedImage
            {
                Source = "icon_plane.png",
                Scale = 0.8
            };
            if (isReturn)
            {
                // Mirrors the plane horizontally so the return header's icon points the opposite
                // way from the outbound one.
                planeIcon.RotationY = 180d;
            }
            planeIcon.SetValue(TintedImage.TintColorProperty, textColor);
            Grid.SetRowSpan(planeIcon, 2);
            Grid.SetColumn(planeIcon, 1);
            header.Children.Add(planeIcon);

            var titleLabel = new Label
            {
                Text = title,
                FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                TextColor = textColor
            };
            Grid.SetColumn(titleLabel, 2);
            header.Children.Add(titleLabel);

            var dateLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = textColor
            };
            // The format applies only when the bound value is a DateTime; it shows an abbreviated
            // day name, a two-digit day, a short month name and a four-digit year, all in the
            // device's current culture.
            dateLabel.SetBinding(Label.TextProperty, datePath, stringFormat: "{0:ddd, dd MMM yyyy}");
            Grid.SetRow(dateLabel, 1);
            Grid.SetColumn(dateLabel, 2);
            Grid.SetColumnSpan(dateLabel, 1);
            header.Children.Add(dateLabel);

            return header;
        }
    }
}
