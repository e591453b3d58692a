/*
 * Builds the checkout summary page in code: the cart list, order type, address, courier, totals,
 * terms checkbox and a pay footer. Controls bind to properties and commands on the page's
 * BindingContext, and DataTriggers switch text, colors and visibility based on SendPackageMode or
 * the pickup checkbox.
 */
using TordaVia.Converters;
using TordaVia.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewProductCheckoutPage : ContentPage
    {
        public NewProductCheckoutPage()
        {
            InitializeComponent();
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            // If the BindingContext is any other type, the tap does nothing.
            var v = BindingContext as NewProductCheckoutPageModel;

            if (v != null) v.OpenTermOfUse.Execute(null);
        }

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "BoolToTrans", new BoolToTransConverter() },
                { "RupiahFormat", new RupiahFormatConverter() },
                { "NegativeBool", new NegativeBooleanConverter() },
                { "CartStepperPrice", new CartStepperPriceConverter() },
                { "NullBoolInv", new NullToNegativeBooleanConverter() },
                { "NullBool", new NullToBooleanConverter() },
                { "ZeroBool", new ZeroToBoolean() }
            };
            Title = "Ringkasan";

            var negativeBool = (IValueConverter)Resources["NegativeBool"];
            var rupiahFormat = (IValueConverter)Resources["RupiahFormat"];
            var pageBackground = Color.FromHex("#F3F4F5");
            var darkText = Color.FromHex("#333333");
            var priceColor = Color.FromHex("#FA6933");

            // Shopping list
            var productList = new StackLayout { Margin = new Thickness(0, 5, 0, 0) };
            productList.SetBinding(BindableLayout.ItemsSourceProperty, "ProductCarts");
            BindableLayout.SetItemTemplate(productList, new DataTemplate(new ProductItemTemplate { root = this }.LoadDataTemplate));
            prodlist = productList;

            var cartSection = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10),
                Children =
                {
                    new Label { Text = "• Daftar Belanjaan", FontAttributes = FontAttributes.Bold, TextColor = Color.DarkOliveGreen },
                    CreateSeparator(),
                    productList
                }
            };

            // Order type
            var orderTypeLabel = new Label { FontAttributes = FontAttributes.Bold, TextColor = Color.DarkOliveGreen };
            orderTypeLabel.SetBinding(Label.TextProperty, new Binding("SendPackageMode", stringFormat: "• Tipe Pesanan"));

            var pickupCheckBox = new CheckBox
            {
                BackgroundColor = Color.Transparent,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Color = Color.Transparent
            };
            pickupCheckBox.SetBinding(CheckBox.IsCheckedProperty, "IsPickupSelected", BindingMode.TwoWay);
            Grid.SetColumnSpan(pickupCheckBox, 2);
            swpickup = pickupCheckBox;

            var pickableIcon = new Label
            {
                Text = "\uF102",
                TextColor = Color.DodgerBlue,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = "Fi",
                FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label))
            };
            pickableIcon.SetBinding(IsVisibleProperty, "CartDetail.pickupable.IsPickable");
            Grid.SetColumn(pickableIcon, 2);

            var orderTypeIcon = new Label
            {
                Margin = new Thickness(0, 0, 5, 0),
                Text = "\uF170",
                TextColor = Color.DodgerBlue,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = "Fi",
                FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label))
            };
            orderTypeIcon.Triggers.Add(CreateTrigger(typeof(Label), IsCheckedOf(pickupCheckBox), "True", Label.TextColorProperty, Color.DodgerBlue));

            var orderTypeTitle = new Label { Text = "Pilih Tipe Pesanan", FontAttributes = FontAttributes.Bold, TextColor = darkText };
            Grid.SetColumn(orderTypeTitle, 1);
            orderTypeTitle.Triggers.Add(CreateTrigger(typeof(Label), new Binding("SendPackageMode"), "1", Label.TextProperty, "Ambil di Kantor Pusat"));
            orderTypeTitle.Triggers.Add(CreateTrigger(typeof(Label), new Binding("SendPackageMode"), "2", Label.TextProperty, "Dikirim Ekspedisi"));

            var orderTypeHint = new Label
            {
                Text = "Pilih tipe pesanan yang dikehendaki",
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                TextColor = Color.FromHex("#777777")
            };
            Grid.SetColumn(orderTypeHint, 1);
            Grid.SetRow(orderTypeHint, 1);
            orderTypeHint.Triggers.Add(CreateTrigger(typeof(Label), new Binding("SendPackageMode"), "1", Label.TextProperty, "Ambil sendiri pesanan Anda"));
            orderTypeHint.Triggers.Add(CreateTrigger(typeof(Label), new Binding("SendPackageMode"), "2", Label.TextProperty, "Pesanan akan dikirim oleh Ekspedisi"));

            var orderTypeText = new StackLayout
            {
                Spacing = 3,
                VerticalOptions = LayoutOptions.Center,
                Children = { orderTypeTitle, orderTypeHint }
            };
            Grid.SetColumn(orderTypeText, 1);

            var orderTypeGrid = new Grid
            {
                RowSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                Children = { pickupCheckBox, pickableIcon, orderTypeIcon, orderTypeText }
            };
            orderTypeGrid.GestureRecognizers.Add(CreateTap("OnSelectPickup"));

            var orderTypeFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 7,
                Padding = new Thickness(10),
                BorderColor = Color.FromHex("#CCCCCC"),
                Margin = new Thickness(0, 0, 0, 10),
                Content = orderTypeGrid
            };
            orderTypeFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("SendPackageMode"), "1", Frame.BorderColorProperty, Color.DodgerBlue));
            orderTypeFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("SendPackageMode"), "2", Frame.BorderColorProperty, Color.LightSeaGreen));

            // Address
            var addressTitle = new Label { Text = "• Alamat Pengiriman", FontAttributes = FontAttributes.Bold, TextColor = Color.DarkOliveGreen };
            addressTitle.Triggers.Add(CreateTrigger(typeof(Label), IsCheckedOf(pickupCheckBox), "True", Label.TextProperty, "• Alamat Pengambilan"));

            var selectAddress = new Label
            {
                Text = "Pilih Alamat",
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.DodgerBlue,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            selectAddress.SetBinding(IsVisibleProperty, "IsAvbSelectAddr");
            selectAddress.GestureRecognizers.Add(CreateTap("SetMyLocation"));

            var emptyAddressFrame = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(10),
                BackgroundColor = Color.FromHex("#F2F4F4"),
                Content = new StackLayout
                {
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.Center,
                    Opacity = 0.6,
                    Children =
                    {
                        new Label
                        {
                            Text = "Tidak ada alamat tersimpan",
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            FontAttributes = FontAttributes.Bold,
                            TextColor = darkText,
                            FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                        },
                        new Label
                        {
                            FontAttributes = FontAttributes.Italic,
                            Text = "Klik disini untuk menambahkan",
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            TextColor = Color.FromHex("#888888"),
                            FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
                        }
                    }
                }
            };
            emptyAddressFrame.SetBinding(IsVisibleProperty, new Binding("CurAddr", converter: (IValueConverter)Resources["NullBoolInv"]));
            emptyAddressFrame.GestureRecognizers.Add(CreateTap("AddnewAddress"));

            var emptyAddress = new StackLayout { Spacing = 0, Children = { emptyAddressFrame } };
            emptyAddress.SetBinding(IsVisibleProperty, new Binding("IsPickupSelected", converter: negativeBool));

            var addressName = new Label { FontAttributes = FontAttributes.Bold, TextColor = darkText };
            addressName.SetBinding(Label.TextProperty, "CurAddrTitle");

            var primaryBadge = new Frame
            {
                HasShadow = false,
                CornerRadius = 5,
                Padding = new Thickness(3),
                BackgroundColor = Color.FromHex("#FFDBE2"),
                Content = new Label
                {
                    Text = "UTAMA",
                    FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                    TextColor = Color.FromHex("#F94D63"),
                    FontAttributes = FontAttributes.Bold
                }
            };
            primaryBadge.SetBinding(IsVisibleProperty, "IsAddrPrimary");

            var addressFull = new Label
            {
                MaxLines = 3,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = Color.FromHex("#666666")
            };
            addressFull.SetBinding(Label.TextProperty, "CurAddrFull");

            var recipientName = new Span();
            recipientName.SetBinding(Span.TextProperty, "CurAddr.NamaPenerima");
            var recipientPhone = new Span();
            recipientPhone.SetBinding(Span.TextProperty, "CurAddr.Phone");

            var recipient = new Label
            {
                MaxLines = 3,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = Color.FromHex("#444444"),
                IsVisible = false,
                FormattedText = new FormattedString
                {
                    Spans = { recipientName, new Span { Text = " (" }, recipientPhone, new Span { Text = ")" } }
                }
            };
            recipient.Triggers.Add(CreateTrigger(typeof(Label), new Binding("SendPackageMode"), "2", IsVisibleProperty, true));

            var currentAddress = new StackLayout
            {
                Padding = new Thickness(10, 0, 10, 0),
                Spacing = 3,
                Children =
                {
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { addressName, primaryBadge } },
                    addressFull,
                    recipient
                }
            };
            currentAddress.SetBinding(IsVisibleProperty, "IsLocationSet");

            var addressSection = new StackLayout
            {
                Children =
                {
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Margin = new Thickness(0),
                        Children = { addressTitle, selectAddress }
                    },
                    CreateSeparator(),
                    emptyAddress,
                    currentAddress
                }
            };
            addressSection.SetBinding(IsVisibleProperty, new Binding("SendPackageMode", converterParameter: Resources["ZeroBool"]));

            // Courier
            var selectCourier = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(10, 5, 0, 5),
                Children =
                {
                    new Image
                    {
                        WidthRequest = 20,
                        HeightRequest = 20,
                        Source = new FontImageSource { FontFamily = "Mi", Glyph = "\uF48A", Color = Color.DodgerBlue }
                    },
                    new Label { Text = "Pilih Kurir", FontAttributes = FontAttributes.Bold, TextColor = Color.FromHex("#555555") }
                }
            };
            selectCourier.SetBinding(IsVisibleProperty, new Binding("IsCourierSet", converter: negativeBool));

            var courierName = new Span { FontAttributes = FontAttributes.Bold };
            courierName.SetBinding(Span.TextProperty, "MyCourier.Name");

            var serviceName = new Span();
            serviceName.SetBinding(Span.TextProperty, "MyCourier.ServiceName");

            var serviceCost = new Span
            {
                TextColor = Color.FromHex("#555555"),
                FontAttributes = FontAttributes.Bold,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Span))
            };
            serviceCost.SetBinding(Span.TextProperty, new Binding("MyCourier.Value", converter: rupiahFormat, stringFormat: "IDR {0}"));

            var estimate = new Label
            {
                TextColor = Color.FromHex("#888888"),
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            estimate.SetBinding(Label.TextProperty, "MyCourier.EtdFriendly");

            var courierDetail = new StackLayout
            {
                Padding = new Thickness(5),
                Spacing = 3,
                Children =
                {
                    new Label
                    {
                        TextColor = darkText,
                        MaxLines = 1,
                        LineBreakMode = LineBreakMode.TailTruncation,
                        FormattedText = new FormattedString { Spans = { courierName } }
                    },
                    new Label
                    {
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        MaxLines = 1,
                        LineBreakMode = LineBreakMode.TailTruncation,
                        FormattedText = new FormattedString { Spans = { serviceName, new Span { Text = " - " }, serviceCost } }
                    },
                    estimate
                }
            };
            courierDetail.SetBinding(IsVisibleProperty, "IsCourierSet");

            var courierArrow = new Image
            {
                WidthRequest = 20,
                HeightRequest = 20,
                Source = new FontImageSource { FontFamily = "Mi", Glyph = "\uF142", Color = Color.DodgerBlue }
            };
            Grid.SetColumn(courierArrow, 1);

            var courierFrame = new Frame
            {
                HasShadow = false,
                CornerRadius = 8,
                Margin = new Thickness(0, 10, 0, 0),
                BorderColor = Color.FromHex("#AAAAAA"),
                Padding = new Thickness(10),
                Content = new Grid
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    Children = { selectCourier, courierDetail, courierArrow }
                }
            };
            courierFrame.SetBinding(IsVisibleProperty, new Binding("CurAddr", converter: (IValueConverter)Resources["NullBool"]));
            courierFrame.GestureRecognizers.Add(CreateTap("SetMyCourier"));
            courierFrame.Triggers.Add(CreateTrigger(typeof(Frame), IsCheckedOf(pickupCheckBox), "True", IsVisibleProperty, false));
            courierFrame.Triggers.Add(CreateTrigger(typeof(Frame), new Binding("IsCourierSet"), "True", Frame.BorderColorProperty, Color.DodgerBlue));

            var courierSection = new Grid { IsVisible = false, Children = { courierFrame } };
            courierSection.Triggers.Add(CreateTrigger(typeof(Grid), new Binding("SendPackageMode"), "2", IsVisibleProperty, true));

            var orderSection = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10),
                Children = { orderTypeLabel, orderTypeFrame, addressSection, courierSection }
            };

            // Shopping summary
            var itemCount = new Span();
            itemCount.SetBinding(Span.TextProperty, "TotalBarang");

            var totalPrice = new Label { TextColor = darkText, HorizontalOptions = LayoutOptions.End };
            totalPrice.SetBinding(Label.TextProperty, new Binding("TotalPrice", converter: rupiahFormat, stringFormat: "IDR {0}"));
            Grid.SetColumn(totalPrice, 1);

            var shippingTitle = new Label { Text = "Total Ongkos Kirim", TextColor = darkText };
            shippingTitle.SetBinding(IsVisibleProperty, "IsCourierSet");
            Grid.SetRow(shippingTitle, 1);
            shippingTitle.Triggers.Add(CreateTrigger(typeof(Label), IsCheckedOf(pickupCheckBox), "True", OpacityProperty, 0d));

            var shippingCost = new Label { TextColor = darkText, HorizontalOptions = LayoutOptions.End };
            shippingCost.SetBinding(IsVisibleProperty, "IsCourierSet");
            shippingCost.SetBinding(Label.TextProperty, new Binding("MyCourier.Value", converter: rupiahFormat, stringFormat: "IDR {0}"));
            Grid.SetRow(shippingCost, 1);
            Grid.SetColumn(shippingCost, 1);
            shippingCost.Triggers.Add(CreateTrigger(typeof(Label), IsCheckedOf(pickupCheckBox), "True", OpacityProperty, 0d));

            var summarySection = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10),
                Children =
                {
                    new Label
                    {
                        Text = "• Ringkasan Belanja",
                        Margin = new Thickness(0),
                        FontAttributes = FontAttributes.Bold,
                        TextColor = Color.DarkOliveGreen
                    },
                    CreateSeparator(),
                    new Grid
                    {
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = GridLength.Star },
                            new ColumnDefinition { Width = GridLength.Star }
                        },
                        Padding = new Thickness(0, 0, 0, 10),
                        Children =
                        {
                            new Label
                            {
                                TextColor = darkText,
                                FormattedText = new FormattedString
                                {
                                    Spans = { new Span { Text = "Total Harga (" }, itemCount, new Span { Text = " barang)" } }
                                }
                            },
                            totalPrice,
                            shippingTitle,
                            shippingCost
                        }
                    }
                }
            };

            // Terms
            var termsCheckBox = new CheckBox
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Color = (Color)Application.Current.Resources["Primary"]
            };
            termsCheckBox.SetBinding(CheckBox.IsCheckedProperty, "IsCheckTerm", BindingMode.TwoWay);

            var termsTap = new TapGestureRecognizer();
            termsTap.Tapped += TapGestureRecognizer_Tapped_1;

            var termsLink = new Span
            {
                Text = "syarat dan ketentuan ",
                TextColor = (Color)Application.Current.Resources["Accent"],
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Span))
            };
            termsLink.GestureRecognizers.Add(termsTap);

            var termsSection = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Padding = new Thickness(10, 0, 5, 0),
                Children =
                {
                    termsCheckBox,
                    new Label
                    {
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        TextColor = darkText,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        FormattedText = new FormattedString
                        {
                            Spans =
                            {
                                new Span { Text = "Dengan ini saya menyetujui ", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Span)) },
                                termsLink,
                                new Span { Text = "dari Contoso. ", FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Span)) }
                            }
                        }
                    }
                }
            };

            var scrollView = new ScrollView
            {
                BackgroundColor = pageBackground,
                Content = new Grid
                {
                    Children =
                    {
                        new StackLayout
                        {
                            Orientation = StackOrientation.Vertical,
                            Spacing = 6,
                            BackgroundColor = pageBackground,
                            Children =
                            {
                                cartSection,
                                orderSection,
                                summarySection,
                                termsSection,
                                new BoxView
                                {
                                    Margin = new Thickness(-10, 0, -10, 0),
                                    HeightRequest = 80,
                                    BackgroundColor = pageBackground
                                }
                            }
                        }
                    }
                }
            };

            // Footer
            var priceNotAvailable = new Label { Text = "-", TextColor = priceColor, FontAttributes = FontAttributes.Bold };
            priceNotAvailable.SetBinding(IsVisibleProperty, "PriceNotAvb");

            var subTotal = new Label { TextColor = priceColor, FontAttributes = FontAttributes.Bold };
            subTotal.SetBinding(IsVisibleProperty, new Binding("PriceNotAvb", converter: negativeBool));
            subTotal.SetBinding(Label.TextProperty, new Binding("SubTotal", converter: rupiahFormat, stringFormat: "IDR {0}"));

            var payButton = new Button
            {
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                BackgroundColor = Color.Orange,
                Text = "Bayar",
                HeightRequest = 40,
                CornerRadius = 6,
                Padding = new Thickness(20, 0, 20, 0),
                Margin = new Thickness(0, 10, 10, 0)
            };
            payButton.SetBinding(Button.CommandProperty, "OrderNow");
            payButton.SetBinding(IsEnabledProperty, new Binding("PriceNotAvb", converter: negativeBool));
            Grid.SetColumn(payButton, 1);

            var bottomSpacer = new BoxView();
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    bottomSpacer.HeightRequest = 5;
                    break;
                case Device.iOS:
                    bottomSpacer.HeightRequest = 15;
                    break;
            }

            var footer = new StackLayout
            {
                VerticalOptions = LayoutOptions.End,
                BackgroundColor = Color.White,
                Padding = new Thickness(12, 0, 12, 12),
                Spacing = 0,
                Children =
                {
                    new BoxView
                    {
                        HeightRequest = 2,
                        Color = Color.FromHex("#EEEEEE"),
                        Margin = new Thickness(-12, 0, -12, 0)
                    },
                    new Grid
                    {
                        ColumnDefinitions =
                        {
                            new ColumnDefinition { Width = GridLength.Star },
                            new ColumnDefinition { Width = GridLength.Auto }
                        },
                        Children =
                        {
                            new StackLayout
                            {
                                Spacing = 0,
                                Children =
                                {
                                    new Label
                                    {
                                        Text = "Total Tagihan",
                                        Margin = new Thickness(0, 10, 0, 0),
                                        TextColor = darkText,
                                        FontAttributes = FontAttributes.Bold
                                    },
                                    priceNotAvailable,
                                    subTotal
                                }
                            },
                            payButton
                        }
                    },
                    bottomSpacer
                }
            };

            Content = new Grid { Children = { scrollView, footer } };
        }

        private static BoxView CreateSeparator()
        {
            return new BoxView
            {
                HeightRequest = 1,
                Color = Color.FromHex("#EEEEEE"),
                Margin = new Thickness(10, 0, 10, 0)
            };
        }

        private static TapGestureRecognizer CreateTap(string commandPath)
        {
            var tap = new TapGestureRecognizer();
            tap.SetBinding(TapGestureRecognizer.CommandProperty, commandPath);
            return tap;
        }

        /// <summary>
        /// Binds to the checkbox itself rather than the BindingContext, so triggers follow the
        /// pickup checkbox directly.
        /// </summary>
        private static Binding IsCheckedOf(CheckBox checkBox)
        {
            return new Binding("IsChecked", source: checkBox);
        }

        /// <summary>
        /// The trigger compares the bound value with a string, so SendPackageMode 2 matches "2".
        /// The setter applies while the values match and is undone when they stop matching.
        /// </summary>
        private static DataTrigger CreateTrigger(Type targetType, BindingBase binding, string value, BindableProperty property, object setterValue)
        {
            var trigger = new DataTrigger(targetType) { Binding = binding, Value = value };
            trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
            return trigger;
        }
    }
}
