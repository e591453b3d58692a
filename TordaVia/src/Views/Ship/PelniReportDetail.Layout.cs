/*
 * Builds the ship ticket detail page in code, binding a scrollable ticket card to CurTransaction's
 * first booking and laying an IsBusy-driven dark overlay over it.
 */
using AiForms.Layouts;
using TordaVia.Controls;
using TordaVia.Converters;
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Ship
{
    public partial class PelniReportDetail : ContentPage
    {
        private StackLayout DepartTicket;
        private StackLayout Booker;
        private StackLayout PriceTag;
        private Label CommisionNp;
        private Label CommisionNpValue;
        private Label CommisionFsb;
        private Label CommisionFsbValue;
        private Label BusyTitle;
        private Grid Busybox;

        /// <summary>
        /// The busy overlay is added to rootGrid after the scroll view because later grid children
        /// draw on top.
        /// </summary>
        private void InitializeComponent()
        {
            var uppercase = new UppercaseConverter();
            var rupiahFormat = new RupiahFormatConverter();
            Resources = new ResourceDictionary
            {
                { "Uppercase", uppercase },
                { "RupiahFormat", rupiahFormat }
            };

            BackgroundColor = Color.FromHex("#F4F4F4");
            Title = "Detail Transaksi";
            SetValue(ViewModelLocator.AutowireViewModelProperty, true);

            var accent = (Color)Application.Current.Resources["Accent"];
            var showNp = (bool)Application.Current.Resources["ShowNp"];
            double smallSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            double mediumSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            double largeSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
            var lineColor = Color.FromHex("#EEEEEE");
            var greyText = Color.FromHex("#666666");
            var darkText = Color.FromHex("#333333");
            var mutedText = Color.FromHex("#555555");

            BoxView Divider() => new BoxView { Color = lineColor, HeightRequest = 1 };

            var rootGrid = new Grid();
            var scrollView = new ScrollView();
            var contentStack = new StackLayout();
            var departTicket = new StackLayout
            {
                Margin = new Thickness(5),
                VerticalOptions = LayoutOptions.Start,
                Spacing = 0
            };
            DepartTicket = departTicket;
            var ticketBody = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(10, 5, 10, 20)
            };

            // Ship header
            var shipNameLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Start
            };
            shipNameLabel.SetBinding(Label.TextProperty, "CurTransaction.Bookings[0].ShipName");

            var shipNumberLabel = new Label { FontSize = smallSize, TextColor = greyText };
            shipNumberLabel.SetBinding(Label.TextProperty, "CurTransaction.Bookings[0].ShipNumber");

            var classLabel = new Label { FontSize = smallSize, TextColor = greyText };
            classLabel.SetBinding(Label.TextProperty,
                new Binding("CurTransaction.Bookings[0].ClassLabel", stringFormat: " • {0}"));

            ticketBody.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                Children =
                {
                    new Image { Source = "pelni_logo.png", WidthRequest = 40, HeightRequest = 40 },
                    new StackLayout
                    {
                        VerticalOptions = LayoutOptions.Center,
                        Spacing = 0,
                        Padding = new Thickness(10),
                        Children =
                        {
                            shipNameLabel,
                            new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Spacing = 0,
                                Children = { shipNumberLabel, classLabel }
                            }
                        }
                    }
                }
            });
            ticketBody.Children.Add(Divider());
            ticketBody.Children.Add(new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 2 });

            // Status, booking code and barcode
            var statusGrid = new Grid
            {
                RowSpacing = 5,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            var statusValue = new Label { FontAttributes = FontAttributes.Bold };
            statusValue.SetBinding(Label.TextProperty, "CurTransaction.Bookings[0].Status");

            var pnrValue = new Label { FontAttributes = FontAttributes.Bold };
            pnrValue.SetBinding(Label.TextProperty, "CurTransaction.Bookings[0].Pnr");

            var barcodeImage = new Image { Scale = 1.1, HorizontalOptions = LayoutOptions.Center };
            barcodeImage.SetBinding(Image.SourceProperty, "CurTransaction.Bookings[0].BarcodeUrl");

            statusGrid.Children.Add(new Label
            {
                Text = "Status",
                FontSize = smallSize,
                HorizontalOptions = LayoutOptions.Start
            }, 0, 0);
            statusGrid.Children.Add(statusValue, 1, 0);
            statusGrid.Children.Add(new Label
            {
                Text = "Kode Booking",
                FontSize = smallSize,
                HorizontalOptions = LayoutOptions.Start
            }, 0, 1);
            statusGrid.Children.Add(pnrValue, 1, 1);
            statusGrid.Children.Add(barcodeImage, 0, 2, 2, 3);
            ticketBody.Children.Add(statusGrid);
            ticketBody.Children.Add(Divider());

            // Route
            var routeGrid = new Grid
            {
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.Center,
                ColumnSpacing = 15,
                Padding = new Thickness(0, 10, 0, 10),
                RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            var originLabel = new Label
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = mediumSize,
                TextColor = accent,
                FontAttributes = FontAttributes.Bold
            };
            originLabel.SetBinding(Label.TextProperty, "CurTransaction.Bookings[0].OriginDetail.Name");

            var destinationLabel = new Label
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
                FontSize = mediumSize,
                TextColor = accent,
                FontAttributes = FontAttributes.Bold
            };
            destinationLabel.SetBinding(Label.TextProperty, "CurTransaction.Bookings[0].DestinationDetail.Name");

            routeGrid.Children.Add(originLabel, 0, 0);
            routeGrid.Children.Add(destinationLabel, 2, 0);
            routeGrid.Children.Add(new Image
            {
                Source = "icon_chevron_right.png",
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 20,
                HeightRequest = 20
            }, 1, 0);
            ticketBody.Children.Add(routeGrid);
            ticketBody.Children.Add(Divider());

            // Passengers
            var passengerList = new RepeatableWrapLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            passengerList.SetBinding(RepeatableWrapLayout.ItemsSourceProperty, "CurTransaction.Passengers");
            passengerList.SetValue(WrapLayout.UniformColumnsProperty, 1);
            passengerList.SetValue(WrapLayout.IsSquareProperty, false);
            passengerList.SetValue(WrapLayout.SpacingProperty, 2d);

            var passengerTemplate = new DataTemplate();
            var passengerTemplateLoader = new PassengerItemTemplate();
            passengerTemplateLoader.parentValues = new object[]
            {
                passengerTemplate, passengerList, ticketBody, departTicket, contentStack, scrollView, rootGrid, this
            };
            passengerTemplateLoader.root = this;
            ((Xamarin.Forms.Internals.IDataTemplate)passengerTemplate).LoadTemplate = passengerTemplateLoader.LoadDataTemplate;
            passengerList.SetValue(RepeatableWrapLayout.ItemTemplateProperty, passengerTemplate);
            ticketBody.Children.Add(passengerList);
            ticketBody.Children.Add(Divider());

            // Departure time
            var etdLabel = new Label { TextColor = mutedText, FontSize = smallSize };
            etdLabel.SetBinding(Label.TextProperty,
                new Binding("CurTransaction.Bookings[0].Etd", stringFormat: "{0:dd MMMM yyyy HH:mm}"));
            ticketBody.Children.Add(new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    new Label { Text = "Waktu Berangkat", TextColor = darkText, FontSize = smallSize },
                    etdLabel
                }
            });
            ticketBody.Children.Add(Divider());

            // Arrival time
            var etaLabel = new Label { TextColor = mutedText, FontSize = smallSize };
            etaLabel.SetBinding(Label.TextProperty,
                new Binding("CurTransaction.Bookings[0].Eta", stringFormat: "{0:dd MMMM yyyy HH:mm}"));
            ticketBody.Children.Add(new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    new Label { Text = "Waktu Tiba", TextColor = darkText, FontSize = smallSize },
                    etaLabel
                }
            });

            // Booker
            var buyerNameLabel = new Label { FontSize = smallSize, TextColor = mutedText };
            buyerNameLabel.SetBinding(Label.TextProperty, "CurTransaction.Buyer.NameAndPhone");

            var buyerEmailLabel = new Label { FontSize = smallSize, TextColor = mutedText };
            buyerEmailLabel.SetBinding(Label.TextProperty, "CurTransaction.Buyer.Email");

            var booker = new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    new BoxView { Color = lineColor, HeightRequest = 1, Margin = new Thickness(0, 0, 0, 5) },
                    new Label { Text = "Pemesan", FontSize = smallSize },
                    buyerNameLabel,
                    buyerEmailLabel
                }
            };
            Booker = booker;
            ticketBody.Children.Add(booker);
            ticketBody.Children.Add(Divider());

            // Cost details
            var priceTag = new StackLayout { Spacing = 0 };
            PriceTag = priceTag;
            priceTag.Children.Add(new Label { Text = "Detail Biaya", FontSize = smallSize });

            var costGrid = new Grid
            {
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } }
            };

            costGrid.Children.Add(new Label
            {
                Text = "Total + Admin",
                FontSize = smallSize,
                TextColor = mutedText
            }, 0, 0);

            var commisionNp = new Label
            {
                Text = "NILAI POINT",
                FontSize = smallSize,
                TextColor = mutedText,
                IsVisible = showNp
            };
            CommisionNp = commisionNp;
            costGrid.Children.Add(commisionNp, 0, 1);

            var commisionFsb = new Label
            {
                Text = "Profit",
                FontSize = smallSize,
                TextColor = mutedText
            };
            CommisionFsb = commisionFsb;
            costGrid.Children.Add(commisionFsb, 0, 2);

            var totalValue = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                FontAttributes = FontAttributes.Bold,
                FontSize = smallSize,
                TextColor = Color.Red
            };
            totalValue.SetBinding(Label.TextProperty,
                new Binding("CurTransaction.Bookings[0].Paxpaid", converter: rupiahFormat, stringFormat: "IDR {0}"));
            costGrid.Children.Add(totalValue, 1, 0);

            var commisionNpValue = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                FontSize = smallSize,
                TextColor = mutedText,
                IsVisible = showNp
            };
            commisionNpValue.SetBinding(Label.TextProperty, "CurTransaction.Bookings[0].Commission.Np");
            CommisionNpValue = commisionNpValue;
            costGrid.Children.Add(commisionNpValue, 1, 1);

            var commisionFsbValue = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                FontSize = smallSize,
                TextColor = mutedText
            };
            commisionFsbValue.SetBinding(Label.TextProperty,
                new Binding("CurTransaction.Bookings[0].Commission.Member", converter: rupiahFormat, stringFormat: "IDR {0}"));
            CommisionFsbValue = commisionFsbValue;
            costGrid.Children.Add(commisionFsbValue, 1, 2);

            priceTag.Children.Add(costGrid);
            ticketBody.Children.Add(priceTag);

            // Download and share actions
            var downloadTap = new TapGestureRecognizer();
            downloadTap.Tapped += OnLinkTapped;
            var downloadButton = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.End,
                Children =
                {
                    new TintedImage
                    {
                        TintColor = accent,
                        Source = "ic_unduh.png",
                        WidthRequest = 20,
                        HeightRequest = 20
                    },
                    new Label
                    {
                        Text = "UNDUH TIKET",
                        VerticalOptions = LayoutOptions.End,
                        TextColor = accent,
                        FontSize = smallSize
                    }
                }
            };
            downloadButton.GestureRecognizers.Add(downloadTap);

            var shareTap = new TapGestureRecognizer();
            shareTap.Tapped += Share_Tapped;
            var shareButton = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.End,
                Children =
                {
                    new TintedImage
                    {
                        TintColor = accent,
                        Source = "ic_share.png",
                        WidthRequest = 20,
                        HeightRequest = 20
                    },
                    new Label
                    {
                        Text = "BAGIKAN",
                        VerticalOptions = LayoutOptions.End,
                        TextColor = accent,
                        FontSize = smallSize
                    }
                }
            };
            shareButton.GestureRecognizers.Add(shareTap);

            ticketBody.Children.Add(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 20,
                Children = { downloadButton, shareButton }
            });

            departTicket.Children.Add(ticketBody);
            departTicket.Children.Add(new Image { Source = "curly_border.png" });
            contentStack.Children.Add(departTicket);
            scrollView.Content = contentStack;
            rootGrid.Children.Add(scrollView);

            // Busy overlay
            var busybox = new Grid
            {
                BackgroundColor = Color.FromHex("#DF000000"),
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(200) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Star } }
            };
            busybox.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
            Busybox = busybox;

            busybox.Children.Add(new ActivityIndicator
            {
                IsRunning = true,
                Color = Color.White,
                Margin = new Thickness(10)
            }, 0, 1);

            var busyTitle = new Label
            {
                FontSize = largeSize,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center
            };
            busyTitle.SetBinding(Label.TextProperty, "LoadingTitle");
            BusyTitle = busyTitle;
            busybox.Children.Add(busyTitle, 0, 2);

            busybox.Children.Add(new Label
            {
                Text = "Mohon tunggu...",
                FontSize = mediumSize,
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Center
            }, 0, 3);

            rootGrid.Children.Add(busybox);

            Content = rootGrid;
        }
    }
}
