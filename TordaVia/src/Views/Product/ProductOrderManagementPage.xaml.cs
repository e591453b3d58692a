/*
 * Builds the order-management screen in code: a period header with two date labels, an order list
 * bound to the view model's Orders, and a bottom drawer that shows the selected order's detail.
 * Prism's ViewModelLocator autowires the view model, so every string binding path resolves against
 * it. Bound flags decide which detail sections show, and tapping the dark overlay runs
 * DismissDetailProduct. The date pickers are invisible, so transparent buttons over the date
 * columns open them. The pickers exist only after InitializeComponent, so the constructor must
 * call it before it subscribes to their events.
 */
using System;
using TordaVia.Controls;
using TordaVia.Converters;
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductOrderManagementPage : ContentPage
    {
        /// <summary>
        /// These fields are registered in the page's name scope at the end of InitializeComponent,
        /// so FindByName with these exact names resolves to them.
        /// </summary>
        private ProductOrderManagementPage thiz;
        /// <summary>
        /// Both date labels show "~" until something sets their text, and they are kept as fields
        /// and registered by name.
        /// </summary>
        private Label tglstart;
        private Label tglend;
        /// <summary>
        /// The pickers have zero size and zero opacity, so they never appear; the buttons over
        /// columns 0 and 2 open them instead.
        /// </summary>
        private DatePicker pick_start;
        private DatePicker pick_end;
        /// <summary>
        /// The drawer's Y constraint equals the parent height, so it starts just below the visible
        /// area. Its IsExpanded is bound to IsExpand, and the overlay's visibility follows it.
        /// </summary>
        private BottomDrawer bottoms;

        public ProductOrderManagementPage()
        {
            // Subscribing before this call would dereference null pickers. Both pickers share one
            // DateSelected handler.
            InitializeComponent();
            pick_start.DateSelected += Period_DateSelected;
            pick_end.DateSelected += Period_DateSelected;
        }

        private void InitializeComponent()
        {
            double smallLabel = Device.GetNamedSize(NamedSize.Small, typeof(Label));
            double microLabel = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
            double smallButton = Device.GetNamedSize(NamedSize.Small, typeof(Button));

            var toRupiah = new RupiahFormatConverter();
            Resources = new ResourceDictionary();
            Resources.Add("ToRupiah", toRupiah);
            Title = "Kelola Orderan";
            SetValue(ViewModelLocator.AutowireViewModelProperty, true);

            var filterItem = new ToolbarItem
            {
                IconImageSource = CreateGlyph("\uF232", Color.White)
            };
            filterItem.SetBinding(MenuItem.CommandProperty, "OnFilterCommand");
            ToolbarItems.Add(filterItem);

            var mainGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            // Period header
            var headerGrid = new Grid
            {
                BackgroundColor = ResourceColor("Primary"),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            var periodGrid = new Grid
            {
                RowSpacing = 0,
                Padding = new Thickness(0, 0, 10, 0),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            Grid.SetColumn(periodGrid, 1);

            tglstart = new Label
            {
                FontAttributes = FontAttributes.None,
                Opacity = 0.8,
                VerticalOptions = LayoutOptions.Center,
                Text = "~",
                TextColor = Color.White,
                FontSize = smallLabel
            };
            periodGrid.Children.Add(tglstart);

            tglend = new Label
            {
                FontAttributes = FontAttributes.None,
                Opacity = 0.8,
                VerticalOptions = LayoutOptions.Center,
                Text = "~",
                TextColor = Color.White,
                FontSize = smallLabel
            };
            Grid.SetColumn(tglend, 2);
            periodGrid.Children.Add(tglend);

            var periodSeparator = new BoxView
            {
                WidthRequest = 20,
                HeightRequest = 1,
                Color = Color.White,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRowSpan(periodSeparator, 2);
            Grid.SetColumn(periodSeparator, 1);
            periodGrid.Children.Add(periodSeparator);

            var changeStartLabel = new Label
            {
                Text = "GANTI",
                TextColor = Color.White,
                FontSize = 9,
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(changeStartLabel, 0);
            Grid.SetRow(changeStartLabel, 1);
            periodGrid.Children.Add(changeStartLabel);

            var changeEndLabel = new Label
            {
                Text = "GANTI",
                TextColor = Color.White,
                FontSize = 9,
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(changeEndLabel, 2);
            Grid.SetRow(changeEndLabel, 1);
            periodGrid.Children.Add(changeEndLabel);

            var startButton = new Button
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                HeightRequest = 10
            };
            startButton.Clicked += Button_Clicked;
            Grid.SetColumn(startButton, 0);
            Grid.SetRowSpan(startButton, 2);
            periodGrid.Children.Add(startButton);

            var endButton = new Button
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0),
                HeightRequest = 10
            };
            endButton.Clicked += Button_Clicked_1;
            Grid.SetColumn(endButton, 2);
            Grid.SetRowSpan(endButton, 2);
            periodGrid.Children.Add(endButton);

            pick_start = new DatePicker
            {
                WidthRequest = 0,
                HeightRequest = 0,
                Opacity = 0,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            periodGrid.Children.Add(pick_start);

            pick_end = new DatePicker
            {
                WidthRequest = 0,
                HeightRequest = 0,
                Opacity = 0,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            periodGrid.Children.Add(pick_end);

            headerGrid.Children.Add(periodGrid);

            var periodLabel = new Label
            {
                Margin = new Thickness(12, 0, 0, 0),
                FontSize = smallLabel,
                FontAttributes = FontAttributes.Bold,
                Opacity = 0.7,
                Text = "PERIODE:",
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(periodLabel, 0);
            Grid.SetRowSpan(periodLabel, 2);
            headerGrid.Children.Add(periodLabel);

            mainGrid.Children.Add(headerGrid);

            // Order list and detail drawer
            var relativeLayout = new RelativeLayout();
            Grid.SetRow(relativeLayout, 1);

            var orderList = new ListView { HasUnevenRows = true };
            orderList.SetBinding(ListView.ItemsSourceProperty, "Orders");
            orderList.SetBinding(ListView.IsRefreshingProperty, "IsBusy");
            var orderTemplate = new DataTemplate();
            var orderTemplateLoader = new OrderListItemTemplate
            {
                parentValues = new object[] { orderTemplate, orderList, relativeLayout, mainGrid, this },
                root = this
            };
            ((IDataTemplate)orderTemplate).LoadTemplate = orderTemplateLoader.LoadDataTemplate;
            orderList.ItemTemplate = orderTemplate;
            ((System.Collections.Generic.ICollection<View>)relativeLayout.Children).Add(orderList);

            bottoms = new BottomDrawer
            {
                Padding = new Thickness(0),
                BackgroundColor = Color.White
            };

            var overlay = new BoxView { Color = Color.FromHex("#BB000000") };
            overlay.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsExpanded", source: bottoms));
            RelativeLayout.SetHeightConstraint(overlay, Constraint.RelativeToParent(parent => parent.Height));
            RelativeLayout.SetWidthConstraint(overlay, Constraint.RelativeToParent(parent => parent.Width));
            var overlayTap = new TapGestureRecognizer();
            overlayTap.SetBinding(TapGestureRecognizer.CommandProperty, "DismissDetailProduct");
            overlay.GestureRecognizers.Add(overlayTap);
            ((System.Collections.Generic.ICollection<View>)relativeLayout.Children).Add(overlay);

            bottoms.SetBinding(BottomDrawer.IsExpandedProperty, "IsExpand");
            RelativeLayout.SetHeightConstraint(bottoms, Constraint.RelativeToParent(parent => parent.Height));
            RelativeLayout.SetWidthConstraint(bottoms, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetYConstraint(bottoms, Constraint.RelativeToParent(parent => parent.Height));

            var drawerStack = new StackLayout { Spacing = 6 };

            drawerStack.Children.Add(new BoxView
            {
                Margin = new Thickness(20, 16, 20, 5),
                BackgroundColor = Color.FromHex("#D1D6DB"),
                CornerRadius = new CornerRadius(2),
                HeightRequest = 5,
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 80
            });

            var drawerScroll = new ScrollView { Padding = new Thickness(0, 0, 0, 100) };

            var detailGrid = new Grid
            {
                Padding = new Thickness(10),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };

            var orderIdLabel = new Label
            {
                FontSize = smallLabel,
                TextColor = Color.FromHex("#AAAAAA")
            };
            orderIdLabel.SetBinding(Label.TextProperty, new Binding("OrderDetail.Id", stringFormat: "#{0}"));
            detailGrid.Children.Add(orderIdLabel);

            var createdAtLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                FontSize = smallLabel,
                TextColor = Color.FromHex("#AAAAAA")
            };
            createdAtLabel.SetBinding(Label.TextProperty, new Binding("OrderDetail.CreatedAt", stringFormat: "{0:dd/MM/yyyy HH:mm}"));
            Grid.SetColumn(createdAtLabel, 1);
            detailGrid.Children.Add(createdAtLabel);

            var statusFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.SlateGray,
                Padding = new Thickness(5),
                HasShadow = false
            };
            Grid.SetRow(statusFrame, 1);
            var statusLabel = new Label
            {
                FontSize = microLabel,
                TextColor = Color.White
            };
            statusLabel.SetBinding(Label.TextProperty, "OrderDetail.StatusUpper");
            statusFrame.Content = statusLabel;
            detailGrid.Children.Add(statusFrame);

            var totalLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.End,
                FontSize = smallLabel,
                TextColor = Color.DarkRed
            };
            totalLabel.SetBinding(Label.TextProperty, new Binding("OrderDetail.TotalPayment", converter: toRupiah, stringFormat: "IDR {0}"));
            Grid.SetRow(totalLabel, 1);
            Grid.SetColumn(totalLabel, 1);
            detailGrid.Children.Add(totalLabel);

            var detailSeparator = new BoxView
            {
                HeightRequest = 1,
                Color = Color.FromHex("#EEEEEE"),
                Margin = new Thickness(0, 5, 0, 0)
            };
            Grid.SetRow(detailSeparator, 2);
            Grid.SetColumnSpan(detailSeparator, 2);
            detailGrid.Children.Add(detailSeparator);

            var detailStack = new StackLayout { Margin = new Thickness(0, 10, 0, 0) };
            Grid.SetRow(detailStack, 3);
            Grid.SetColumnSpan(detailStack, 2);

            // Sender badges
            var senderGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            var shippedByFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0),
                Padding = new Thickness(10, 5, 10, 5),
                HasShadow = false,
                BackgroundColor = ResourceColor("Primary")
            };
            var shippedByStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            shippedByStack.Children.Add(new Image
            {
                WidthRequest = 14,
                HeightRequest = 14,
                Source = CreateGlyph("\uF48A", Color.White)
            });
            var shippedByLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = "DIKIRIM PUSAT",
                FontSize = microLabel,
                TextColor = Color.White
            };
            shippedByLabel.Triggers.Add(CreateTrigger("OrderDetail.IsSender", "1", Label.TextProperty, "DIKIRIM PUSAT"));
            shippedByLabel.Triggers.Add(CreateTrigger("OrderDetail.IsSender", "0", Label.TextProperty, "DIKIRIM MASTER"));
            shippedByStack.Children.Add(shippedByLabel);
            shippedByFrame.Content = shippedByStack;
            senderGrid.Children.Add(shippedByFrame);

            var senderFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0),
                Padding = new Thickness(10, 5, 10, 5),
                HasShadow = false,
                BackgroundColor = ResourceColor("Primary")
            };
            Grid.SetColumn(senderFrame, 1);
            var senderStack = new StackLayout { Orientation = StackOrientation.Horizontal };
            senderStack.Children.Add(new Image
            {
                WidthRequest = 14,
                HeightRequest = 14,
                Source = CreateGlyph("\uF49A", Color.White)
            });
            var senderLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = "PUSAT",
                FontSize = microLabel,
                TextColor = Color.White
            };
            senderLabel.Triggers.Add(CreateTrigger("OrderDetail.IsSender", "1", Label.TextProperty, "PUSAT"));
            senderLabel.Triggers.Add(CreateTrigger("OrderDetail.IsSender", "0", Label.TextProperty, "MASTER"));
            senderStack.Children.Add(senderLabel);
            senderFrame.Content = senderStack;
            senderGrid.Children.Add(senderFrame);

            detailStack.Children.Add(senderGrid);

            var subsidyLabel = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = "✅ subsidi boleh melebihi profit",
                FontSize = microLabel,
                TextColor = Color.FromHex("#CCCCCC")
            };
            subsidyLabel.Triggers.Add(CreateTrigger("OrderDetail.IsFsbLimit", "1", Label.TextProperty, "✅ subsidi boleh melebihi profit"));
            subsidyLabel.Triggers.Add(CreateTrigger("OrderDetail.IsFsbLimit", "0", Label.TextProperty, "❌ subsidi tidak boleh melebihi profit"));
            detailStack.Children.Add(subsidyLabel);

            var expiredLabel = new Label
            {
                IsVisible = false,
                FontSize = smallLabel,
                TextColor = Color.FromHex("#333333")
            };
            expiredLabel.SetBinding(Label.TextProperty, new Binding("OrderDetail.Expired", stringFormat: "Bayar: {0:dd/MM/yyyy HH:mm}"));
            expiredLabel.Triggers.Add(CreateTrigger("OrderDetail.Status", "process-payment", VisualElement.IsVisibleProperty, true));
            detailStack.Children.Add(expiredLabel);

            var cancelButton = CreateAccentButton("CANCEL TRANSASI", "CancelOrderCommand", smallButton, LayoutOptions.CenterAndExpand);
            cancelButton.SetBinding(VisualElement.IsVisibleProperty, "IsAllowToCancel");
            detailStack.Children.Add(cancelButton);

            // Ordered items
            detailStack.Children.Add(CreateSectionLabel("• DAFTAR PESANAN"));

            var itemsStack = new StackLayout();
            itemsStack.SetBinding(BindableLayout.ItemsSourceProperty, "OrderDetail.OrderDetails");
            var itemTemplate = new DataTemplate();
            var itemTemplateLoader = new OrderDetailItemTemplate
            {
                parentValues = new object[] { itemTemplate, itemsStack, detailStack, detailGrid, drawerScroll, drawerStack, bottoms, relativeLayout, mainGrid, this },
                root = this
            };
            ((IDataTemplate)itemTemplate).LoadTemplate = itemTemplateLoader.LoadDataTemplate;
            BindableLayout.SetItemTemplate(itemsStack, itemTemplate);
            detailStack.Children.Add(itemsStack);

            // Buyer
            detailStack.Children.Add(CreateSectionLabel("• PEMESAN"));

            var buyerGrid = new Grid
            {
                RowSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var buyerNameLabel = new Label
            {
                TextColor = Color.FromHex("#333333"),
                FontSize = smallLabel
            };
            buyerNameLabel.SetBinding(Label.TextProperty, "OrderDetail.Address.Name");
            buyerGrid.Children.Add(buyerNameLabel);

            var buyerPhoneLabel = new Label
            {
                TextColor = Color.FromHex("#333333"),
                FontSize = smallLabel
            };
            buyerPhoneLabel.SetBinding(Label.TextProperty, "OrderDetail.Address.Phone");
            Grid.SetRow(buyerPhoneLabel, 1);
            buyerGrid.Children.Add(buyerPhoneLabel);

            var contactStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal
            };
            Grid.SetRowSpan(contactStack, 2);
            Grid.SetColumn(contactStack, 1);

            var firstContactButton = CreateRoundIconButton("TellBuyer", "\uF3F2", LayoutOptions.CenterAndExpand);
            firstContactButton.CommandParameter = "1";
            contactStack.Children.Add(firstContactButton);

            var secondContactButton = CreateRoundIconButton("TellBuyer", "\uF5A3", LayoutOptions.CenterAndExpand);
            secondContactButton.CommandParameter = "2";
            contactStack.Children.Add(secondContactButton);

            buyerGrid.Children.Add(contactStack);
            detailStack.Children.Add(buyerGrid);

            // Shipping address
            detailStack.Children.Add(CreateSectionLabel("• ALAMAT PENGIRIMAN"));

            var addressGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            var addressStack = new StackLayout { Spacing = 0 };
            var addressLabel = new Label
            {
                FontSize = smallLabel,
                TextColor = Color.FromHex("#555555")
            };
            addressLabel.SetBinding(Label.TextProperty, "OrderDetail.Address.SuperDetail");
            addressStack.Children.Add(addressLabel);
            addressGrid.Children.Add(addressStack);

            var mapButton = CreateRoundIconButton("OnViewAddressOnMap", "旅", LayoutOptions.Center);
            Grid.SetColumn(mapButton, 1);
            addressGrid.Children.Add(mapButton);

            detailStack.Children.Add(addressGrid);

            // Courier
            var expeditionLabel = CreateSectionLabel("• EKSPEDISI PENGIRIMAN");
            expeditionLabel.SetBinding(VisualElement.IsVisibleProperty, "ExpeditionSectionVisible");
            detailStack.Children.Add(expeditionLabel);

            var waybillGrid = new Grid
            {
                RowSpacing = 5,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            waybillGrid.SetBinding(VisualElement.IsVisibleProperty, "IsAwbAvailable");

            var courierLabel = new Label
            {
                FontSize = smallLabel,
                TextColor = Color.FromHex("#555555"),
                MaxLines = 1,
                LineBreakMode = LineBreakMode.MiddleTruncation
            };
            courierLabel.SetBinding(Label.TextProperty, "OrderDetail.Kurir.Expedition");
            waybillGrid.Children.Add(courierLabel);

            var waybillLabel = new Label
            {
                FontSize = smallLabel,
                TextColor = Color.FromHex("#555555"),
                HorizontalOptions = LayoutOptions.End
            };
            waybillLabel.SetBinding(Label.TextProperty, "OrderDetail.Awb");
            Grid.SetColumn(waybillLabel, 1);
            waybillGrid.Children.Add(waybillLabel);

            detailStack.Children.Add(waybillGrid);

            var trackingGrid = new Grid
            {
                RowSpacing = 5,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(0) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };
            trackingGrid.SetBinding(VisualElement.IsVisibleProperty, "HasTrackingAvb");

            var trackingDateLabel = new Label
            {
                FontSize = smallLabel,
                VerticalOptions = LayoutOptions.Center,
                TextColor = Color.FromHex("#555555")
            };
            trackingDateLabel.SetBinding(Label.TextProperty, "OrderDetail.Tracking.WaybillDateTime");
            Grid.SetRow(trackingDateLabel, 1);
            trackingGrid.Children.Add(trackingDateLabel);

            var trackingStatusFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.End,
                HasShadow = false,
                BackgroundColor = Color.LightSlateGray,
                Padding = new Thickness(10, 5, 10, 5)
            };
            Grid.SetRow(trackingStatusFrame, 1);
            Grid.SetColumn(trackingStatusFrame, 1);
            var trackingStatusLabel = new Label
            {
                FontSize = microLabel,
                TextColor = Color.White
            };
            trackingStatusLabel.SetBinding(Label.TextProperty, "OrderDetail.Tracking.Status");
            trackingStatusFrame.Content = trackingStatusLabel;
            trackingGrid.Children.Add(trackingStatusFrame);

            var trackButton = CreateAccentButton("LACAK PAKET", "GotoTrackingPage", smallButton, LayoutOptions.Center);
            trackButton.Margin = new Thickness(0, 15, 0, 0);
            Grid.SetColumnSpan(trackButton, 2);
            Grid.SetRow(trackButton, 2);
            trackingGrid.Children.Add(trackButton);

            detailStack.Children.Add(trackingGrid);

            detailStack.Children.Add(CreateNoteLabel("Diperlukan beberapa jam untuk mendapatkan data pengiriman dari ekspedisi.", "ResiSentButNoData", microLabel));
            detailStack.Children.Add(CreateNoteLabel("Riwayat pengiriman belum tersedia, silahkan input nomor resi terlebih dahulu.", "IsAvbToInputResi", microLabel));
            detailStack.Children.Add(CreateNoteLabel("Pengiriman ditangani oleh pusat.", "IsAvbToInputResiButNotSender", microLabel));

            var inputWaybillButton = CreateAccentButton("INPUT RESI", "InputResiCommand", smallButton, LayoutOptions.CenterAndExpand);
            inputWaybillButton.SetBinding(VisualElement.IsVisibleProperty, "IsAvbToInputResi");
            detailStack.Children.Add(inputWaybillButton);

            detailStack.Children.Add(new BoxView
            {
                HeightRequest = 150,
                Color = Color.Transparent
            });

            detailGrid.Children.Add(detailStack);
            drawerScroll.Content = detailGrid;
            drawerStack.Children.Add(drawerScroll);
            bottoms.Content = drawerStack;
            ((System.Collections.Generic.ICollection<View>)relativeLayout.Children).Add(bottoms);

            mainGrid.Children.Add(relativeLayout);

            thiz = this;
            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("thiz", thiz);
            nameScope.RegisterName("tglstart", tglstart);
            nameScope.RegisterName("tglend", tglend);
            nameScope.RegisterName("pick_start", pick_start);
            nameScope.RegisterName("pick_end", pick_end);
            nameScope.RegisterName("bottoms", bottoms);

            Content = mainGrid;
        }

        private static Color ResourceColor(string key)
        {
            // Throws if the key is missing from the application resources or the entry is not a
            // Color.
            return (Color)Application.Current.Resources[key];
        }

        private static ImageSource CreateGlyph(string glyph, Color color)
        {
            // Glyphs render only if a font registered under the alias "Mi" is available on the
            // platform.
            return new FontImageSource
            {
                FontFamily = "Mi",
                Glyph = glyph,
                Color = color
            };
        }

        /// <summary>
        /// The trigger fires only when the bound value equals the given value, so callers pass "1",
        /// "0" or a status string to match what the view model exposes. Triggers built here are
        /// typed for Label only.
        /// </summary>
        private static DataTrigger CreateTrigger(string path, string value, BindableProperty property, object setterValue)
        {
            var trigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding(path),
                Value = value
            };
            // Each trigger carries one setter. When the bound value stops matching, the setter is
            // undone and the label's own Text returns. For example, an IsSender value other than
            // "1" or "0" leaves "DIKIRIM PUSAT".
            trigger.Setters.Add(new Setter { Property = property, Value = setterValue });
            return trigger;
        }

        private static Label CreateSectionLabel(string text)
        {
            return new Label
            {
                Text = text,
                Margin = new Thickness(0, 10, 0, 0),
                TextColor = Color.DarkSlateBlue,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };
        }

        private static Label CreateNoteLabel(string text, string visiblePath, double fontSize)
        {
            var label = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(40, 0, 40, 0),
                Text = text,
                FontSize = fontSize,
                TextColor = Color.FromHex("#AAAAAA")
            };
            // The same path can drive other views: IsAvbToInputResi also shows the INPUT RESI
            // button, so that note and the button appear together.
            label.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            return label;
        }

        private static Button CreateAccentButton(string text, string commandPath, double fontSize, LayoutOptions horizontalOptions)
        {
            // The Accent color is read when the button is built, so that application resource must
            // exist before the page is constructed.
            var button = new Button
            {
                HeightRequest = 30,
                Text = text,
                FontSize = fontSize,
                Padding = new Thickness(20, 5, 20, 5),
                BackgroundColor = ResourceColor("Accent"),
                HorizontalOptions = horizontalOptions,
                TextColor = Color.White
            };
            button.SetBinding(Button.CommandProperty, commandPath);
            return button;
        }

        private static ImageButton CreateRoundIconButton(string commandPath, string glyph, LayoutOptions verticalOptions)
        {
            // A CornerRadius of 15 is half the 30-unit size, so the button draws as a circle.
            var button = new ImageButton
            {
                VerticalOptions = verticalOptions,
                Padding = new Thickness(5),
                WidthRequest = 30,
                HeightRequest = 30,
                CornerRadius = 15,
                Source = CreateGlyph(glyph, Color.FromHex("#555555")),
                BackgroundColor = Color.FromHex("#EEEEEE")
            };
            // Callers set the command parameter after this returns, for example "1" or "2" for the
            // two TellBuyer buttons.
            button.SetBinding(ImageButton.CommandProperty, commandPath);
            return button;
        }

        /// <summary>
        /// Both date pickers are zero-sized and transparent, so this button stands in for them: it
        /// enables and focuses the start picker to open its dialog. The end picker is hidden and
        /// disabled first so only one picker holds focus.
        /// </summary>
        private void Button_Clicked(object sender, EventArgs e)
        {
            // The end picker is turned off before the start picker is enabled, so only one picker
            // can take focus.
            pick_end.IsVisible = false;
            pick_end.IsEnabled = false;
            pick_start.IsVisible = true;
            pick_start.IsEnabled = true;
            pick_start.Focus();
        }

        /// <summary>
        /// Mirror of the start handler: only the end picker is left enabled before it takes focus.
        /// </summary>
        private void Button_Clicked_1(object sender, EventArgs e)
        {
            // The same steps in reverse order: the start picker is turned off before the end
            // picker takes focus.
            pick_end.IsVisible = true;
            pick_end.IsEnabled = true;
            pick_start.IsVisible = false;
            pick_start.IsEnabled = false;
            pick_end.Focus();
        }

    }
}
