/*
 * Builds the hotel search result screen in code: a title bar showing the query with a GANTI
 * button, a name search bar, the hotel list with a load-more footer, a not-found panel, a floating
 * sort/filter button with its sheet, and a busy indicator. Most of these are bound to
 * HotelSearchResultPageViewModel properties and commands. Click and tap handlers check the binding
 * context's type before running the matching view-model command. The embedded HotelSearchPagePopup
 * is handed to the view model at construction. Its position then decides whether the sort sheet
 * may open and whether scrolling hides the footer.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TordaVia.ViewModels;
using TordaVia.ViewModels.Hotel;
using Prism.Ioc;

using Xamarin.Essentials;
using SlideOverKit;
using Rg.Plugins.Popup.Services;
using TordaVia.Helpers;
using TordaVia.Controls;
using TordaVia.Converters;
using Prism.Behaviors;
using Prism.Mvvm;

namespace TordaVia.Views.Hotel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HotelSearchResultPage : ContentPage
    {
        /// <summary>
        /// Set at the start of InitializeComponent and used as the binding source, so the title
        /// view's WidthRequest follows the page's Width.
        /// </summary>
        private HotelSearchResultPage thiz;
        private EntryBorderless Searchbar;
        private ListView HotelLs;
        private Frame fabs;
        /// <summary>
        /// Seven placeholder images shown while IsBusy is true; the list's visibility is bound to
        /// the negation of IsBusy, so the two swap places.
        /// </summary>
        private StackLayout LoadingTiles;
        /// <summary>
        /// Created at TranslationY -1000, above the page; the scroll and tap handlers read its
        /// position through IsNegative.
        /// </summary>
        private HotelSearchPagePopup searchui;
        /// <summary>
        /// The sort and filter sheet, shown per IsFilterShow; the dark overlay binds to this grid's
        /// IsVisible and appears along with it.
        /// </summary>
        private Grid filterpop;
        /// <summary>
        /// Set as the list's Footer, with visibility bound to LoadmoreLoadingVisible; the scroll
        /// handler also puts it back as FooterTemplate content.
        /// </summary>
        private StackLayout LoadMoreFooter;

        public HotelSearchResultPage()
        {
            // The next line casts BindingContext and passes searchui, so both must exist first;
            // this call creates searchui and turns on view-model autowiring.
            InitializeComponent();
            (BindingContext as HotelSearchResultPageViewModel).SetSearchUi(searchui);
        }

        /// <summary>
        /// Builds the whole view tree in code. Views later in mainGrid's Children draw on top of
        /// earlier ones in the same row, so the searching indicator sits above the filter sheet,
        /// which sits above the list.
        /// </summary>
        private void InitializeComponent()
        {
            thiz = this;
            Resources = new ResourceDictionary
            {
                { "RupiahConverter", new RupiahFormatConverter() },
                { "NegativeBoolean", new NegativeBooleanConverter() },
                { "EmptyBool", new EmptyToBoolConverter() }
            };
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
            BackgroundColor = Color.FromHex("#F4F4F4");
            Title = "Result";
            ViewModelLocator.SetAutowireViewModel(this, true);
            NavigationPage.SetBackButtonTitle(this, "");

            var primaryColor = (Color)Application.Current.Resources["Primary"];
            var accentColor = (Color)Application.Current.Resources["Accent"];
            var smallFontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

            // Title view
            var cityLabel = new Label
            {
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold
            };
            cityLabel.SetBinding(Label.TextProperty, "HotelQuery.City.City");

            var checkinDateSpan = new Span();
            checkinDateSpan.SetBinding(Span.TextProperty, new Binding("HotelQuery.CheckinDate", stringFormat: "{0:dd MMMM yyyy}"));
            var nightsSpan = new Span();
            nightsSpan.SetBinding(Span.TextProperty, "HotelQuery.Nights");
            var roomSpan = new Span();
            roomSpan.SetBinding(Span.TextProperty, "HotelQuery.Room");

            var queryLabel = new Label
            {
                Text = "22 May 2022, 1 night(s), 1 room",
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = Color.White,
                Opacity = 0.8,
                FontSize = smallFontSize,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        checkinDateSpan,
                        new Span { Text = ", " },
                        nightsSpan,
                        new Span { Text = " malam, " },
                        roomSpan,
                        new Span { Text = " kamar" }
                    }
                }
            };

            var titleStack = new StackLayout
            {
                Spacing = 1,
                Children = { cityLabel, queryLabel }
            };

            var changeButton = new Button
            {
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                Text = "GANTI",
                HorizontalOptions = LayoutOptions.End
            };
            changeButton.Clicked += Button_Clicked_3;

            var titleGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Children = { titleStack, changeButton }
            };
            titleGrid.SetBinding(VisualElement.WidthRequestProperty, new Binding("Width", source: thiz));
            NavigationPage.SetTitleView(this, titleGrid);

            // Search by name
            Searchbar = new EntryBorderless
            {
                TextColor = Color.White,
                HeightRequest = 40,
                PlaceholderColor = Color.FromHex("#AAFFFFFF"),
                BackgroundColor = primaryColor,
                IsEnabled = true,
                Placeholder = "Cari Hotel...",
                ReturnType = ReturnType.Search
            };
            Grid.SetColumn(Searchbar, 1);
            Searchbar.SetBinding(Entry.TextProperty, "HotelSearchKeyword");
            var searchSubmitBehavior = new EventToCommandBehavior { EventName = "Completed" };
            searchSubmitBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "OnSearchSubmited");
            Searchbar.Behaviors.Add(searchSubmitBehavior);

            var searchIcon = new Image
            {
                Source = new FontImageSource { FontFamily = "Mi", Color = Color.FromHex("#AAFFFFFF"), Glyph = "\uF349" }
            };

            var clearIcon = new Image
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.End,
                BackgroundColor = primaryColor,
                Source = new FontImageSource { FontFamily = "Mi", Color = Color.FromHex("#AAFFFFFF"), Glyph = "\uF156" }
            };
            Grid.SetColumn(clearIcon, 1);
            clearIcon.Triggers.Add(new DataTrigger(typeof(Image))
            {
                Binding = new Binding("Text", converter: (IValueConverter)Resources["EmptyBool"], source: Searchbar),
                Value = "True",
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = true } }
            });
            var clearSearchTap = new TapGestureRecognizer();
            clearSearchTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnSearchClearedCommand");
            clearIcon.GestureRecognizers.Add(clearSearchTap);

            var searchGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(30) },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                BackgroundColor = primaryColor,
                Padding = new Thickness(10, 0, 10, 0),
                Children = { Searchbar, searchIcon, clearIcon }
            };
            searchGrid.SetBinding(VisualElement.IsVisibleProperty, "IsSearchByNameVisible");
            Grid.SetRow(searchGrid, 0);

            // Hotel list
            HotelLs = new ListView
            {
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = true
            };
            HotelLs.Scrolled += HotelLs_Scrolled;
            Grid.SetRow(HotelLs, 1);
            HotelLs.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", converter: (IValueConverter)Resources["NegativeBoolean"]));
            HotelLs.SetBinding(ListView.ItemsSourceProperty, "HotelResult");
            HotelLs.ItemSelected += Handle_ItemSelected;

            var hotelTappedBehavior = new EventToCommandBehavior { EventName = "ItemTapped", EventArgsParameterPath = "Item" };
            hotelTappedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "HotelSelected");
            HotelLs.Behaviors.Add(hotelTappedBehavior);

            var hotelAppearingBehavior = new EventToCommandBehavior { EventName = "ItemAppearing", EventArgsParameterPath = "Item" };
            hotelAppearingBehavior.SetBinding(EventToCommandBehavior.CommandProperty, "HotelScrolling");
            HotelLs.Behaviors.Add(hotelAppearingBehavior);

            LoadMoreFooter = new StackLayout
            {
                Padding = new Thickness(10),
                Children =
                {
                    new ActivityIndicator { IsRunning = true, HorizontalOptions = LayoutOptions.Center },
                    new Label
                    {
                        Text = "Memuat...",
                        HorizontalOptions = LayoutOptions.Center,
                        FontSize = smallFontSize,
                        HorizontalTextAlignment = TextAlignment.Center,
                        TextColor = Color.FromHex("#333333")
                    }
                }
            };
            LoadMoreFooter.SetBinding(VisualElement.IsVisibleProperty, "LoadmoreLoadingVisible");
            HotelLs.Footer = LoadMoreFooter;
            HotelLs.ItemTemplate = new DataTemplate(new HotelItemTemplate { root = this }.LoadDataTemplate);

            // Nothing found
            var notFoundLabel = new Label
            {
                Text = "Tidak ditemukan, mohon pilih tujuan atau tanggal lain.",
                TextColor = Color.FromHex("#333333"),
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            notFoundLabel.Triggers.Add(new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsResetFilterVisible"),
                Value = "True",
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextProperty,
                        Value = "Tidak ditemukan kriteria yang dimaksud, silahkan atur kembali filter atau ganti destinasi tujuan."
                    }
                }
            });
            notFoundLabel.Triggers.Add(new DataTrigger(typeof(Label))
            {
                Binding = new Binding("HotelSearchKeyword", converter: (IValueConverter)Resources["EmptyBool"]),
                Value = "True",
                Setters =
                {
                    new Setter
                    {
                        Property = Label.TextProperty,
                        Value = "Tidak ditemukan kata kunci yang dimaksud, silahkan cari dengan kata kunci lain atau ganti destinasi tujuan."
                    }
                }
            });

            var resetFilterButton = new Button
            {
                Text = "Reset Filter",
                BackgroundColor = Color.Transparent,
                TextColor = primaryColor,
                HorizontalOptions = LayoutOptions.Fill,
                FontAttributes = FontAttributes.Bold
            };
            resetFilterButton.SetBinding(VisualElement.IsVisibleProperty, "IsFilterFabVisible");
            resetFilterButton.Clicked += Button_Clicked_5;

            var backButton = new Button
            {
                Text = "Kembali",
                BackgroundColor = Color.Transparent,
                TextColor = primaryColor,
                HorizontalOptions = LayoutOptions.Fill,
                FontAttributes = FontAttributes.Bold
            };
            backButton.SetBinding(VisualElement.IsVisibleProperty, "ItsPermanentlyEmpty");
            backButton.Clicked += Button_Clicked;

            var notFoundLayout = new StackLayout
            {
                Padding = new Thickness(20, 0, 20, 0),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new Image { Source = "no_result.png", WidthRequest = 200, HeightRequest = 200 },
                    notFoundLabel,
                    resetFilterButton,
                    backButton
                }
            };
            notFoundLayout.SetBinding(VisualElement.IsVisibleProperty, "IsNotFound");
            Grid.SetRow(notFoundLayout, 1);

            // Sort and filter button
            var sortFilterLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = smallFontSize,
                TextColor = Color.White
            };
            sortFilterLabel.SetBinding(Label.TextProperty, "SortFilterLabel");

            fabs = new Frame
            {
                Padding = new Thickness(10),
                Opacity = 0.9,
                HasShadow = false,
                CornerRadius = 14,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(10),
                BackgroundColor = accentColor,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    Children =
                    {
                        new Image
                        {
                            Margin = new Thickness(0, 0, 5, 0),
                            Source = new FontImageSource { FontFamily = "Mi", Glyph = "\uF4BA", Color = Color.White },
                            WidthRequest = 20,
                            HeightRequest = 20
                        },
                        sortFilterLabel
                    }
                }
            };
            fabs.SetBinding(VisualElement.IsVisibleProperty, "IsFilterFabVisible");
            Grid.SetRowSpan(fabs, 2);
            var sortFilterTap = new TapGestureRecognizer();
            sortFilterTap.Tapped += TapGestureRecognizer_Tapped;
            fabs.GestureRecognizers.Add(sortFilterTap);

            // Placeholder tiles while loading
            LoadingTiles = new StackLayout { Spacing = 2 };
            LoadingTiles.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            Grid.SetRow(LoadingTiles, 1);
            for (int i = 0; i < 7; i++)
                LoadingTiles.Children.Add(new Image { Source = "hotel_item_tile.png" });

            searchui = new HotelSearchPagePopup { TranslationY = -1000 };
            Grid.SetRowSpan(searchui, 2);

            // Sort and filter sheet
            filterpop = new Grid
            {
                IsVisible = false,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(200) },
                    new RowDefinition { Height = GridLength.Star }
                },
                TranslationY = 10
            };
            Grid.SetRowSpan(filterpop, 2);
            filterpop.SetBinding(VisualElement.IsVisibleProperty, "IsFilterShow");

            var filterOverlay = new BoxView { Color = Color.FromHex("#AA000000") };
            filterOverlay.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", source: filterpop));
            Grid.SetRowSpan(filterOverlay, 2);

            var closeFilterButton = new Button
            {
                BackgroundColor = Color.Transparent,
                Text = ""
            };
            closeFilterButton.Clicked += Button_Clicked_4;

            var filterTitleLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 10),
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.FromHex("#333333"),
                FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };
            filterTitleLabel.SetBinding(Label.TextProperty, "SortFilterLabel");

            var sortLayout = new StackLayout();
            sortLayout.SetBinding(BindableLayout.ItemsSourceProperty, "HotelSortLst");
            sortLayout.SetValue(RadioButtonGroup.GroupNameProperty, "hotelsort");
            sortLayout.SetBinding(RadioButtonGroup.SelectedValueProperty, "SelectedSortVal");
            BindableLayout.SetItemTemplate(sortLayout, new DataTemplate(new SortOptionTemplate { root = this }.LoadDataTemplate));

            var filterLayout = new StackLayout { Margin = new Thickness(0, 10, 0, 0) };
            filterLayout.SetBinding(BindableLayout.ItemsSourceProperty, "HotelFilterLst");
            BindableLayout.SetItemTemplate(filterLayout, new DataTemplate(new FilterOptionTemplate { root = this }.LoadDataTemplate));

            var filterInputLayout = new StackLayout { Margin = new Thickness(0, 20, 0, 0) };
            filterInputLayout.SetBinding(BindableLayout.ItemsSourceProperty, "HotelFilterInputLst");
            BindableLayout.SetItemTemplate(filterInputLayout, new DataTemplate(new FilterInputTemplate { root = this }.LoadDataTemplate));

            var filterScroll = new ScrollView
            {
                Padding = new Thickness(0, 0, 0, 30),
                Content = new StackLayout
                {
                    Children =
                    {
                        new Label { Text = "Urutkan hotel berdasarkan", TextColor = Color.FromHex("#555555") },
                        sortLayout,
                        filterLayout,
                        filterInputLayout
                    }
                }
            };
            Grid.SetRow(filterScroll, 1);

            var resetButton = new Button
            {
                BackgroundColor = Color.FromHex("#BCBCBC"),
                Text = "Reset",
                TextColor = Color.White
            };
            resetButton.Clicked += Button_Clicked_2;
            Grid.SetColumn(resetButton, 0);

            var applyButton = new Button
            {
                BackgroundColor = accentColor,
                FontAttributes = FontAttributes.Bold,
                Text = "Terapkan",
                TextColor = Color.White
            };
            applyButton.Clicked += Button_Clicked_1;
            Grid.SetColumn(applyButton, 1);

            var filterButtonGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) }
                },
                VerticalOptions = LayoutOptions.End,
                Children = { resetButton, applyButton }
            };
            Grid.SetRow(filterButtonGrid, 2);

            var filterFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 15,
                Content = new Grid
                {
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Star },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    Children = { filterTitleLabel, filterScroll, filterButtonGrid }
                }
            };
            Grid.SetRow(filterFrame, 1);

            filterpop.Children.Add(closeFilterButton);
            filterpop.Children.Add(filterFrame);

            // Searching indicator
            var searchingFrame = new Frame
            {
                HasShadow = false,
                BackgroundColor = Color.FromHex("#AA000000"),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                CornerRadius = 6,
                Margin = new Thickness(20),
                Padding = new Thickness(20, 5, 20, 5),
                Content = new StackLayout
                {
                    Children =
                    {
                        new ActivityIndicator { IsRunning = true, Color = Color.White },
                        new Label { Text = "Mencari Hotel", TextColor = Color.White, FontSize = smallFontSize }
                    }
                }
            };
            searchingFrame.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            Grid.SetRow(searchingFrame, 1);

            var mainGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children =
                {
                    searchGrid,
                    HotelLs,
                    notFoundLayout,
                    fabs,
                    LoadingTiles,
                    searchui,
                    filterOverlay,
                    filterpop,
                    searchingFrame
                }
            };

            Content = mainGrid;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await Task.CompletedTask;
        }

        private void Button_Clicked_2(object sender, EventArgs e)
        {
            // Reset in the filter sheet puts the sheet's sort and filters back to the server's
            // original ones; Terapkan applies them.
            if (BindingContext != null && BindingContext is HotelSearchResultPageViewModel)
                (BindingContext as HotelSearchResultPageViewModel).ResetSortFiler(false, true);
        }

        private void Button_Clicked_3(object sender, EventArgs e)
        {
            // GoChangeCommand runs on a thread-pool thread, so the tap handler returns at once
            // without waiting for the command.
            if (BindingContext != null && BindingContext is HotelSearchResultPageViewModel)
                Task.Run(() => (BindingContext as HotelSearchResultPageViewModel).GoChangeCommand?.Execute(null));
        }

        /// <summary>
        /// Wired to the transparent button filling the sheet's 200-unit top row, so a tap on the
        /// dimmed area above the sheet runs CloseFilterCommand.
        /// </summary>
        private void Button_Clicked_4(object sender, EventArgs e)
        {
            if (BindingContext != null && BindingContext is HotelSearchResultPageViewModel)
                (BindingContext as HotelSearchResultPageViewModel).CloseFilterCommand?.Execute(null);
        }

        /// <summary>
        /// Handles Reset Filter in the not-found panel; that button shows only while
        /// IsFilterFabVisible is true.
        /// </summary>
        private void Button_Clicked_5(object sender, EventArgs e)
        {
            if (BindingContext != null && BindingContext is HotelSearchResultPageViewModel)
                (BindingContext as HotelSearchResultPageViewModel).HotelSearchResetFilterCommand?.Execute(null);
        }

        /// <summary>
        /// Handles Kembali in the not-found panel, which shows only while ItsPermanentlyEmpty is
        /// true.
        /// </summary>
        private void Button_Clicked(object sender, EventArgs e)
        {
            if (BindingContext != null && BindingContext is HotelSearchResultPageViewModel)
                (BindingContext as HotelSearchResultPageViewModel).GoBackFucCommand?.Execute(null);
        }

        private void HotelLs_Scrolled(object sender, ScrolledEventArgs e)
        {
            var HotelListView = sender as ListView;

            // Past 30 units of scroll the load-more footer is hidden, but only while
            // searchui.IsNegative() holds and no filter option is selected; near the top it is
            // restored.
            if (e.ScrollY >= 30)
            {
                if (!HotelListView.Footer.Equals(null) && !HotelListView.Footer.Equals(string.Empty))
                {
                    // Assumes BindingContext is a HotelSearchResultPageViewModel with a non-null
                    // HotelFilterLst; otherwise the cast yields null and this throws.
                    if (searchui.IsNegative() && !(BindingContext as HotelSearchResultPageViewModel).HotelFilterLst.Any(X => X.IsSelected == true))
                        HotelListView.FooterTemplate?.SetValue(ContentView.ContentProperty, null); //Disable FootTemplate Visibility
                }
            }
            else {
                if (!HotelListView.Footer.Equals(null) && !HotelListView.Footer.Equals(string.Empty))
                    HotelListView.FooterTemplate?.SetValue(ContentView.ContentProperty, LoadMoreFooter); //Enable FootTemplate Visibility 
            }
        }

        /// <summary>
        /// Handles Terapkan in the sort and filter sheet.
        /// </summary>
        private void Button_Clicked_1(object sender, EventArgs e)
        {
            if (BindingContext != null && BindingContext is HotelSearchResultPageViewModel)
                (BindingContext as HotelSearchResultPageViewModel).GoFilterViewCommand?.Execute(null);
        }

        private void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var listview = sender as ListView;
            // Clearing the selection right away keeps rows from staying highlighted and lets the
            // same hotel be tapped again; the tap itself reaches HotelSelected through the
            // ItemTapped behavior.
            listview.SelectedItem = null;
        }

        /// <summary>
        /// Handles taps on the floating sort/filter button (fabs).
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The sort/filter sheet opens only while searchui.IsNegative() is true.
            if (searchui.IsNegative() && BindingContext != null && BindingContext is HotelSearchResultPageViewModel)
                (BindingContext as HotelSearchResultPageViewModel).GoSortFilterCommand?.Execute(null);
        }
    }
}
