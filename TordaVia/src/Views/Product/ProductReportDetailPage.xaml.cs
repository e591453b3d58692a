/*
 * Builds the transaction detail page in code, binding its controls to the Prism-autowired view
 * model.
 */
using System;
using AiForms.Layouts;
using TordaVia.Controls;
using TordaVia.Converters;
using Prism.Mvvm;
using Xamarin.Forms;

namespace TordaVia.Views.Product
{
	public partial class ProductReportDetailPage : ContentPage
	{
		/// <summary>
		/// Product rows are built by ProductItemTemplate, which receives the page's containers
		/// through parentValues.
		/// </summary>
		private void InitializeComponent()
		{
			var rupiahFormat = new RupiahFormatConverter();
			var nullBool = new NullToBooleanConverter();
			var negativeBoolean = new NegativeBooleanConverter();
			Resources = new ResourceDictionary
			{
				{ "RupiahFormat", rupiahFormat },
				{ "NullBool", nullBool },
				{ "TextToColor", new TextToColorConverter() },
				{ "NegativeBoolean", negativeBoolean }
			};

			Title = "Detail Transaksi";
			ViewModelLocator.SetAutowireViewModel(this, true);
			BackgroundColor = Color.FromHex("#F4F4F4");
			NavigationPage.SetBackButtonTitle(this, "");

			var primary = (Color)Application.Current.Resources["Primary"];
			var accent = (Color)Application.Current.Resources["Accent"];

			double micro = Device.GetNamedSize(NamedSize.Micro, typeof(Label));
			double small = Device.GetNamedSize(NamedSize.Small, typeof(Label));
			double medium = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
			double large = Device.GetNamedSize(NamedSize.Large, typeof(Label));

			var textDark = Color.FromHex("#333333");
			var textDarker = Color.FromHex("#222222");
			var textGrey = Color.FromHex("#444444");
			var textMuted = Color.FromHex("#777777");
			var textLink = Color.FromHex("#64A0B0");

			var shareItem = new ToolbarItem
			{
				Icon = "ic_share.png",
				Order = ToolbarItemOrder.Primary,
				Text = "Share"
			};
			shareItem.Clicked += Share_Clicked;
			shareItem.SetBinding(MenuItem.CommandProperty, "ShareAction");
			ToolbarItems.Add(shareItem);

			var rootGrid = new Grid();

			scrolroot = new ScrollView { Padding = new Thickness(0, 0, 0, 30) };
			RootContainer = new StackLayout { Padding = new Thickness(5, 0, 5, 0), Spacing = 0 };

			var content = new StackLayout
			{
				Padding = new Thickness(10, 25, 10, 30),
				BackgroundColor = Color.White,
				Spacing = 0,
				VerticalOptions = LayoutOptions.Start
			};

			var logo = new TintedImage
			{
				HeightRequest = 80,
				Source = "sap_logo_white_medium.png",
				WidthRequest = 150
			};
			logo.SetValue(TintedImage.TintColorProperty, Color.FromHex("#555555"));
			content.Children.Add(logo);

			var holdFrame = new Frame
			{
				HasShadow = false,
				Margin = new Thickness(0, 10, 0, 0),
				BackgroundColor = Color.FromHex("#FFB8B3"),
				Padding = new Thickness(12, 5, 12, 5)
			};
			holdFrame.SetBinding(VisualElement.IsVisibleProperty, "IsOrderHold");
			var holdStack = new StackLayout();
			holdStack.Children.Add(new Label
			{
				Text = "Upgrade akun Anda bermasalah, silahkan isi kembali data dibawah ini.",
				TextColor = textGrey,
				FontSize = small
			});
			var fillDataLabel = new Label
			{
				Text = "ISI DATA >>",
				FontSize = small,
				FontAttributes = FontAttributes.Bold,
				TextColor = primary
			};
			var fillDataTap = new TapGestureRecognizer();
			fillDataTap.Tapped += TapGestureRecognizer_Tapped;
			fillDataLabel.GestureRecognizers.Add(fillDataTap);
			holdStack.Children.Add(fillDataLabel);
			holdFrame.Content = holdStack;
			content.Children.Add(holdFrame);

			content.Children.Add(new Label
			{
				Margin = new Thickness(0, 20, 0, 0),
				FontSize = small,
				LineBreakMode = LineBreakMode.TailTruncation,
				Text = "ID Transaksi",
				TextColor = textDark
			});
			var orderIdLabel = new Label { FontAttributes = FontAttributes.Bold, TextColor = textDark };
			orderIdLabel.SetBinding(Label.TextProperty, "OrderDetail.Id");
			content.Children.Add(orderIdLabel);

			content.Children.Add(new Label
			{
				Margin = new Thickness(0, 10, 0, 0),
				LineBreakMode = LineBreakMode.TailTruncation,
				Text = "Tanggal Transaksi",
				FontSize = small,
				TextColor = textDark
			});
			var orderDateLabel = new Label
			{
				FontAttributes = FontAttributes.Bold,
				LineBreakMode = LineBreakMode.TailTruncation,
				TextColor = textDark
			};
			orderDateLabel.SetBinding(Label.TextProperty, new Binding("OrderDetail.CreatedAt", stringFormat: "{0:ddd dd MMM yyyy HH:mm}"));
			content.Children.Add(orderDateLabel);

			var deadlineLabel = new Label
			{
				Text = "",
				TextColor = textDark,
				Margin = new Thickness(0, 10, 0, 0)
			};
			deadlineLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowActionButton");
			var deadlineText = new FormattedString();
			deadlineText.Spans.Add(new Span { Text = "Batas Pembayaran \n", FontAttributes = FontAttributes.Bold });
			var timeLeftSpan = new Span { TextColor = Color.IndianRed, FontAttributes = FontAttributes.Bold };
			timeLeftSpan.SetBinding(Span.TextProperty, "TimeLeft");
			deadlineText.Spans.Add(timeLeftSpan);
			deadlineLabel.FormattedText = deadlineText;
			content.Children.Add(deadlineLabel);

			var awbStack = new StackLayout { Spacing = 0 };
			awbStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("OrderDetail.Awb", converter: nullBool));
			var awbTitle = new Label
			{
				Margin = new Thickness(0, 10, 0, 0),
				FontSize = small,
				LineBreakMode = LineBreakMode.TailTruncation,
				Text = "Nomor Resi",
				TextColor = textDark
			};
			awbTitle.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPickup", converter: negativeBoolean));
			awbStack.Children.Add(awbTitle);
			var awbLabel = new Label
			{
				FontAttributes = FontAttributes.Bold,
				LineBreakMode = LineBreakMode.TailTruncation,
				TextColor = textDark
			};
			awbLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPickup", converter: negativeBoolean));
			awbLabel.SetBinding(Label.TextProperty, "OrderDetail.Awb");
			awbStack.Children.Add(awbLabel);
			content.Children.Add(awbStack);

