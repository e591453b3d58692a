/*
 * Builds, in code, the view for one flight row on the class selector page: a white card with the
 * airline logo, a route and time line, the flight number and the selected price, followed by a
 * horizontally scrolling strip of fare cells. Most bindings resolve against the row's own binding
 * context. The scroll and tap commands instead bind through Root to the page's binding context.
 * Converters are fetched by GetStaticResource, and fare cells are built by CreateFareTemplate
 * through a DataTemplate.
 */
using System;
using TordaVia.Controls;
using FFImageLoading.Forms;
using Prism.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Flight
{
    public partial class ClassSelectorPage : ContentPage
    {
        private View CreateFlightClassTemplate()
        {
            // The card and the fare strip are stacked with no gap between them.
            var root = new StackLayout { Spacing = 0 };

            var card = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10),
                Spacing = 0
            };

            // The two star rows split the height equally, and the first column is fixed at 45
            // units so the logo area keeps its width on any screen.
            var flightGrid = new Grid { RowSpacing = 0 };
            flightGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            flightGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            flightGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45) });
            flightGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var logo = new CachedImage
            {
                Scale = 0.9,
                LoadingPlaceholder = "ic_flight_unknown.png"
            };
            logo.SetBinding(CachedImage.SourceProperty, "AirlineLogo");
            Grid.SetColumn(logo, 0);
            // Spanning both rows keeps the logo beside both the route line and the detail line.
            Grid.SetRowSpan(logo, 2);
            flightGrid.Children.Add(logo);

            var routeText = new FormattedString();
            routeText.Spans.Add(BoundSpan("Std"));
            routeText.Spans.Add(new Span { Text = " • " });
            routeText.Spans.Add(BoundSpan("Sta"));
            routeText.Spans.Add(new Span { Text = " (" });
            // The quoted colon prints a literal colon whatever the culture's time separator,
            // giving day, short month and 24-hour time.
            routeText.Spans.Add(BoundSpan("Etd", "{0:dd MMM HH':'mm}"));
            routeText.Spans.Add(new Span { Text = " - " });
            routeText.Spans.Add(BoundSpan("Eta", "{0:dd MMM HH':'mm}"));
            routeText.Spans.Add(new Span { Text = ")" });

            var routeLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                FormattedText = routeText
            };
            // No row is set, so the label sits in row 0 beside the logo.
            Grid.SetColumn(routeLabel, 1);
            flightGrid.Children.Add(routeLabel);

            var detailGrid = new Grid();
            Grid.SetRow(detailGrid, 1);
            // A span of 1 is the default, so the detail grid takes only column 1 of row 1.
            Grid.SetColumnSpan(detailGrid, 1);
            Grid.SetColumn(detailGrid, 1);
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var flightNoText = new FormattedString();
            flightNoText.Spans.Add(BoundSpan("FlightNo"));

            var flightNoLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = new Color(0.4, 0.4, 0.4, 1),
                LineBreakMode = LineBreakMode.TailTruncation,
                FormattedText = flightNoText
            };
            // With no row or column set, the flight number fills the left half and is cut off at
            // the end when too long.
            detailGrid.Children.Add(flightNoLabel);

            var priceLabel = new Label
            {
                TextColor = Color.Red,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.End
            };
            // The "idr" converter runs first and its result is then placed into "IDR {0}". The
            // cast throws if that resource is not an IValueConverter.
            priceLabel.SetBinding(Label.TextProperty, new Binding("SelectedPrice",
                converter: (IValueConverter)GetStaticResource("idr"),
                stringFormat: "IDR {0}"));
            // Visibility is driven by the same SelectedPrice value through the ZeroToBoolean
            // resource.
            priceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("SelectedPrice",
                converter: (IValueConverter)GetStaticResource("ZeroToBoolean")));
            Grid.SetColumn(priceLabel, 1);
            detailGrid.Children.Add(priceLabel);

            flightGrid.Children.Add(detailGrid);
            card.Children.Add(flightGrid);
            root.Children.Add(card);

            var classScroll = new ScrollViewController
            {
                StyleId = "Sret",
                Orientation = ScrollOrientation.Horizontal,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Padding = new Thickness(20, 0, 0, 0)
            };
            classScroll.SetBinding(ScrollViewController.ListenIdProperty, "FlightNo");
            classScroll.SetBinding(ScrollViewController.ListenIddProperty, "Std");
            Grid.SetRow(classScroll, 0);

            // On each Scrolled event, the event args' ScrollX value is passed as the command
            // parameter.
            var scrollBehavior = new EventToCommandBehavior
            {
                EventName = "Scrolled",
                EventArgsParameterPath = "ScrollX"
            };
            // Using Root as the source makes the path resolve on the page's binding context, not
            // on the row item the template is bound to.
            scrollBehavior.SetBinding(EventToCommandBehavior.CommandProperty,
                new Binding("BindingContext.ScrollClassRet", source: Root));
            classScroll.Behaviors.Add(scrollBehavior);

            var fareStack = new RepeatableStack
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5)
            };
            fareStack.SetBinding(RepeatableStack.ItemsSourceProperty, "Fares");
            fareStack.SetBinding(RepeatableStack.ItemTapCommandProperty,
                new Binding("BindingContext.ClassRetClikced", source: Root));
            // The DataTemplate calls CreateFareTemplate once for each item in Fares.
            fareStack.SetValue(RepeatableStack.ItemTemplateProperty, new DataTemplate(CreateFareTemplate));

            classScroll.Content = fareStack;
            root.Children.Add(classScroll);

            return root;
        }

        /// <summary>
        /// The span's text follows the named property of the inherited binding context, and a null
        /// format shows the value unformatted.
        /// </summary>
        private static Span BoundSpan(string path, string stringFormat = null)
        {
            var span = new Span();
            span.SetBinding(Span.TextProperty, new Binding(path, stringFormat: stringFormat));
            return span;
        }

        /// <summary>
        /// Looks in the page's own resources first, then in the application's. The application
        /// indexer throws KeyNotFoundException when neither dictionary has the key.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
