/*
 * Builds the flight search results page in code: a ticket list with a subtitle bar and quick-date
 * header, a sort and filter bar, a loading spinner, a no-result view, a scroll-up button, and a
 * dimmed overlay that holds the sort and filter popups. Most views bind by property name to the
 * autowired view model. Popup buttons both run bound commands and raise click handlers.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Events;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.StyleSheets;
using TordaVia.Controls;
using TordaVia.Converters;
using TordaVia.Extensions;
using TordaVia.ViewModels.Flight;
using Newtonsoft.Json;
using Plugin.Multilingual;
using Prism.AppModel;
using Prism.Behaviors;
using AiForms.Layouts;
using TordaVia.Models;

namespace TordaVia.Views.Flight
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FlightSearchResult : ContentPage
    {
        /// <summary>
        /// Set to this page, so the list header can bind through it to the page's view model.
        /// </summary>
        private FlightSearchResult RootPage;
        private ListView TicketLs;
        private ScrollView Datepick;
        private Grid FilterBottom;
        private ActivityIndicator loadingIndicator;
        private StackLayout NoResultView;
        private Frame FabScrollUP;
        private Grid FilterPopDim;
        private StackLayout SortPop;
        private Label SortPopTitle;
        private StackLayout FilterPop;
        private Label FilterPopTitle;

        private static Color AppColor(string key)
        {
            return (Color)Application.Current.Resources[key];
        }

        private static string TranslateKey(string key)
        {
            // Runs the markup extension with no service provider, so each text is resolved once
            // when the page is built.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private static Label SectionLabel(string key, Thickness margin)
        {
            return new Label
            {
                Text = TranslateKey(key),
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#333333"),
                Margin = margin
            };
        }

        /// <summary>
        /// Children added later to rootGrid draw over earlier ones, so the dim overlay, added last,
        /// covers the whole page when shown.
        /// </summary>
        private void InitializeComponent()
        {
            var negativeBooleanConverter = new NegativeBooleanConverter();
            var rupiahFormatConverter = new RupiahFormatConverter();
            var emptyToBoolConverter = new EmptyToBoolConverter();

            RootPage = this;
            ViewModelLocator.SetAutowireViewModel(this, true);
            BackgroundColor = Color.FromHex("#F3F3F3");
            this.SetBinding(TitleProperty, "Title");
            NavigationPage.SetBackButtonTitle(this, "");

            Resources.Add("selectionColor", new AirlineFilterSelectionConverter());
            Resources.Add("idr", rupiahFormatConverter);
            Resources.Add("NegativeBooleanConverter", negativeBooleanConverter);
            Resources.Add("StrikethroughString", new StrikethroughStringConverter());
            Resources.Add("EmptyToBool", emptyToBoolConverter);
            Resources.Add(StyleSheet.FromString(
                "^contentpage {\n" +
                "                background-color: lightgray;\n" +
                "            }\n" +
                "            .detailPageTitle {\n" +
                "                font-style: bold;\n" +
                "                font-size: medium;\n" +
                "                text-align: left;\n" +
                "                color: #444444;\n" +
                "            }"));

            var rootGrid = new Grid();

            // Ticket list with subtitle bar
            var listStack = new StackLayout { Spacing = 0, Padding = new Thickness(0) };

            var subtitleBar = new Grid { BackgroundColor = AppColor("Primary"), HeightRequest = 30 };
            subtitleBar.SetBinding(IsVisibleProperty, new Binding("Subtitle", converter: emptyToBoolConverter));
            var subtitleLabel = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            subtitleLabel.SetBinding(Label.TextProperty, "Subtitle");
            subtitleBar.Children.Add(subtitleLabel);
            listStack.Children.Add(subtitleBar);

            TicketLs = new ListView
            {
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true,
                BackgroundColor = Color.Transparent
            };
            TicketLs.SetBinding(ListView.ItemsSourceProperty, "TikcetResults");
            TicketLs.ItemSelected += TicketLs_OnItemSelected;

            var header = new StackLayout();
            header.SetBinding(IsVisibleProperty, new Binding("BindingContext._select_class_only", converter: negativeBooleanConverter, source: RootPage));
            header.Children.Add(new BoxView { HeightRequest = 50 });

            var quickDateGrid = new Grid();
            quickDateGrid.SetBinding(IsVisibleProperty, "IsDomestic");

            Datepick = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                Padding = new Thickness(20, 0, 0, 0)
            };
            Datepick.SetBinding(IsVisibleProperty, new Binding("IsBusy", converter: negativeBooleanConverter));

            var quickDates = new RepeatableStack
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5)
            };
            quickDates.SetBinding(IsVisibleProperty, new Binding("IsReturnMode", converter: negativeBooleanConverter));
            quickDates.SetBinding(RepeatableStack.ItemsSourceProperty, "FutureDates");
            quickDates.SetBinding(RepeatableStack.ItemTapCommandProperty, "SelectQuickDate");
            quickDates.SetValue(RepeatableStack.ItemTemplateProperty, new DataTemplate(new QuickDateTemplate { root = this }.LoadDataTemplate));
            Datepick.Content = quickDates;
            quickDateGrid.Children.Add(Datepick);
            header.Children.Add(quickDateGrid);
            header.Children.Add(new BoxView { HeightRequest = 5 });

            TicketLs.Header = header;
            TicketLs.Footer = new BoxView { HeightRequest = 20 };

            var ticketTapBehavior = new EventToCommandBehavior
            {
                EventName = "ItemTapped",
                EventArgsParameterPath = "Item"
            };
            ticketTapBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "OnFlightTicketSelected");
            TicketLs.Behaviors.Add(ticketTapBehavior);
            TicketLs.ItemTemplate = new DataTemplate(new TicketTemplate { root = this }.LoadDataTemplate);

            listStack.Children.Add(TicketLs);
            rootGrid.Children.Add(listStack);

            // Sort / filter bar
            FilterBottom = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 50,
                Margin = new Thickness(0, 25, 0, 0),
                BackgroundColor = Color.WhiteSmoke,
                RowSpacing = 0
            };
            FilterBottom.SetBinding(IsVisibleProperty, new Binding("_select_class_only", converter: negativeBooleanConverter));
            FilterBottom.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
            FilterBottom.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            FilterBottom.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            FilterBottom.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            FilterBottom.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var barAccent = new BoxView { Color = AppColor("Primary"), IsVisible = false };
            Grid.SetRow(barAccent, 0);
            Grid.SetColumn(barAccent, 0);
            Grid.SetRowSpan(barAccent, 2);
            FilterBottom.Children.Add(barAccent);

            var barButtons = new Grid();
            Grid.SetRow(barButtons, 0);
            Grid.SetColumn(barButtons, 0);
            Grid.SetColumnSpan(barButtons, 2);
            Grid.SetRowSpan(barButtons, 2);
            barButtons.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            barButtons.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            barButtons.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            barButtons.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var sortButton = new Button
            {
                Text = TranslateKey("SortUpper"),
                TextColor = AppColor("Accent"),
                BackgroundColor = Color.Transparent
            };
            Grid.SetColumn(sortButton, 0);
            Grid.SetRow(sortButton, 0);
            sortButton.Clicked += SortBy_OnClicked;
            barButtons.Children.Add(sortButton);

            var barDivider = new BoxView
            {
                Color = Color.DarkGray,
                Opacity = 0.2,
                Margin = new Thickness(0, 10, 0, 10),
                BackgroundColor = Color.Transparent
            };
            Grid.SetRow(barDivider, 0);
            Grid.SetColumn(barDivider, 1);
            barButtons.Children.Add(barDivider);

            var filterButton = new Button
            {
                Text = TranslateKey("FilterUpper"),
                BackgroundColor = Color.Transparent,
                TextColor = AppColor("Accent")
            };
            Grid.SetColumn(filterButton, 2);
            Grid.SetRow(filterButton, 0);
            filterButton.Clicked += FilterBtn_OnClicked;
            barButtons.Children.Add(filterButton);
            FilterBottom.Children.Add(barButtons);

            var barLine = new BoxView
            {
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = Color.FromHex("#DDDDDD")
            };
            Grid.SetRow(barLine, 1);
            Grid.SetColumn(barLine, 0);
            Grid.SetColumnSpan(barLine, 2);
            FilterBottom.Children.Add(barLine);
            rootGrid.Children.Add(FilterBottom);

            // Loading indicator
            loadingIndicator = new ActivityIndicator
            {
                Color = AppColor("Accent"),
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 90, 0, 0)
            };
            loadingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            rootGrid.Children.Add(loadingIndicator);

            // No result view
            NoResultView = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness(20)
            };
            NoResultView.SetBinding(IsVisibleProperty, "NoResults");
            NoResultView.Children.Add(new Image
            {
                Source = ImageSource.FromFile("no_result.png"),
                Scale = 1.5,
                Margin = new Thickness(0, 0, 0, 20)
            });
            NoResultView.Children.Add(new Label
            {
                Text = "JADWAL TIDAK DITEMUKAN",
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                TextColor = Color.FromHex("#333333"),
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            });
            NoResultView.Children.Add(new Label
            {
                Text = "Coba ganti tanggal atau tujuan keberangkatan",
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.FromHex("#666666")
            });
            rootGrid.Children.Add(NoResultView);

            // Scroll up button
            FabScrollUP = new Frame
            {
                HasShadow = false,
                BackgroundColor = AppColor("Accent"),
                WidthRequest = 40,
                HeightRequest = 40,
                CornerRadius = 20,
                Padding = new Thickness(0),
                Margin = new Thickness(30),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Content = new TintedImage
                {
                    TintColor = Color.White,
                    Scale = 0.7,
                    Source = ImageSource.FromFile("icon_chevron_up.png")
                }
            };
            rootGrid.Children.Add(FabScrollUP);

            // Popup overlay
            FilterPopDim = new Grid
            {
                BackgroundColor = Color.FromRgba(0, 0, 0, 0.6666666865348816),
                IsVisible = false
            };

            // Sort popup
            SortPop = new StackLayout
            {
                VerticalOptions = LayoutOptions.End,
                Spacing = 0,
                IsVisible = false
            };
            SortPopTitle = new Label
            {
                Text = TranslateKey("SortUpper"),
                Margin = new Thickness(10, 0, 0, 10),
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20
            };
            SortPop.Children.Add(SortPopTitle);

            var sortPanel = new Grid { BackgroundColor = Color.White };
            sortPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            sortPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            sortPanel.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var sortAccent = new BoxView { Color = AppColor("Primary") };
            Grid.SetColumn(sortAccent, 0);
            Grid.SetRow(sortAccent, 0);
            sortPanel.Children.Add(sortAccent);

            var sortContent = new StackLayout();
            Grid.SetRow(sortContent, 0);
            Grid.SetColumn(sortContent, 1);

            var sortList = new ListView
            {
                HeightRequest = 230,
                Margin = new Thickness(0, 10, 0, 0)
            };
            sortList.SetBinding(ListView.ItemsSourceProperty, "TicketSortBy");
            sortList.ItemSelected += SortBy_OnItemSelected;
            sortList.ItemTemplate = new DataTemplate(new SortByTemplate { root = this }.LoadDataTemplate);
            sortContent.Children.Add(sortList);

            var sortActions = new Grid { Padding = new Thickness(0, 0, 5, 10) };
            sortActions.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            sortActions.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            sortActions.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var sortCancel = new Button
            {
                Text = TranslateKey("FormCancelUpper"),
                BackgroundColor = Color.WhiteSmoke,
                TextColor = Color.FromHex("#444444")
            };
            sortCancel.SetBinding(Button.CommandProperty, "CancelSortBy");
            Grid.SetColumn(sortCancel, 0);
            Grid.SetRow(sortCancel, 0);
            sortCancel.Clicked += SortPopCancel_OnClicked;
            sortActions.Children.Add(sortCancel);

            var sortDone = new Button
            {
                Text = TranslateKey("FormDoneUpper"),
                BackgroundColor = AppColor("Accent"),
                TextColor = Color.White
            };
            sortDone.SetBinding(Button.CommandProperty, "DoSortBy");
            Grid.SetColumn(sortDone, 1);
            Grid.SetRow(sortDone, 0);
            sortDone.Clicked += SortPopSave_OnClicked;
            sortActions.Children.Add(sortDone);

            sortContent.Children.Add(sortActions);
            sortPanel.Children.Add(sortContent);
            SortPop.Children.Add(sortPanel);
            FilterPopDim.Children.Add(SortPop);

            // Filter popup
            FilterPop = new StackLayout
            {
                VerticalOptions = LayoutOptions.End,
                Spacing = 0,
                IsVisible = false
            };
            FilterPopTitle = new Label
            {
                Text = TranslateKey("FilterUpper"),
                Margin = new Thickness(10, 0, 0, 10),
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20
            };
            FilterPop.Children.Add(FilterPopTitle);

            var filterPanel = new Grid { BackgroundColor = Color.White };
            filterPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5) });
            filterPanel.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            filterPanel.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var filterAccent = new BoxView { Color = AppColor("Primary") };
            Grid.SetColumn(filterAccent, 0);
            Grid.SetRow(filterAccent, 0);
            filterPanel.Children.Add(filterAccent);

            var filterContent = new StackLayout { Padding = new Thickness(0, 10, 0, 10) };
            Grid.SetRow(filterContent, 0);
            Grid.SetColumn(filterContent, 1);

            var filterScroll = new ScrollView();
            var filterOptions = new StackLayout();

            filterOptions.Children.Add(SectionLabel("LabelAirlineUpper", new Thickness(10, 0, 0, 0)));

            var airlineWrap = new WrapLayout
            {
                Spacing = 4,
                IsSquare = false,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = true
            };
            var airlineScroll = new ScrollView { HorizontalOptions = LayoutOptions.FillAndExpand };
            var airlineList = new RepeatableWrapLayout { Spacing = 4, IsSquare = false };
            airlineList.SetBinding(RepeatableWrapLayout.ItemsSourceProperty, "AirlinesFilter");
            airlineList.SetBinding(RepeatableWrapLayout.ItemTapCommandProperty, "AirlineSelectionCommand");
            airlineList.SetValue(RepeatableWrapLayout.ItemTemplateProperty, new DataTemplate(new AirlineFilterTemplate { root = this }.LoadDataTemplate));
            airlineScroll.Content = airlineList;
            airlineWrap.Children.Add(airlineScroll);
            filterOptions.Children.Add(airlineWrap);

            filterOptions.Children.Add(SectionLabel("LabelBudgetUpper", new Thickness(10, 20, 0, 0)));

            var budgetSlider = new Slider
            {
                Margin = new Thickness(10, 0, 10, 0),
                MinimumTrackColor = AppColor("Accent"),
                Maximum = 100,
                Minimum = 0
            };
            budgetSlider.SetBinding(Slider.ValueProperty, "PriceRangePercent");
            var budgetBehavior = new EventToCommandBehavior
            {
                EventName = "ValueChanged",
                EventArgsParameterPath = "NewValue"
            };
            budgetBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "PriceRangeChanged");
            budgetSlider.Behaviors.Add(budgetBehavior);
            filterOptions.Children.Add(budgetSlider);

            var budgetValue = new Label
            {
                TextColor = Color.Red,
                Margin = new Thickness(10, 0, 0, 0)
            };
            budgetValue.SetBinding(Label.TextProperty, new Binding("BudgetValue", converter: rupiahFormatConverter));
            filterOptions.Children.Add(budgetValue);

            filterOptions.Children.Add(SectionLabel("LabelTransitUpper", new Thickness(10, 10, 0, 0)));

            var transitList = new RepeatableWrapLayout { Spacing = 4, IsSquare = false };
            transitList.SetBinding(RepeatableWrapLayout.ItemsSourceProperty, "TransitFilter");
            transitList.SetBinding(RepeatableWrapLayout.ItemTapCommandProperty, "TransitSelectionCommand");
            transitList.SetValue(RepeatableWrapLayout.ItemTemplateProperty, new DataTemplate(new TransitFilterTemplate { root = this }.LoadDataTemplate));
            filterOptions.Children.Add(transitList);

            filterOptions.Children.Add(new Label
            {
                Text = "TAMPILAN HARGA",
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#333333"),
                Margin = new Thickness(10, 10, 0, 0)
            });

            var priceDisplay = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(10, 0, 0, 0),
                Padding = new Thickness(0, 0, 0, 5)
            };
            var netPriceSwitch = new Switch();
            netPriceSwitch.SetBinding(Switch.IsToggledProperty, "IsPriceShowPaxpaidClone");
            var netPriceBehavior = new EventToCommandBehavior
            {
                EventName = "Toggled",
                EventArgsParameterPath = "Value"
            };
            netPriceBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "OnNRAPricePrimaryChanged");
            netPriceSwitch.Behaviors.Add(netPriceBehavior);
            priceDisplay.Children.Add(netPriceSwitch);
            priceDisplay.Children.Add(new Label
            {
                Text = "Tampilkan NTA",
                VerticalOptions = LayoutOptions.Center
            });
            filterOptions.Children.Add(priceDisplay);

            filterScroll.Content = filterOptions;
            filterContent.Children.Add(filterScroll);

            var filterActions = new Grid { Padding = new Thickness(0, 10, 5, 0) };
            filterActions.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            filterActions.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            filterActions.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var filterCancel = new Button
            {
                Text = TranslateKey("FormCancelUpper"),
                BackgroundColor = Color.WhiteSmoke,
                TextColor = Color.FromHex("#444444")
            };
            Grid.SetColumn(filterCancel, 0);
            filterCancel.SetBinding(Button.CommandProperty, "CancelFilter");
            Grid.SetRow(filterCancel, 0);
            filterCancel.Clicked += PopCancel_OnClicked;
            filterActions.Children.Add(filterCancel);

            var filterDone = new Button
            {
                Text = TranslateKey("FormDoneUpper"),
                BackgroundColor = AppColor("Accent"),
                TextColor = Color.White
            };
            filterDone.SetBinding(Button.CommandProperty, "DoFiltering");
            Grid.SetColumn(filterDone, 1);
            Grid.SetRow(filterDone, 0);
            filterDone.Clicked += PopSave_OnClicked;
            filterActions.Children.Add(filterDone);

            filterContent.Children.Add(filterActions);
            filterPanel.Children.Add(filterContent);
            FilterPop.Children.Add(filterPanel);
            FilterPopDim.Children.Add(FilterPop);

            rootGrid.Children.Add(FilterPopDim);

            Content = rootGrid;
        }
    }
}