			var statusGrid = new Grid
			{
				Margin = new Thickness(0, 10, 0, 0),
				ColumnSpacing = 0,
				RowSpacing = 0
			};
			statusGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			statusGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			var statusTitle = new Label
			{
				FontSize = small,
				LineBreakMode = LineBreakMode.TailTruncation,
				Text = "Status Pengiriman",
				TextColor = textDark
			};
			var statusTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("IsPickup"), Value = "True" };
			statusTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Status Order" });
			statusTitle.Triggers.Add(statusTrigger);
			statusGrid.Children.Add(statusTitle);
			var packageStatusLabel = new Label { FontAttributes = FontAttributes.Bold, TextColor = textDark };
			Grid.SetRow(packageStatusLabel, 1);
			packageStatusLabel.SetBinding(Label.TextProperty, "PackageStatus");
			statusGrid.Children.Add(packageStatusLabel);
			var trackLabel = new Label
			{
				FontAttributes = FontAttributes.Bold,
				Text = "LACAK",
				TextColor = accent,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetRowSpan(trackLabel, 2);
			Grid.SetColumn(trackLabel, 1);
			trackLabel.SetBinding(VisualElement.IsVisibleProperty, "IsTrackingAvailable");
			var trackTap = new TapGestureRecognizer();
			trackTap.SetBinding(TapGestureRecognizer.CommandProperty, "GotoTracking");
			trackLabel.GestureRecognizers.Add(trackTap);
			statusGrid.Children.Add(trackLabel);
			content.Children.Add(statusGrid);

			var statusLabel = new Label
			{
				Margin = new Thickness(0, 0, 0, 10),
				FontSize = small,
				FontAttributes = FontAttributes.Bold,
				TextColor = Color.FromHex("#555555")
			};
			statusLabel.SetBinding(Label.TextProperty, new Binding("OrderDetail.StatusLabel", stringFormat: "{0}"));
			content.Children.Add(statusLabel);

			var paymentFrame = new Frame
			{
				Margin = new Thickness(10),
				BackgroundColor = Color.FromHex("#C9F3FF"),
				BorderColor = textLink,
				HasShadow = false
			};
			paymentFrame.SetBinding(VisualElement.IsVisibleProperty, "IsWaitingPayment");
			var paymentStack = new StackLayout { Spacing = 0 };
			paymentStack.Children.Add(new Label
			{
				Margin = new Thickness(0, 0, 0, 10),
				Text = "Tuntaskan pembayaran untuk transaksi ini.",
				TextColor = textDarker
			});
			paymentStack.Children.Add(new Label
			{
				FontAttributes = FontAttributes.Bold,
				Text = "Metode Pembayaran",
				TextColor = textDarker
			});
			var paymentNameLabel = new Label { TextColor = textDarker };
			paymentNameLabel.SetBinding(Label.TextProperty, "CurrentPayment.Name");
			paymentStack.Children.Add(paymentNameLabel);

			var adminFeeStack = new StackLayout { Margin = new Thickness(0, 10, 0, 0), Spacing = 0 };
			adminFeeStack.SetBinding(VisualElement.IsVisibleProperty, "IsHasAdminFee");
			adminFeeStack.Children.Add(new Label
			{
				FontAttributes = FontAttributes.Bold,
				Text = "Biaya Admin",
				TextColor = textDarker
			});
			var adminFeeLabel = new Label { TextColor = textDarker };
			adminFeeLabel.SetBinding(Label.TextProperty, new Binding("CurrentPayment.Admin", converter: rupiahFormat, stringFormat: "IDR {0}"));
			adminFeeStack.Children.Add(adminFeeLabel);
			paymentStack.Children.Add(adminFeeStack);

			paymentStack.Children.Add(new Label
			{
				Margin = new Thickness(0, 10, 0, 0),
				FontAttributes = FontAttributes.Bold,
				Text = "Total Bayar",
				TextColor = textDarker
			});
			var totalPaymentLabel = new LabelCopyable { TextColor = accent };
			totalPaymentLabel.SetValue(LabelCopyable.CopyAsNumberProperty, true);
			totalPaymentLabel.SetBinding(LabelCopyable.TextProperty, new Binding("CurrentPayment.TotalPayment", converter: rupiahFormat, stringFormat: "IDR {0}"));
			paymentStack.Children.Add(totalPaymentLabel);

			var vaStack = new StackLayout { Spacing = 0 };
			vaStack.SetBinding(VisualElement.IsVisibleProperty, "IsVaMethod");
			vaStack.Children.Add(new Label
			{
				Margin = new Thickness(0, 10, 0, 0),
				FontAttributes = FontAttributes.Bold,
				Text = "No. VA",
				TextColor = textDarker
			});
			var vaNumberLabel = new LabelCopyable { TextColor = accent };
			vaNumberLabel.SetValue(LabelCopyable.CopyAsNumberProperty, true);
			vaNumberLabel.SetBinding(LabelCopyable.TextProperty, "CurrentPayment.PaymentCode");
			vaStack.Children.Add(vaNumberLabel);
			paymentStack.Children.Add(vaStack);

			var transferStack = new StackLayout { Spacing = 0 };
			transferStack.SetBinding(VisualElement.IsVisibleProperty, "ShowTfPayment");
			transferStack.Children.Add(new Label
			{
				Margin = new Thickness(0, 10, 0, 0),
				FontAttributes = FontAttributes.Bold,
				Text = "No. Rekening",
				TextColor = textDarker
			});
			var bankNumberLabel = new LabelCopyable { TextColor = accent };
			bankNumberLabel.SetValue(LabelCopyable.CopyAsNumberProperty, true);
			bankNumberLabel.SetBinding(LabelCopyable.TextProperty, "CurrentPayment.Bank.Number");
			transferStack.Children.Add(bankNumberLabel);
			transferStack.Children.Add(new Label
			{
				Margin = new Thickness(0, 10, 0, 0),
				FontAttributes = FontAttributes.Bold,
				Text = "Atas Nama",
				TextColor = textDarker
			});
			var bankOwnerLabel = new Label { TextColor = textDarker };
			bankOwnerLabel.SetBinding(Label.TextProperty, "CurrentPayment.Bank.OwnerName");
			transferStack.Children.Add(bankOwnerLabel);
			paymentStack.Children.Add(transferStack);

			var paymentCodeTitle = new Label
			{
				Margin = new Thickness(0, 10, 0, 0),
				FontAttributes = FontAttributes.Bold,
				Text = "Kode Bayar",
				TextColor = textDarker
			};
			paymentCodeTitle.SetBinding(VisualElement.IsVisibleProperty, "CurrentPayment.IsAlfamart");
			paymentStack.Children.Add(paymentCodeTitle);
			var paymentCodeLabel = new Label { FontSize = large, TextColor = Color.Red };
			paymentCodeLabel.SetBinding(VisualElement.IsVisibleProperty, "CurrentPayment.IsAlfamart");
			paymentCodeLabel.SetBinding(Label.TextProperty, "CurrentPayment.PaymentCode");
			paymentStack.Children.Add(paymentCodeLabel);

			var payTutorialLabel = new Label
			{
				Margin = new Thickness(0, 10, 0, 0),
				FontSize = micro,
				HorizontalOptions = LayoutOptions.End,
				HorizontalTextAlignment = TextAlignment.End,
				Text = "LIHAT CARA BAYAR >",
				TextColor = textLink
			};
			payTutorialLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowTfPayment", converter: negativeBoolean));
			var payTutorialTap = new TapGestureRecognizer();
			payTutorialTap.Tapped += ViewPayTuts;
			payTutorialLabel.GestureRecognizers.Add(payTutorialTap);
			paymentStack.Children.Add(payTutorialLabel);
			paymentFrame.Content = paymentStack;
			content.Children.Add(paymentFrame);

			content.Children.Add(new BoxView { HeightRequest = 1, Color = Color.FromHex("#CCCCCC") });

			var productList = new RepeatableWrapLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				IsVisible = true
			};
			productList.SetValue(WrapLayout.IsSquareProperty, false);
			productList.SetBinding(RepeatableWrapLayout.ItemTapCommandProperty, "GotoProductDetail");
			productList.SetBinding(RepeatableWrapLayout.ItemsSourceProperty, "OrderDetail.OrderDetails");
			productList.SetValue(WrapLayout.SpacingProperty, 5d);
			productList.SetValue(WrapLayout.UniformColumnsProperty, 1);
			var itemTemplate = new DataTemplate();
			var itemTemplateLoader = new ProductItemTemplate
			{
				parentValues = new object[] { itemTemplate, productList, content, RootContainer, scrolroot, rootGrid, this },
				root = this
			};
			((Xamarin.Forms.Internals.IDataTemplate)itemTemplate).LoadTemplate = itemTemplateLoader.LoadDataTemplate;
			productList.SetValue(RepeatableWrapLayout.ItemTemplateProperty, itemTemplate);
			content.Children.Add(productList);

