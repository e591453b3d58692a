/*
 * Builds the ship search page in code: a scrolling form bound to view-model paths and commands,
 * plus a hidden, dimmed passenger-count popup above it.
 */
using TordaVia.Converters;
using TordaVia.Extensions;
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Ship
{
    public partial class PelniSearchPage : ContentPage
    {
        private Grid TrainOrigin;
        private Grid TrainDest;
        private Image SwitchButtonIcon;
        private Label LabelAddPassenger;
        private Stepper StepperAdult;
        private Stepper StepperChild;
        private Stepper StepperBaby;
        private StackLayout PassengerPop;
        /// <summary>
        /// Starts hidden and is the last child of the root grid, so when shown it covers the form.
        /// </summary>
        private Grid PassengerPopDim;

        private void InitializeComponent()
        {
            var greyBackground = Color.FromHex("#EDEDED");
            var accent = (Color)Application.Current.Resources["Accent"];
            var trainStationCodeConverter = new TrainStationCodeConverter();

            Resources = new ResourceDictionary
            {
                { "PassengerConverter", new PassengerFormConverter() },
                { "TrainStationCodeConverter", trainStationCodeConverter }
            };
            ViewModelLocator.SetAutowireViewModel(this, true);
            Title = "PELNI";
            NavigationPage.SetBackButtonTitle(this, "");

            var historyItem = new ToolbarItem
            {
                Order = ToolbarItemOrder.Primary,
                Icon = "ic_bill_history.png",
                Text = "History Pembelian",
                Priority = 1
            };
            historyItem.SetBinding(MenuItem.CommandProperty, "PurcaseHistoryAction");
            ToolbarItems.Add(historyItem);

            // Search form
            var formStack = new StackLayout
            {
                Padding = new Thickness(16, 30, 16, 20),
                Spacing = 8,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = Color.White,
                Margin = new Thickness(3, 10, 3, 0)
            };

            formStack.Children.Add(new Button
            {
                BackgroundColor = greyBackground,
                CornerRadius = 5,
                HeightRequest = 10,
                WidthRequest = 100,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 0, 20)
            });

            // Origin port
            var originName = new Label { Style = StyleOf("FormLabelValue") };
            originName.SetBinding(Label.TextProperty, "ScheduleSearch.Origin.Name");
            TrainOrigin = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } },
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                Children = { originName }
            };

            var originTap = new TapGestureRecognizer { CommandParameter = "1" };
            originTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectOriginPorts");
            var originRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            originRow.GestureRecognizers.Add(originTap);
            originRow.Children.Add(new Image { Source = "ic_anchor.png", Style = StyleOf("FormIconLabel") });
            originRow.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(20, 0, 0, 0),
                Children =
                {
                    new Label { Text = "Pelabuhan Asal", Style = StyleOf("FormLabelSmall") },
                    TrainOrigin
                }
            });
            formStack.Children.Add(originRow);

            // Swap origin and destination
            var switchFrame = new Frame
            {
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 40,
                HeightRequest = 40,
                CornerRadius = 20,
                BackgroundColor = accent,
                Padding = 0
            };
            SwitchButtonIcon = new Image
            {
                Source = "icon_repeat.png",
                HeightRequest = 16,
                WidthRequest = 16,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            var switchButton = new Button { Text = "", BackgroundColor = Color.Transparent, AutomationId = "SwitchButton" };
            switchButton.Clicked += Button_OnClicked;
            switchButton.SetBinding(Button.CommandProperty, "SwitchFlight");
            var switchHolder = new Grid { Children = { switchFrame, SwitchButtonIcon, switchButton } };
            Grid.SetColumn(switchHolder, 1);

            formStack.Children.Add(new Grid
            {
                Margin = new Thickness(0, -15, 0, -15),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(40) }
                },
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                Children =
                {
                    new Image { Source = "dashed_line_3.png", HeightRequest = 1, Opacity = 0.3 },
                    switchHolder
                }
            });

            // Destination port
            var destName = new Label { Style = StyleOf("FormLabelValue") };
            destName.SetBinding(Label.TextProperty, "ScheduleSearch.Destination.Name");
            var destCode = new Label
            {
                HorizontalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Start,
                Style = StyleOf("FormLabelValueSecondary")
            };
            destCode.SetBinding(Label.TextProperty, new Binding("DestStation", converter: trainStationCodeConverter, stringFormat: "({0})"));
            Grid.SetColumn(destCode, 1);
            TrainDest = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(80) }
                },
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                Children = { destName, destCode }
            };

            var destTap = new TapGestureRecognizer { CommandParameter = "2" };
            destTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectDestPorts");
            var destRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            destRow.GestureRecognizers.Add(destTap);
            destRow.Children.Add(new Image { Source = "ic_anchor.png", Style = StyleOf("FormIconLabel") });
            destRow.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(20, 0, 0, 0),
                Children =
                {
                    new Label { Text = "Pelabuhan Tujuan", Style = StyleOf("FormLabelSmall") },
                    TrainDest
                }
            });
            formStack.Children.Add(destRow);

            formStack.Children.Add(new BoxView { Style = StyleOf("FormLineSparator") });

            // Departure date
            var departureTap = new TapGestureRecognizer { NumberOfTapsRequired = 1, CommandParameter = "1" };
            departureTap.SetBinding(TapGestureRecognizer.CommandProperty, "CalendarSelection");
            var departureDate = new Label { Style = StyleOf("FormLabelValue") };
            departureDate.SetBinding(Label.TextProperty, new Binding("ScheduleSearch.TglDep", stringFormat: "{0:ddd, dd MMM yyyy}"));
            var departureText = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(20, 0, 0, 0),
                Children =
                {
                    new Label { Text = Translate("FlightFormDeparture"), Style = StyleOf("FormLabelSmall") },
                    departureDate
                }
            };
            Grid.SetColumn(departureText, 1);
            var departureGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(20) },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                Children =
                {
                    new Image { Source = "ic_kalendar.png", Style = StyleOf("FormIconLabel") },
                    departureText
                }
            };
            departureGrid.GestureRecognizers.Add(departureTap);
            formStack.Children.Add(departureGrid);

            formStack.Children.Add(new BoxView { Style = StyleOf("FormLineSparator"), IsVisible = false });

            // Return date
            var returnTap = new TapGestureRecognizer { NumberOfTapsRequired = 1, CommandParameter = "2" };
            returnTap.SetBinding(TapGestureRecognizer.CommandProperty, "CalendarSelection");
            var returnDate = new Label { Style = StyleOf("FormLabelValue") };
            returnDate.SetBinding(Label.TextProperty, new Binding("RetDate", stringFormat: "{0:ddd, dd MMM yyyy}"));
            var returnRow = new StackLayout { Orientation = StackOrientation.Horizontal, IsVisible = false };
            returnRow.GestureRecognizers.Add(returnTap);
            returnRow.Children.Add(new Image { Source = "ic_kalendar.png", Style = StyleOf("FormIconLabel") });
            returnRow.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(20, 0, 0, 0),
                Children =
                {
                    new Label { Text = Translate("FlightFormReturn"), Style = StyleOf("FormLabelSmall") },
                    returnDate
                }
            });
            formStack.Children.Add(returnRow);

            formStack.Children.Add(new BoxView { Style = StyleOf("FormLineSparator") });

            // Passengers
            var passengerTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            passengerTap.Tapped += PassengerSelect_OnTapped;
            var passengerValue = new Label { Style = StyleOf("FormLabelValue") };
            passengerValue.SetBinding(Label.TextProperty, "Passenger.PassengerLabel");
            var passengerRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            passengerRow.GestureRecognizers.Add(passengerTap);
            passengerRow.Children.Add(new Image { Source = "ic_penumpang.png", Style = StyleOf("FormIconLabel") });
            passengerRow.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(20, 0, 0, 0),
                Children =
                {
                    new Label { Text = Translate("FlightFormPassenger"), Style = StyleOf("FormLabelSmall") },
                    passengerValue
                }
            });
            formStack.Children.Add(passengerRow);

            var submitButton = new Button { Text = Translate("FlightFormSubmitSearchUpper") };
            submitButton.SetDynamicResource(VisualElement.StyleProperty, "FormButtonSubmit");
            submitButton.SetBinding(Button.CommandProperty, "ShipSearchSubmit");
            formStack.Children.Add(submitButton);

            var mainStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                BackgroundColor = greyBackground,
                Children =
                {
                    formStack,
                    new BoxView
                    {
                        BackgroundColor = Color.White,
                        Opacity = 0.5,
                        HeightRequest = 60,
                        Margin = new Thickness(3, 0, 3, 0)
                    },
                    new Grid()
                }
            };

            var scrollView = new ScrollView
            {
                BackgroundColor = greyBackground,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Content = mainStack
            };

            // Passenger popup
            LabelAddPassenger = new Label
            {
                Text = Translate("AddPassangerUpper"),
                Margin = new Thickness(10, 0, 0, 5),
                FontSize = 16,
                Opacity = 1,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.White
            };

            // Adult (male)
            StepperAdult = new Stepper
            {
                HorizontalOptions = LayoutOptions.End,
                Maximum = 4,
                Minimum = 0,
                VerticalOptions = LayoutOptions.Center
            };
            StepperAdult.SetBinding(Stepper.ValueProperty, "PassengerPop.Adult", BindingMode.TwoWay);
            Grid.SetColumn(StepperAdult, 2);
            var adultCount = new Label
            {
                Opacity = 0.8,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 20, 0),
                BindingContext = StepperAdult,
                FontSize = 19,
                TextColor = Color.Red,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            adultCount.SetBinding(Label.TextProperty, "Value");
            Grid.SetColumn(adultCount, 1);
            var adultGrid = new Grid
            {
                Padding = new Thickness(10, 0, 10, 0),
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Children =
                {
                    new StackLayout
                    {
                        Spacing = 1,
                        Children =
                        {
                            new Label { Text = Translate("FormAdult"), FontSize = 19, VerticalTextAlignment = TextAlignment.Center, Opacity = 0.8 },
                            new Label { Text = "Laki-laki", FontSize = 11, Opacity = 0.6 }
                        }
                    },
                    adultCount,
                    StepperAdult
                }
            };

            // Adult (female)
            StepperChild = new Stepper
            {
                HorizontalOptions = LayoutOptions.End,
                Maximum = 4,
                Minimum = 0,
                VerticalOptions = LayoutOptions.Center
            };
            StepperChild.SetBinding(Stepper.ValueProperty, "PassengerPop.AdultF", BindingMode.TwoWay);
            Grid.SetColumn(StepperChild, 2);
            var adultFemaleCount = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 20, 0),
                Opacity = 0.8,
                BindingContext = StepperChild,
                FontSize = 19,
                TextColor = Color.Red,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            adultFemaleCount.SetBinding(Label.TextProperty, "Value");
            Grid.SetColumn(adultFemaleCount, 1);
            var adultFemaleGrid = new Grid
            {
                Padding = new Thickness(10, 0, 10, 0),
                IsVisible = true,
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Children =
                {
                    new StackLayout
                    {
                        Spacing = 1,
                        Children =
                        {
                            new Label { Text = "Dewasa", FontSize = 19, VerticalTextAlignment = TextAlignment.Center, Opacity = 0.8 },
                            new Label { Text = "Perempuan", FontSize = 11, Opacity = 0.6 }
                        }
                    },
                    adultFemaleCount,
                    StepperChild
                }
            };

            // Infant
            StepperBaby = new Stepper
            {
                Maximum = 4,
                HorizontalOptions = LayoutOptions.End,
                Minimum = 0,
                VerticalOptions = LayoutOptions.Center
            };
            StepperBaby.SetBinding(Stepper.ValueProperty, "PassengerPop.Baby", BindingMode.TwoWay);
            Grid.SetColumn(StepperBaby, 2);
            var babyCount = new Label
            {
                Opacity = 0.8,
                Margin = new Thickness(0, 0, 20, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                BindingContext = StepperBaby,
                FontSize = 19,
                TextColor = Color.Red,
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center
            };
            babyCount.SetBinding(Label.TextProperty, "Value");
            Grid.SetColumn(babyCount, 1);
            var babyGrid = new Grid
            {
                Padding = new Thickness(10, 0, 10, 0),
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Children =
                {
                    new StackLayout
                    {
                        Spacing = 1,
                        Children =
                        {
                            new Label { Text = Translate("FormBaby"), FontSize = 19, VerticalTextAlignment = TextAlignment.Center, Opacity = 0.8 },
                            new Label { Text = "Dibawah 24bln", FontSize = 11, Opacity = 0.6 }
                        }
                    },
                    babyCount,
                    StepperBaby
                }
            };

            // Popup buttons
            var cancelButton = new Button
            {
                Text = Translate("FormCancelUpper"),
                BackgroundColor = Color.WhiteSmoke,
                TextColor = Color.FromHex("#444444")
            };
            cancelButton.Clicked += CloseDiscardPassengerPop;
            var doneButton = new Button
            {
                Text = Translate("FormDoneUpper"),
                BackgroundColor = accent,
                TextColor = Color.White
            };
            doneButton.Clicked += ClosePassengerPop;
            Grid.SetColumn(doneButton, 1);
            var popupButtons = new Grid
            {
                Padding = new Thickness(0, 0, 5, 5),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                },
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                Children = { cancelButton, doneButton }
            };

            var popupContent = new StackLayout
            {
                Padding = new Thickness(0, 20, 0, 0),
                Children =
                {
                    adultGrid,
                    new BoxView { Style = StyleOf("FormLineSparator"), IsVisible = true },
                    adultFemaleGrid,
                    new BoxView { Style = StyleOf("FormLineSparator") },
                    babyGrid,
                    new BoxView { Style = StyleOf("FormLineSparator") },
                    popupButtons
                }
            };
            Grid.SetColumn(popupContent, 1);

            var popupGrid = new Grid
            {
                BackgroundColor = Color.White,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(5) },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions = { new RowDefinition { Height = GridLength.Star } },
                Children =
                {
                    new BoxView { Color = (Color)Application.Current.Resources["Primary"] },
                    popupContent
                }
            };

            PassengerPop = new StackLayout
            {
                VerticalOptions = LayoutOptions.End,
                Children = { LabelAddPassenger, popupGrid }
            };

            PassengerPopDim = new Grid
            {
                BackgroundColor = Color.FromHex("#AA000000"),
                IsVisible = false,
                Children = { PassengerPop }
            };

            Content = new Grid { Children = { scrollView, PassengerPopDim } };

            Style StyleOf(string key) => (Style)Application.Current.Resources[key];

            string Translate(string key) => (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
