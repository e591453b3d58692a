/*
 * Builds an edit form for a traveler entirely in code and wires it by binding path to whatever
 * view model becomes the BindingContext. The constructor runs InitializeComponent. That method
 * assembles a title bar whose trash icon shows only when Isnew is false, a white card with basic
 * info, KTP, SIM and passport sections, and an info note. A save bar is laid over the bottom of
 * the scroll view in the same grid cell. The nationality and passport issuer entries are
 * read-only, and transparent buttons stacked on them in the same grid cell take the taps and run
 * bound commands. The static helpers read colors and translated text and create the repeated
 * layouts, entries, separators, headers and add buttons.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TordaVia.Controls;
using TordaVia.ViewModels;
using TordaVia.Extensions;
using TordaVia.Resources;
using UI.Transitions;
using PopupContacts.Shared.Controls;

namespace TordaVia.Views.Help
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelerEditPagePop : ContentPage
    {
        /// <summary>
        /// No BindingContext is set here, so every bound path and command stays unresolved until a
        /// caller assigns one.
        /// </summary>
        public TravelerEditPagePop()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the whole page in code. Every binding is by path only, so it resolves only once a
        /// BindingContext exposing those members is assigned. Assigning Resources replaces any
        /// dictionary the page already had.
        /// </summary>
        private void InitializeComponent()
        {
            var negBool = new TordaVia.Converters.NegativeBooleanConverter();
            Resources = new ResourceDictionary();
            Resources.Add("TitleToAvatarConverter", new TordaVia.Converters.TitleToAvatarConverter());
            Resources.Add("TitleToStringConverter", new TordaVia.Converters.TitleToStringConverter());
            Resources.Add("AgesToBool", new TordaVia.Converters.AgesToBool());
            Resources.Add("NegBool", negBool);

            BackgroundColor = Color.FromHex("#F2F4F4");
            Title = "Edit Data";

            // Title bar
            IcTrash = new TintedImage
            {
                Source = "ic_trash.png",
                WidthRequest = 25,
                HeightRequest = 25,
                Margin = new Thickness(0, 0, 20, 0)
            };
            IcTrash.SetValue(TintedImage.TintColorProperty, Color.White);
            IcTrash.SetBinding(VisualElement.IsVisibleProperty, new Binding("Isnew", converter: negBool));
            var trashTap = new TapGestureRecognizer();
            trashTap.SetBinding(TapGestureRecognizer.CommandProperty, "DelDataAction");
            IcTrash.GestureRecognizers.Add(trashTap);

            TitView0 = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = AppColor("Primary"),
                Padding = 10,
                Spacing = 0,
                Children =
                {
                    new Label
                    {
                        Text = "Edit Data",
                        LineBreakMode = LineBreakMode.TailTruncation,
                        TextColor = Color.White,
                        FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HorizontalTextAlignment = TextAlignment.Center,
                        VerticalOptions = LayoutOptions.Center
                    },
                    IcTrash
                }
            };
            NavigationPage.SetTitleView(this, TitView0);

            // Basic info
            var titlePicker = new PickerBorderless();
            titlePicker.SetBinding(Picker.ItemsSourceProperty, "TitleList");
            titlePicker.Title = Translate("ContactTitle");
            titlePicker.SetBinding(Picker.SelectedIndexProperty, "IdxTitle", BindingMode.TwoWay);
            TravelerTitle = CreateInputLayout(new Thickness(0, 20, 0, 0));
            TravelerTitle.SetValue(TextInputLayout.IsDropdownProperty, true);
            TravelerTitle.Children.Add(titlePicker);

            var savedIcon = new TintedImage
            {
                Source = "ic_save.png",
                WidthRequest = 20,
                HeightRequest = 20
            };
            savedIcon.SetValue(TintedImage.TintColorProperty, Color.DarkSeaGreen);
            var selectSavedTap = new TapGestureRecognizer();
            selectSavedTap.SetBinding(TapGestureRecognizer.CommandProperty, "OnSelectPassenger");
            BtnSelectSavedNum = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                IsVisible = false,
                Orientation = StackOrientation.Horizontal,
                Spacing = 5,
                Children =
                {
                    savedIcon,
                    new Label
                    {
                        TextColor = Color.DarkSeaGreen,
                        VerticalTextAlignment = TextAlignment.Center,
                        Text = "PENUMPANG TERSIMPAN",
                        FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                        FontAttributes = FontAttributes.Bold
                    }
                }
            };
            BtnSelectSavedNum.GestureRecognizers.Add(selectSavedTap);

            TravelerFullname = CreateInputLayout(new Thickness(0, 30, 0, 0));
            ContactFullnameEntry = CreateEntry(Translate("ContactFullName"), "CurTraveler.Name", BindingMode.TwoWay, false);
            TravelerFullname.Children.Add(ContactFullnameEntry);

            TravelerPhone = CreateInputLayout(new Thickness(0, 30, 0, 0));
            TravelerPhone.HorizontalOptions = LayoutOptions.FillAndExpand;
            Nophone = CreateEntry(Translate("ContactPhone"), "CurTraveler.PhoneNumber", BindingMode.TwoWay, true);
            Nophone.Keyboard = Keyboard.Numeric;
            TravelerPhone.Children.Add(Nophone);

            var phonebookIcon = new Image
            {
                Source = "ic_phonebook.png",
                WidthRequest = 25,
                HeightRequest = 25,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 0, 5)
            };
            var contactTap = new TapGestureRecognizer();
            contactTap.Tapped += ContactSelect_Tapped;
            phonebookIcon.GestureRecognizers.Add(contactTap);

            TravelerBirthday = CreateInputLayout(null);
            var birthDatePicker = new DatePickerBorderless { FontSize = 17 };
            birthDatePicker.SetBinding(DatePicker.DateProperty, "CurTraveler.BirthDate", BindingMode.TwoWay);
            TravelerBirthday.Children.Add(birthDatePicker);

            BasicInfoView = new StackLayout
            {
                IsVisible = true,
                Children =
                {
                    new Button
                    {
                        BackgroundColor = Color.FromHex("#EDEDED"),
                        CornerRadius = 5,
                        HeightRequest = 10,
                        WidthRequest = 100,
                        HorizontalOptions = LayoutOptions.Center,
                        Margin = new Thickness(0, 0, 0, 40)
                    },
                    TravelerTitle,
                    BtnSelectSavedNum,
                    TravelerFullname,
                    new Label
                    {
                        FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        Text = "Nama lengakap sesuai Tanda pengenal, tanpa gelar dan jabatan serta tanpa karakter khusus.",
                        TextColor = Color.Gray
                    },
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { TravelerPhone, phonebookIcon }
                    },
                    new Label
                    {
                        FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        Margin = new Thickness(8, 10, 0, 0),
                        Text = "Tanggal Lahir",
                        TextColor = AppColor("Accent"),
                        FontAttributes = FontAttributes.Bold
                    },
                    TravelerBirthday
                }
            };

            // Identity card
            var ktpLayout = CreateInputLayout(new Thickness(0, 30, 0, 0));
            ktpLayout.Children.Add(CreateEntry("Nomor KTP", "DataKtp.Number", BindingMode.TwoWay, true));
            KtpDetailView = new StackLayout
            {
                IsVisible = true,
                Children =
                {
                    CreateSeparator(),
                    CreateSectionHeader("KTP", "Masukan Nomor KTP"),
                    ktpLayout
                }
            };

            // Driving licence
            BtnAddSim = CreateAddButton("TAMBAHKAN SIM", ShowSim_Tapped);

            var simLayout = CreateInputLayout(new Thickness(0, 30, 0, 0));
            InputNumSim = CreateEntry("Nomor SIM", "DataSim.Number", BindingMode.TwoWay, true);
            simLayout.Children.Add(InputNumSim);
            SimDetailView = new StackLayout
            {
                IsVisible = true,
                Children =
                {
                    CreateSeparator(),
                    CreateSectionHeader("SIM", "Masukan Nomor SIM (jika ada)"),
                    simLayout
                }
            };

            // Passport
            BtnAddPass = CreateAddButton("TAMBAHKAN PASSPORT", ShowPassport_Tapped);

            TravelerPassNo = CreateInputLayout(new Thickness(0, 30, 0, 0));
            InputNumPass = CreateEntry("Nomor Passport", "DataPassport.Number", BindingMode.TwoWay, true);
            TravelerPassNo.Children.Add(InputNumPass);

            TravelerPassNo1 = CreateInputLayout(new Thickness(0, 30, 0, 0));
            InputNumNat1 = CreateEntry("Kewarganegaraan", "SelectedNat", BindingMode.Default, true);
            InputNumNat1.IsReadOnly = true;
            TravelerPassNo1.Children.Add(InputNumNat1);
            var nationalityButton = new Button { BackgroundColor = Color.Transparent, Text = "" };
            nationalityButton.SetBinding(Button.CommandProperty, "NationalitySelectAction");

            TravelerPassNo2 = CreateInputLayout(new Thickness(0, 30, 0, 0));
            InputNumNat2 = CreateEntry("Penerbit Passport", "SelectedPassNat", BindingMode.Default, true);
            InputNumNat2.IsReadOnly = true;
            TravelerPassNo2.Children.Add(InputNumNat2);
            var issuerButton = new Button { BackgroundColor = Color.Transparent, Text = "" };
            issuerButton.SetBinding(Button.CommandProperty, "PassIssuerSelectAction");

            TravelerExpPass = CreateInputLayout(null);
            var expiryPicker = new DatePickerBorderless();
            expiryPicker.SetBinding(DatePicker.MinimumDateProperty, "MinPassValidity");
            expiryPicker.FontSize = 17;
            expiryPicker.SetBinding(DatePicker.DateProperty, "DataPassport.DateExpired", BindingMode.TwoWay);
            TravelerExpPass.Children.Add(expiryPicker);

            PassDetailView = new StackLayout
            {
                IsVisible = true,
                Children =
                {
                    CreateSeparator(),
                    CreateSectionHeader("PASSPORT", "Masukan Detail Passport (jika ada)"),
                    TravelerPassNo,
                    new Grid { Children = { TravelerPassNo1, nationalityButton } },
                    new Grid { Children = { TravelerPassNo2, issuerButton } },
                    new Label
                    {
                        FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)),
                        Margin = new Thickness(0, 10, 0, 0),
                        Text = "Masa Berlaku Passport",
                        TextColor = AppColor("Accent"),
                        FontAttributes = FontAttributes.Bold
                    },
                    TravelerExpPass
                }
            };

            var formCard = new StackLayout
            {
                Margin = new Thickness(3, 25, 3, 0),
                Padding = new Thickness(20, 40, 20, 40),
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Start,
                Children = { BasicInfoView, KtpDetailView, BtnAddSim, SimDetailView, BtnAddPass, PassDetailView }
            };

            // Info note
            var alertIcon = new TintedImage { Source = "icon_alert_circle.png" };
            alertIcon.SetValue(TintedImage.TintColorProperty, Color.DodgerBlue);
            var noteLabel = new Label
            {
                Text = "Isi dengan detail memudahkan Anda dalam memilih penumpang ketika booking.",
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.FromHex("#333333")
            };
            Grid.SetRow(noteLabel, 0);
            Grid.SetColumn(noteLabel, 1);
            var noteFrame = new Frame
            {
                HasShadow = false,
                BackgroundColor = Color.FromHex("#DBEFFC"),
                CornerRadius = 5,
                Padding = 10,
                Margin = new Thickness(10, 25, 10, 0),
                Content = new Grid
                {
                    ColumnSpacing = 10,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = 30 },
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Star }
                    },
                    Children = { alertIcon, noteLabel }
                }
            };

            Scrollview = new ScrollView
            {
                BackgroundColor = Color.FromHex("#EDEDED"),
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                Padding = new Thickness(0, 0, 0, 40),
                Content = new StackLayout
                {
                    Padding = new Thickness(0, 0, 0, 40),
                    VerticalOptions = LayoutOptions.Start,
                    Children = { formCard, noteFrame }
                }
            };

            // Save bar
            var saveButton = new Button
            {
                Text = Translate("FormSaveUpper"),
                BackgroundColor = AppColor("Accent"),
                TextColor = Color.White,
                CornerRadius = 5
            };
            saveButton.SetBinding(Button.CommandProperty, "SaveFormAction");

            Content = new Grid
            {
                Children =
                {
                    Scrollview,
                    new StackLayout
                    {
                        BackgroundColor = Color.White,
                        Padding = 10,
                        VerticalOptions = LayoutOptions.End,
                        Children = { saveButton }
                    }
                }
            };
        }

        /// <summary>
        /// Application.Current is read on each call and nothing is cached, so the page can only be
        /// built once an application with these resources exists.
        /// </summary>
        private static Color AppColor(string key)
        {
            // The cast throws if the application resources lack the key or hold a non-Color value
            // under it.
            return (Color)Application.Current.Resources[key];
        }

        /// <summary>
        /// Text is resolved once while the page is built and assigned as a plain string, so it does
        /// not follow later changes to the translation.
        /// </summary>
        private static string Translate(string key)
        {
            // The value is resolved with a null service provider. The 'as' cast yields null rather
            // than throwing if the result is not a string.
            return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null) as string;
        }

        private static TextInputLayout CreateInputLayout(Thickness? margin)
        {
            // Every input layout gets focus placeholder coloring in Accent, and only the margin
            // varies between calls.
            var layout = new TextInputLayout();
            layout.SetValue(TextInputLayout.PlaceholderFocusEnableProperty, true);
            layout.PlaceholderFocusColor = AppColor("Accent");
            // A null margin leaves the layout's default margin unchanged.
            if (margin.HasValue)
                layout.Margin = margin.Value;
            return layout;
        }

        private static EntryBorderless CreateEntry(string placeholder, string path, BindingMode mode, bool isNextAvailable)
        {
            var entry = new EntryBorderless
            {
                PlaceholderColor = Color.FromHex("#CCCCCC"),
                Placeholder = placeholder,
                FontSize = 17
            };
            // The path is relative to the BindingContext, for example CurTraveler.Name. A path
            // that does not resolve leaves the entry empty rather than throwing.
            entry.SetBinding(Entry.TextProperty, path, mode);
            // The property is only ever set to true. Passing false leaves the control's default
            // rather than forcing false.
            if (isNextAvailable)
                entry.SetValue(EntryBorderless.IsNextAvailableProperty, true);
            return entry;
        }

        private static BoxView CreateSeparator()
        {
            // The -20 horizontal margins cancel the form card's 20 horizontal padding, so the
            // separator spans the card edge to edge.
            return new BoxView
            {
                BackgroundColor = Color.FromHex("#F4F4F4"),
                HeightRequest = 10,
                Margin = new Thickness(-20, 20, -20, 0)
            };
        }

        /// <summary>
        /// Every section header uses the same id card icon, and only the title and subtitle text
        /// differ between the KTP, SIM and passport sections.
        /// </summary>
        private static Grid CreateSectionHeader(string title, string subtitle)
        {
            var icon = new TintedImage
            {
                WidthRequest = 20,
                HeightRequest = 20,
                Source = "ic_leftmenu_idcard.png",
                HorizontalOptions = LayoutOptions.Start
            };
            icon.SetValue(TintedImage.TintColorProperty, Color.FromHex("#555555"));

            var titleLabel = new Label
            {
                Text = title,
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetColumn(titleLabel, 1);

            var subtitleLabel = new Label
            {
                Text = subtitle,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                TextColor = Color.FromHex("#666666")
            };
            // The subtitle sits in row 1 and spans both columns, under the icon and the title. The
            // icon keeps the default row 0, column 0.
            Grid.SetRow(subtitleLabel, 1);
            Grid.SetColumnSpan(subtitleLabel, 2);

            // With an Auto first column, the 20-wide icon sets that column's width and the title
            // fills the rest of row 0.
            return new Grid
            {
                Margin = new Thickness(0, 15, 0, 0),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children = { icon, titleLabel, subtitleLabel }
            };
        }

        /// <summary>
        /// Callers receive a tappable Frame, not a Button. Taps reach the given handler only
        /// through the recognizer attached below.
        /// </summary>
        private static Frame CreateAddButton(string text, EventHandler tapped)
        {
            // The frame border and the label text both use Accent, so the frame appears as an
            // outlined button centred in the card.
            var frame = new Frame
            {
                HasShadow = false,
                Margin = new Thickness(0, 20, 0, 0),
                Padding = new Thickness(20, 10, 20, 10),
                BorderColor = AppColor("Accent"),
                HorizontalOptions = LayoutOptions.Center,
                Content = new Label
                {
                    Text = text,
                    HorizontalOptions = LayoutOptions.Center,
                    FontAttributes = FontAttributes.Bold,
                    TextColor = AppColor("Accent")
                }
            };
            // Each call makes its own recognizer, so the handler is not shared between add
            // buttons.
            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            frame.GestureRecognizers.Add(tap);
            return frame;
        }
    }
}