			PriceTotal = new Grid { RowSpacing = 0 };
			PriceTotal.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			PriceTotal.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			PriceTotal.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			PriceTotal.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			PriceTotal.Children.Add(new Label
			{
				Margin = new Thickness(10),
				FontAttributes = FontAttributes.Bold,
				LineBreakMode = LineBreakMode.TailTruncation,
				Text = "TOTAL HARGA",
				TextColor = textDark
			});
			var productCountLabel = new Label
			{
				Margin = new Thickness(10, -10, 10, 2),
				FontSize = micro,
				TextColor = textMuted
			};
			Grid.SetRow(productCountLabel, 1);
			productCountLabel.SetBinding(Label.TextProperty, new Binding("ProductCount", stringFormat: "{0} barang"));
			PriceTotal.Children.Add(productCountLabel);
			var totalPriceLabel = new Label
			{
				Margin = new Thickness(10),
				HorizontalOptions = LayoutOptions.End,
				TextColor = Color.Red,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			Grid.SetRowSpan(totalPriceLabel, 2);
			Grid.SetColumn(totalPriceLabel, 1);
			totalPriceLabel.SetBinding(Label.TextProperty, new Binding("TotalProductPrice", converter: rupiahFormat, stringFormat: "IDR {0}"));
			PriceTotal.Children.Add(totalPriceLabel);
			content.Children.Add(PriceTotal);

			PriceCargo = new Grid { RowSpacing = 0 };
			PriceCargo.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPickup", converter: negativeBoolean));
			PriceCargo.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			PriceCargo.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			PriceCargo.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			PriceCargo.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			PriceCargo.Children.Add(new Label
			{
				Margin = new Thickness(10),
				FontAttributes = FontAttributes.Bold,
				LineBreakMode = LineBreakMode.TailTruncation,
				Text = "ONGKOS KIRIM",
				TextColor = textDark
			});
			var courierLabel = new Label
			{
				Margin = new Thickness(10, -10, 10, 2),
				FontSize = micro,
				LineBreakMode = LineBreakMode.TailTruncation,
				TextColor = textMuted
			};
			Grid.SetRow(courierLabel, 1);
			courierLabel.SetBinding(Label.TextProperty, "OrderDetail.OrderDetails[0].CourierLabel");
			PriceCargo.Children.Add(courierLabel);
			var courierCostLabel = new Label
			{
				Margin = new Thickness(10),
				HorizontalOptions = LayoutOptions.End,
				TextColor = Color.Red,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			Grid.SetRowSpan(courierCostLabel, 2);
			Grid.SetColumn(courierCostLabel, 1);
			courierCostLabel.SetBinding(Label.TextProperty, new Binding("OrderDetail.OrderDetails[0].CourierCost", converter: rupiahFormat, stringFormat: "IDR {0}"));
			PriceCargo.Children.Add(courierCostLabel);
			content.Children.Add(PriceCargo);

			PriceSubtotal = new Grid { RowSpacing = 0 };
			PriceSubtotal.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			PriceSubtotal.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			PriceSubtotal.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			PriceSubtotal.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			var commissionTitle = new Label
			{
				Margin = new Thickness(10),
				FontAttributes = FontAttributes.Bold,
				FontSize = small,
				Text = "Komisi Anda",
				TextColor = textDark
			};
			commissionTitle.SetBinding(VisualElement.IsVisibleProperty, "IshasCommission");
			PriceSubtotal.Children.Add(commissionTitle);
			var commissionLabel = new Label
			{
				Margin = new Thickness(10),
				FontAttributes = FontAttributes.Bold,
				FontSize = small,
				HorizontalOptions = LayoutOptions.End,
				TextColor = Color.Red,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			Grid.SetRowSpan(commissionLabel, 2);
			Grid.SetColumn(commissionLabel, 1);
			commissionLabel.SetBinding(VisualElement.IsVisibleProperty, "IshasCommission");
			commissionLabel.SetBinding(Label.TextProperty, new Binding("OrderDetail.Payment.Commission", converter: rupiahFormat, stringFormat: "IDR {0}"));
			PriceSubtotal.Children.Add(commissionLabel);
			var subtotalTitle = new Label
			{
				Margin = new Thickness(10),
				FontAttributes = FontAttributes.Bold,
				Text = "SUBTOTAL",
				TextColor = textDark
			};
			Grid.SetRow(subtotalTitle, 1);
			PriceSubtotal.Children.Add(subtotalTitle);
			var subtotalLabel = new Label
			{
				Margin = new Thickness(10),
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.End,
				TextColor = Color.Red,
				VerticalOptions = LayoutOptions.Center,
				VerticalTextAlignment = TextAlignment.Center
			};
			Grid.SetRow(subtotalLabel, 1);
			Grid.SetRowSpan(subtotalLabel, 2);
			Grid.SetColumn(subtotalLabel, 1);
			subtotalLabel.SetBinding(Label.TextProperty, new Binding("OrderDetail.TotalPayment", converter: rupiahFormat, stringFormat: "IDR {0}"));
			PriceSubtotal.Children.Add(subtotalLabel);
			content.Children.Add(PriceSubtotal);

			content.Children.Add(new BoxView { HeightRequest = 1, Color = Color.FromHex("#EEEEEE") });

			var addressTitle = new Label
			{
				Margin = new Thickness(0, 20, 0, 0),
				FontAttributes = FontAttributes.Bold,
				LineBreakMode = LineBreakMode.TailTruncation,
				Text = "Alamat Penerima",
				TextColor = textDark
			};
			var addressTrigger = new DataTrigger(typeof(Label)) { Binding = new Binding("IsPickup"), Value = "True" };
			addressTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Alamat Pengambilan" });
			addressTitle.Triggers.Add(addressTrigger);
			content.Children.Add(addressTitle);
			var addressNameLabel = new Label { TextColor = textGrey };
			addressNameLabel.SetBinding(Label.TextProperty, "OrderDetail.Address.Name");
			content.Children.Add(addressNameLabel);
			var addressDetailLabel = new Label { TextColor = textGrey };
			addressDetailLabel.SetBinding(Label.TextProperty, "OrderDetail.Address.DetailAddr");
			content.Children.Add(addressDetailLabel);
			RootContainer.Children.Add(content);

			var actionGrid = new Grid
			{
				Padding = new Thickness(10),
				BackgroundColor = Color.White,
				VerticalOptions = LayoutOptions.End
			};
			actionGrid.SetBinding(VisualElement.IsVisibleProperty, "ShowActionButton");
			actionGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			var continueButton = new Button
			{
				Padding = new Thickness(10, 0, 10, 0),
				BackgroundColor = accent,
				Text = "LANJUT PEMBAYARAN",
				TextColor = Color.White
			};
			Grid.SetColumn(continueButton, 0);
			continueButton.SetBinding(Button.CommandProperty, "OnContinuePayment");
			continueButton.SetBinding(VisualElement.IsVisibleProperty, "IsAllowSelectPayment");
			actionGrid.Children.Add(continueButton);
			var changePaymentButton = new Button
			{
				Padding = new Thickness(10, 0, 10, 0),
				BackgroundColor = Color.Red,
				Text = "GANTI METODE PEMBAYARAN",
				TextColor = Color.White
			};
			Grid.SetColumn(changePaymentButton, 0);
			changePaymentButton.SetBinding(Button.CommandProperty, "OnChangePayment");
			changePaymentButton.SetBinding(VisualElement.IsVisibleProperty, "IsWaitingPayment");
			actionGrid.Children.Add(changePaymentButton);
			var cancelButton = new Button
			{
				Padding = new Thickness(10, 0, 10, 0),
				BackgroundColor = Color.Red,
				Text = "CANCEL",
				TextColor = Color.White
			};
			Grid.SetColumn(cancelButton, 1);
			cancelButton.SetBinding(Button.CommandProperty, "OnCancelOrder");
			cancelButton.SetBinding(VisualElement.IsVisibleProperty, "IsAllowSelectPayment");
			actionGrid.Children.Add(cancelButton);
			RootContainer.Children.Add(actionGrid);

			RootContainer.Children.Add(new Image
			{
				Margin = new Thickness(0, -1, 0, 0),
				Aspect = Aspect.Fill,
				Source = "curly_border.png"
			});

			errform = new StackLayout
			{
				Margin = new Thickness(0, 10, 0, 0),
				Padding = new Thickness(12),
				BackgroundColor = Color.White
			};
			errform.SetBinding(VisualElement.IsVisibleProperty, "IsOrderHold");
			errform.Children.Add(new Label
			{
				TextColor = textDark,
				FontSize = small,
				Text = "Terdapat kesalahan dalam upgrade akun Anda, silahkan isi data dibawah ini dengan benar."
			});
			var emailEntry = new Entry
			{
				TextColor = textDark,
				Placeholder = "Email",
				Keyboard = Keyboard.Email,
				Visual = VisualMarker.Material,
				BackgroundColor = Color.Transparent
			};
			emailEntry.SetBinding(Entry.TextProperty, "FormEmail", BindingMode.TwoWay);
			errform.Children.Add(emailEntry);
			var phoneEntry = new Entry
			{
				TextColor = textDark,
				Placeholder = "No. Telepon",
				Keyboard = Keyboard.Numeric,
				Visual = VisualMarker.Material,
				BackgroundColor = Color.Transparent
			};
			phoneEntry.SetBinding(Entry.TextProperty, "FormPhone", BindingMode.TwoWay);
			errform.Children.Add(phoneEntry);
			var sendButton = new Button
			{
				Text = "KIRIM",
				BackgroundColor = primary,
				TextColor = Color.White,
				Margin = new Thickness(0, 10, 0, 0),
				HeightRequest = 40
			};
			sendButton.SetBinding(Button.CommandProperty, "SendFormCommand");
			errform.Children.Add(sendButton);
			RootContainer.Children.Add(errform);

			scrolroot.Content = RootContainer;
			rootGrid.Children.Add(scrolroot);

			var busyOverlay = new Grid { BackgroundColor = new Color(0, 0, 0, 0.8745098114013672) };
			busyOverlay.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
			busyOverlay.RowDefinitions.Add(new RowDefinition { Height = new GridLength(200) });
			busyOverlay.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			busyOverlay.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			busyOverlay.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			busyOverlay.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			var busyIndicator = new ActivityIndicator
			{
				Margin = new Thickness(10),
				IsRunning = true,
				Color = Color.White
			};
			Grid.SetRow(busyIndicator, 1);
			busyOverlay.Children.Add(busyIndicator);
			var loadingTitleLabel = new Label
			{
				FontSize = large,
				HorizontalOptions = LayoutOptions.Center,
				TextColor = Color.White
			};
			Grid.SetRow(loadingTitleLabel, 2);
			loadingTitleLabel.SetBinding(Label.TextProperty, "LoadingTitle");
			busyOverlay.Children.Add(loadingTitleLabel);
			var waitLabel = new Label
			{
				FontSize = medium,
				HorizontalOptions = LayoutOptions.Center,
				Text = "Mohon tunggu...",
				TextColor = Color.White
			};
			Grid.SetRow(waitLabel, 3);
			busyOverlay.Children.Add(waitLabel);
			rootGrid.Children.Add(busyOverlay);

			Content = rootGrid;
		}
	}
}
