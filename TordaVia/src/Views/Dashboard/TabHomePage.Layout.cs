/*
 * Builds the whole home tab in code when InitializeComponent runs: a banner carousel, a member
 * header with wallet balance and actions, a three-by-three shortcut grid, sponsorship items, a
 * horizontally scrolling news strip, a complaint-service card and a hidden special-offers header,
 * all stacked inside one vertical ScrollView. Nearly every value and tap command comes from string
 * binding paths, which resolve against the view model that Prism's autowiring sets as the page's
 * BindingContext. The carousel, sponsorship and news templates each get root set to this page.
 * Once the tree is complete, a few elements are copied into fields, and the scroll view becomes
 * the page Content last.
 */
using System;
using TordaVia.Controls;
using TordaVia.Converters;
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Dashboard
{
    [XamlFilePath("Views/Dashboard/TabHomePage.xaml")]
    public partial class TabHomePage : SlideOverKit.MenuContainerPage
    {
        /// <summary>
        /// These fields are assigned only at the end of InitializeComponent, so they stay null
        /// until it finishes. TabHomePages simply refers back to this page.
        /// </summary>
        TabHomePage TabHomePages;
        Xamarin.Forms.CarouselView BannerSlider;
        FFImageLoading.Forms.CachedImage UserAvatar;
        StackLayout mentorArea;
        Label mentorName;
        /// <summary>
        /// baruLabel holds the bill tile's badge and baruLabelz the product tile's badge. The
        /// product badge's Opacity is bound to the bill badge's Opacity, so changing
        /// baruLabel.Opacity changes both badges.
        /// </summary>
        Frame baruLabel;
        Frame baruLabelz;

        /// <summary>
        /// Creates every view directly in C#, with no XAML parse. It assumes
        /// Application.Current.Resources contains the Accent, Primary and MediumDarkTextColor keys.
        /// The ResourceDictionary indexer throws KeyNotFoundException for a missing key, so the
        /// page would fail partway through construction.
        /// </summary>
        void InitializeComponent ()
        {
            // Named sizes depend on the platform, so they are read once here and reused by the
            // labels and by the local MenuTile function below.
            double small = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            double large = Device.GetNamedSize(NamedSize.Large, typeof(Label));
            Color lightGray = Color.FromHex("#EEEEEE");
            Color darkText = Color.FromHex("#333333");

            var rupiahFormat = new RupiahFormatConverter();
            // This replaces any dictionary the page already had. The same converter instance is
            // also passed directly to the deposit binding further down, so the keyed resource and
            // that binding share one object.
            Resources = new ResourceDictionary();
            Resources.Add("RupiahFormat", rupiahFormat);

            Title = "Home";
            // Prism autowiring sets BindingContext to a view model it resolves by convention.
            // Every string path below, such as "SpecialOffers" or "CurrentUser.Name", is resolved
            // against that object.
            ViewModelLocator.SetAutowireViewModel(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
            Icon = new OnPlatform<FileImageSource> { Android = "ic_nav_home.png", iOS = "ic_nav_home.png" };

            var menuItem = new ToolbarItem { Icon = "ic_hamburger_dotted.png", Order = ToolbarItemOrder.Primary, Text = "Open Menu" };
            menuItem.Clicked += Handle_Clicked_Menu;
            ToolbarItems.Add(menuItem);

            var content = new StackLayout();

            // Banner carousel
            var bannerSlider = new Xamarin.Forms.CarouselView
            {
                BackgroundColor = lightGray,
                HeightRequest = 200,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                AutomationId = "sliderhome",
                VerticalOptions = LayoutOptions.Start
            };
            bannerSlider.SetBinding(ItemsView.ItemsSourceProperty, "SpecialOffers");
            bannerSlider.SetBinding(Xamarin.Forms.CarouselView.PositionProperty, "BannerPos");
            // The template loader receives root = this so that each generated banner item can
            // reach the page. The same pattern is used for the sponsorship and news templates.
            bannerSlider.ItemTemplate = new DataTemplate(new BannerItemTemplate { root = this }.LoadDataTemplate);
            content.Children.Add(bannerSlider);

            // Member header
            var header = new Grid { Padding = new Thickness(10), BackgroundColor = Color.White, RowSpacing = 0 };
            // The avatar is never given a column, so it sits in this zero-width column 0 and also
            // starts hidden. The user info in the star column therefore takes the full width.
            // Showing the avatar would need both a non-zero width here and IsVisible set to true.
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0) });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            header.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var userAvatar = new FFImageLoading.Forms.CachedImage
            {
                ErrorPlaceholder = "avatar_circle_blue.png",
                IsVisible = false,
                LoadingPlaceholder = "avatar_circle_blue.png"
            };
            userAvatar.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, "CurrentUser.Avatar");
            var profileTap = new TapGestureRecognizer();
            profileTap.Tapped += GotoProfile_Tapped;
            userAvatar.GestureRecognizers.Add(profileTap);
            header.Children.Add(userAvatar);

            var userInfo = new StackLayout { Margin = new Thickness(10, 0, 0, 0) };
            Grid.SetRow(userInfo, 0);
            Grid.SetColumn(userInfo, 1);

            var userName = new Label { FontAttributes = FontAttributes.Bold, FontSize = 17, TextColor = darkText };
            userName.SetBinding(Label.TextProperty, "CurrentUser.Name");
            userInfo.Children.Add(userName);

            var mentorAreaLayout = new StackLayout { Margin = new Thickness(0, 10, 0, 10), Orientation = StackOrientation.Horizontal };
            var mentorTap = new TapGestureRecognizer();
            mentorTap.Tapped += Callmentor_Tapped;
            mentorAreaLayout.GestureRecognizers.Add(mentorTap);
            // Tapping anywhere in this horizontal row, on either label, raises Callmentor_Tapped,
            // because the recognizer is attached to the row and not to a single label.
            mentorAreaLayout.Children.Add(new Label { FontSize = small, Text = "📞 CALL MENTOR ", TextColor = (Color)Application.Current.Resources["Accent"] });
            // "-name-" is only initial text. The label is kept in the mentorName field so the text
            // can be changed after construction.
            var mentorNameLabel = new Label { FontAttributes = FontAttributes.Bold, FontSize = small, Text = "-name-" };
            mentorAreaLayout.Children.Add(mentorNameLabel);
            userInfo.Children.Add(mentorAreaLayout);

            var walletGrid = new Grid();
            var walletFrame = new Frame
            {
                Padding = new Thickness(5),
                BackgroundColor = lightGray,
                CornerRadius = 20,
                HasShadow = false,
                HorizontalOptions = LayoutOptions.Start
            };
            var walletRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            walletRow.Children.Add(new Image { Margin = new Thickness(5, 0, 5, 0), HeightRequest = 20, Source = "ic_wallet.png", WidthRequest = 20 });
            walletRow.Children.Add(new Label { FontSize = small, Text = "IDR", VerticalTextAlignment = TextAlignment.Center });
            var depositLabel = new Label { FontAttributes = FontAttributes.Bold, VerticalTextAlignment = TextAlignment.Center };
            // The raw CurrentUser.DepositTotal value passes through the Rupiah converter before
            // display, and the static "IDR" label just before it supplies the currency prefix.
            depositLabel.SetBinding(Label.TextProperty, new Binding("CurrentUser.DepositTotal", converter: rupiahFormat));
            walletRow.Children.Add(depositLabel);

            // A CornerRadius of 15 on a 30 by 30 frame is half of each side, so the button is
            // drawn as a circle. The icon inside is scaled by 0.5 to about 15 units.
            var refreshFrame = new Frame
            {
                Padding = new Thickness(0),
                BackgroundColor = (Color)Application.Current.Resources["Accent"],
                CornerRadius = 15,
                HasShadow = false,
                HeightRequest = 30,
                WidthRequest = 30
            };
            var refreshTap = new TapGestureRecognizer();
            // This recognizer has both a bound command and a Tapped handler. A single tap
            // therefore runs RefreshDepositeAction on the view model and also Refresh_Saldo_Tapped
            // on the page.
            refreshTap.SetBinding(TapGestureRecognizer.CommandProperty, "RefreshDepositeAction");
            refreshTap.Tapped += Refresh_Saldo_Tapped;
            refreshFrame.GestureRecognizers.Add(refreshTap);
            refreshFrame.Content = new TintedImage { Scale = 0.5, Source = "icon_repeat.png", TintColor = Color.White };
            walletRow.Children.Add(refreshFrame);

            var topupFrame = new Frame
            {
                Padding = new Thickness(10, 0, 10, 0),
                BackgroundColor = Color.FromHex("#0EB160"),
                CornerRadius = 15,
                HasShadow = false,
                HeightRequest = 30
            };
            var topupTap = new TapGestureRecognizer();
            topupTap.SetBinding(TapGestureRecognizer.CommandProperty, "GoToTopupAction");
            topupFrame.GestureRecognizers.Add(topupTap);
            var topupRow = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 5 };
            topupRow.Children.Add(new Image { HeightRequest = 17, Source = "ic_plus.png", WidthRequest = 17 });
            topupRow.Children.Add(new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                Text = "TOPUP",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            });
            topupFrame.Content = topupRow;
            walletRow.Children.Add(topupFrame);

            walletFrame.Content = walletRow;
            walletGrid.Children.Add(walletFrame);
            userInfo.Children.Add(walletGrid);
            header.Children.Add(userInfo);
            content.Children.Add(header);

            // Menu shortcuts
            Color mediumDarkText = (Color)Application.Current.Resources["MediumDarkTextColor"];

            // A local factory is needed because a view can have only one parent. Each call returns
            // a fresh badge, so two tiles never share the same Frame.
            Frame NewBadge()
            {
                return new Frame
                {
                    Padding = new Thickness(10, 3, 10, 3),
                    BackgroundColor = Color.Red,
                    HasShadow = false,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Start,
                    Content = new Label { FontSize = 10, Text = "BARU", TextColor = Color.White }
                };
            }

            // Builds one shortcut tile: a tap recognizer bound to commandPath, a colored circle
            // with a centered icon, and a caption below. It captures small and mediumDarkText from
            // the enclosing method. Pass null for badge to get no badge. A non-null badge is added
            // last to the circle grid, so it draws on top of the circle and icon.
            StackLayout MenuTile(string commandPath, Color circleColor, string icon, double iconSize, double iconScale, string text, View badge)
            {
                var tile = new StackLayout { Spacing = 15 };
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
                tile.GestureRecognizers.Add(tap);
                var circle = new Grid();
                // A CornerRadius of 40 on an 80 by 80 BoxView equals half its size, which turns
                // the square into a full circle behind the icon.
                circle.Children.Add(new BoxView
                {
                    BackgroundColor = circleColor,
                    CornerRadius = new CornerRadius(40),
                    HeightRequest = 80,
                    HorizontalOptions = LayoutOptions.Center,
                    WidthRequest = 80
                });
                // The drawn icon size is iconSize times iconScale. For example, the video tile
                // uses 60 × 0.7 = 42 and the product tile uses 50 × 0.9 = 45, so the icons look
                // similar inside the same 80-unit circle.
                circle.Children.Add(new Image
                {
                    HeightRequest = iconSize,
                    HorizontalOptions = LayoutOptions.Center,
                    Scale = iconScale,
                    Source = icon,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = iconSize
                });
                if (badge != null)
                    circle.Children.Add(badge);
                tile.Children.Add(circle);
                tile.Children.Add(new Label { FontSize = small, HorizontalOptions = LayoutOptions.Center, Text = text, TextColor = mediumDarkText });
                return tile;
            }

            // The grid has three equal columns. Row 0 is Auto-sized for the section title, and
            // rows 1 and 2 share the remaining height equally, holding three tiles each.
            var menuGrid = new Grid { Padding = new Thickness(0, 0, 0, 15), BackgroundColor = Color.White, IsVisible = true };
            menuGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            menuGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            menuGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            menuGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            menuGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            menuGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var menuTitle = new Label
            {
                Margin = new Thickness(10),
                FontAttributes = FontAttributes.Bold,
                FontSize = large,
                Text = "SAP BRABEVIO",
                TextColor = mediumDarkText
            };
            Grid.SetRow(menuTitle, 0);
            Grid.SetColumn(menuTitle, 0);
            // The title spans columns 0 and 1 of the three, so it is not clipped to a single
            // column's width.
            Grid.SetColumnSpan(menuTitle, 2);
            menuGrid.Children.Add(menuTitle);

            // Each tile's command path names a view model member. If the member is absent, the
            // binding simply leaves Command unset and tapping does nothing.
            var videoTile = MenuTile("EkitClicked", Color.FromHex("#2C90F3"), "ic_menu_movie.png", 60, 0.7, "Video Tutorial", null);
            Grid.SetRow(videoTile, 1);
            Grid.SetColumn(videoTile, 0);
            menuGrid.Children.Add(videoTile);

            var marketingTile = MenuTile("AcadClicked", Color.FromHex("#AE0BC0"), "ic_stack.png", 60, 0.9, "Digital Marketing", null);
            Grid.SetRow(marketingTile, 1);
            Grid.SetColumn(marketingTile, 1);
            menuGrid.Children.Add(marketingTile);

            var billBadge = NewBadge();
            var productBadge = NewBadge();
            // Opacity is bound with the bill badge as its explicit source, not the view model.
            // Whatever opacity the bill badge gets, for example 0 to hide it, the product badge
            // copies automatically.
            productBadge.SetBinding(VisualElement.OpacityProperty, new Binding("Opacity", source: billBadge));
            var productTile = MenuTile("ProductClicked", Color.FromHex("#0EB160"), "ic_products.png", 50, 0.9, "Produk", productBadge);
            Grid.SetRow(productTile, 1);
            Grid.SetColumn(productTile, 2);
            menuGrid.Children.Add(productTile);

            var travelTile = MenuTile("TravelMenuClick", Color.FromHex("#00BCD4"), "ic_flight_hotel.png", 50, 0.9, "Travel", null);
            // Second-row tiles get a top margin of 10 to separate them from the first row, which
            // has no margin.
            travelTile.Margin = new Thickness(0, 10, 0, 0);
            Grid.SetRow(travelTile, 2);
            Grid.SetColumn(travelTile, 0);
            menuGrid.Children.Add(travelTile);

            var billTile = MenuTile("ComingSoon", Color.FromHex("#FFC107"), "ic_menu_bill.png", 40, 0.9, "Pulsa & PPOB", billBadge);
            billTile.Margin = new Thickness(0, 10, 0, 0);
            Grid.SetRow(billTile, 2);
            Grid.SetColumn(billTile, 1);
            menuGrid.Children.Add(billTile);

            var contactTile = MenuTile("ContactUsClicked", Color.FromHex("#F44336"), "ic_call_center.png", 45, 1, "Contact Us", null);
            contactTile.Margin = new Thickness(0, 10, 0, 0);
            Grid.SetRow(contactTile, 2);
            Grid.SetColumn(contactTile, 2);
            menuGrid.Children.Add(contactTile);

            content.Children.Add(menuGrid);

            // Sponsorship
            var sponsorshipLayout = new StackLayout();
            // BindableLayout creates one child view per item in HomeSponsorship and rebuilds the
            // children when the collection reports changes. An empty or null source leaves the
            // layout with no children.
            sponsorshipLayout.SetBinding(BindableLayout.ItemsSourceProperty, "HomeSponsorship");
            BindableLayout.SetItemTemplate(sponsorshipLayout, new DataTemplate(new SponsorshipItemTemplate { root = this }.LoadDataTemplate));
            content.Children.Add(sponsorshipLayout);

            // News
            var newsGrid = new Grid { Margin = new Thickness(0, 5, 0, 10), BackgroundColor = Color.White, IsVisible = true };
            newsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            newsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            newsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            newsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var newsHeader = new Grid();
            Grid.SetRow(newsHeader, 0);
            Grid.SetColumn(newsHeader, 0);
            newsHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            newsHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            newsHeader.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var newsTitleRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            newsTitleRow.Children.Add(new Label
            {
                Margin = new Thickness(10),
                FontAttributes = FontAttributes.Bold,
                FontSize = large,
                Text = "Berita",
                TextColor = mediumDarkText,
                VerticalOptions = LayoutOptions.CenterAndExpand
            });
            var newsRefresh = new Image
            {
                HeightRequest = 20,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 20,
                Source = new FontImageSource { FontFamily = "Mi", Glyph = "\uF450", Color = Color.FromHex("#666666") }
            };
            var newsRefreshTap = new TapGestureRecognizer();
            newsRefreshTap.SetBinding(TapGestureRecognizer.CommandProperty, "NewsRefreshCommand");
            newsRefresh.GestureRecognizers.Add(newsRefreshTap);
            newsTitleRow.Children.Add(newsRefresh);
            newsHeader.Children.Add(newsTitleRow);

            var moreNewsRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            // Column 1 is Auto-sized, so "Lainnya" and its chevron take only the width they need
            // at the right. The title row in the star column takes the rest.
            Grid.SetRow(moreNewsRow, 0);
            Grid.SetColumn(moreNewsRow, 1);
            var moreNewsLabel = new Label
            {
                Text = "Lainnya",
                TextColor = (Color)Application.Current.Resources["Accent"],
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Only the "Lainnya" label has the MoreNewsClicked recognizer, so tapping the chevron
            // next to it does nothing.
            var moreNewsTap = new TapGestureRecognizer();
            moreNewsTap.SetBinding(TapGestureRecognizer.CommandProperty, "MoreNewsClicked");
            moreNewsLabel.GestureRecognizers.Add(moreNewsTap);
            moreNewsRow.Children.Add(moreNewsLabel);
            moreNewsRow.Children.Add(new TintedImage
            {
                HeightRequest = 35,
                IsVisible = true,
                Source = "icon_chevron_right.png",
                TintColor = (Color)Application.Current.Resources["Accent"],
                WidthRequest = 35
            });
            newsHeader.Children.Add(moreNewsRow);
            newsGrid.Children.Add(newsHeader);

            var newsLoading = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                Text = "Memuat berita...",
                TextColor = Color.FromHex("#AAAAAA"),
                VerticalOptions = LayoutOptions.Center
            };
            // The loading label and the scroll view both occupy row 1 and overlap. Only the
            // label's visibility follows IsNewsLoading; the scroll view stays visible the whole
            // time.
            Grid.SetRow(newsLoading, 1);
            newsLoading.SetBinding(VisualElement.IsVisibleProperty, "IsNewsLoading");
            newsGrid.Children.Add(newsLoading);

            var newsScroll = new ScrollView
            {
                Margin = new Thickness(0),
                Padding = new Thickness(10, 0, 0, 20),
                Orientation = ScrollOrientation.Horizontal
            };
            Grid.SetRow(newsScroll, 1);
            Grid.SetColumn(newsScroll, 0);
            // The fixed height of 180 gives the star row a definite height, since a horizontal
            // scroll view does not constrain its content vertically. Item taps go through
            // ItemTapCommand, which is bound to NewsClicked.
            var newsStack = new RepeatableStack { HeightRequest = 180, Orientation = StackOrientation.Horizontal };
            newsStack.SetBinding(RepeatableStack.ItemTapCommandProperty, "NewsClicked");
            newsStack.SetBinding(RepeatableStack.ItemsSourceProperty, "NewsList");
            newsStack.SetValue(RepeatableStack.ItemTemplateProperty, new DataTemplate(new NewsItemTemplate { root = this }.LoadDataTemplate));
            newsScroll.Content = newsStack;
            newsGrid.Children.Add(newsScroll);
            content.Children.Add(newsGrid);

            // Consumer complaint service
            var complaintFrame = new Frame
            {
                HasShadow = false,
                IsClippedToBounds = true,
                Margin = new Thickness(10),
                BackgroundColor = Color.Azure
            };
            var complaintGrid = new Grid();
            // With a 50-unit request and Scale 3, the icon is drawn about 150 units wide from the
            // top-left and faded to 0.2 opacity. IsClippedToBounds on the frame cuts off whatever
            // extends past the card.
            complaintGrid.Children.Add(new Image
            {
                VerticalOptions = LayoutOptions.Start,
                Scale = 3,
                HorizontalOptions = LayoutOptions.Start,
                Opacity = 0.2,
                WidthRequest = 50,
                HeightRequest = 50,
                Source = new FontImageSource { FontFamily = "Mi", Color = Color.LightSkyBlue, Glyph = "\uF565" }
            });
            // The text stack is added after the image into the same single grid cell, so it is
            // drawn above the faded icon.
            var complaintText = new StackLayout();
            complaintText.Children.Add(new Label { TextColor = darkText, Text = "Layanan Pengaduan Konsumen", FontAttributes = FontAttributes.Bold });
            complaintText.Children.Add(new Label
            {
                FontSize = small,
                TextColor = Color.FromHex("#555555"),
                Text = "Direktorat Jenderal Perlindungan Konsumen dan Tertib Niaga Kementerian Perdagangan RI"
            });
            // The recognizer is attached to the whole label, so tapping either span runs
            // OnPengaduanWAClicked. Spans themselves carry no gestures here.
            var whatsAppLabel = new Label { FontSize = small };
            var whatsAppTap = new TapGestureRecognizer();
            whatsAppTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnPengaduanWAClicked");
            whatsAppLabel.GestureRecognizers.Add(whatsAppTap);
            var whatsAppText = new FormattedString();
            whatsAppText.Spans.Add(new Span { Text = "Nomor WhatsApp Ditjen PKTN", TextColor = Color.FromHex("#555555") });
            whatsAppText.Spans.Add(new Span
            {
                Text = " 0853-1111-1010",
                TextColor = Color.FromHex("#111111"),
                FontSize = small,
                FontAttributes = FontAttributes.Italic
            });
            whatsAppLabel.FormattedText = whatsAppText;
            complaintText.Children.Add(whatsAppLabel);
            complaintGrid.Children.Add(complaintText);
            complaintFrame.Content = complaintGrid;
            content.Children.Add(complaintFrame);

            // Special offers header
            var offersLayout = new StackLayout { IsVisible = false };
            var offersGrid = new Grid { VerticalOptions = LayoutOptions.Start };
            offersGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            offersGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            offersGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            var offersMarker = new BoxView { WidthRequest = 10, Color = (Color)Application.Current.Resources["Primary"] };
            Grid.SetRow(offersMarker, 0);
            Grid.SetColumn(offersMarker, 0);
            offersGrid.Children.Add(offersMarker);
            var offersTitle = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = large,
                Text = "Penawaran Spesial",
                TextColor = Color.FromHex("#444444"),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(offersTitle, 0);
            Grid.SetColumn(offersTitle, 1);
            offersGrid.Children.Add(offersTitle);
            offersLayout.Children.Add(offersGrid);
            content.Children.Add(offersLayout);

            // The outer ScrollView provides vertical scrolling for the whole stack, and its light
            // gray background shows in the gaps between the white sections.
            var scroll = new ScrollView { Padding = new Thickness(0, 0, 0, 20), BackgroundColor = lightGray, Content = content };

            // The fields are set only after every element has been created and attached, so
            // anything reading them sees fully built views.
            TabHomePages = this;
            BannerSlider = bannerSlider;
            UserAvatar = userAvatar;
            mentorArea = mentorAreaLayout;
            mentorName = mentorNameLabel;
            baruLabelz = productBadge;
            baruLabel = billBadge;

            // The page Content is set last, so the page receives the complete tree in a single
            // assignment.
            Content = scroll;
        }
    }
}
