/*
 * Drives a page where the user picks a payment or top-up product for one service, enters a
 * customer or phone number, and asks the backend for an inquiry before opening a confirmation
 * popup. OnNavigatedTo receives the service, picks the input placeholder, keyboard and button
 * label from its name or id, and starts RequestAvailableProduct. That call loads the product list
 * and, for game-style services, a second list of nominals shown in a picker. Tapping a product
 * moves the single IsSelected flag and may reload the nominals, and the buy command validates
 * input and sends the chosen product or nominal to the inquiry endpoint. Product loads and the
 * inquiry share one CancellationTokenSource, so a newer product request cancels whatever is
 * pending.
 */
using TordaVia.Models.APIModels.PPOB;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Utils;
using TordaVia.Views.Help;
using Newtonsoft.Json;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TordaVia.ViewModels.PPOB
{
    /// <summary>
    /// Prism calls OnNavigatedTo with the service to show, and every bindable property raises
    /// change notification through SetProperty.
    /// </summary>
    public class PPOBInquiryPageViewModel : BindableBase, INavigatedAware
    {
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Key under which the caller passes the service PProduct in the navigation parameters,
        /// read back in OnNavigatedTo.
        /// </summary>
        public static readonly string PPOB_SERVICE = "ppob.service";
        /// <summary>
        /// Replaced on every RequestAvailableProduct call, and its token is also passed to the
        /// inquiry in OnBuyClickedExecuted, so starting a product request cancels an inquiry still
        /// in flight.
        /// </summary>
        private CancellationTokenSource _ct;
        private readonly IGrassAPI _api;
        /// <summary>
        /// Static, so each new instance overwrites it with its own navigation service and the most
        /// recently built page wins.
        /// </summary>
        public static INavigationService _ppobinqnavigation;

        public PPOBInquiryPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            _ppobinqnavigation = navigationService;
            // Refit builds the IGrassAPI client from the interface against the configured
            // endpoint.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);


            // Starts busy so the page shows loading until the first product request ends; only the
            // design-mode branch clears it here.
            IsBusy = true;
            // In the designer the list is filled from an inline sample with its first item
            // selected, so the layout previews without calling the API.
            if (DesignMode.IsDesignModeEnabled)
            {
                PPOBModel tempDummy = JsonConvert.DeserializeObject<PPOBModel>("{    \"status\": {        \"code\": 200,        \"confirm\": \"success\",        \"message\": [            \"Berhasil mendapatkan produk\"        ]    },    \"details\": [        {            \"id\": 39,            \"name\": \"Telepon (Telkom)\",            \"code\": \"telepon\"        },        {            \"id\": 40,            \"name\": \"Halo (Telkomsel)\",            \"code\": \"halo\"        },        {            \"id\": 41,            \"name\": \"Xplor/XL Pasca Bayar\",            \"code\": \"xplor\"        },        {            \"id\": 42,            \"name\": \"Matrix (Indoesat)\",            \"code\": \"matrix\"        },        {            \"id\": 43,            \"name\": \"Esia Pasca Bayar\",            \"code\": \"esia\"        }    ]}");
                tempDummy.Details[0].IsSelected = true;
                SelectedProductLabel = tempDummy.Details[0].Name;
                ProductsList = new CustomObservableCollection<PProduct>(tempDummy.Details);
                IsBusy = false;
            }
        }

        /// <summary>
        /// With nominal_request false, service_id is a service id and the result fills
        /// ProductsList; with true it is a product id and the result becomes the game nominals. It
        /// is async void, so callers never await it and every handled failure is dealt with inside.
        /// </summary>
        private async void RequestAvailableProduct(string service_id, bool nominal_request = false)
        {
            // Cancelling the previous request makes its TaskCanceledException branch run, so only
            // the latest response updates the page.
            if (_ct != null)
                _ct.Cancel();
            _ct = new CancellationTokenSource();
            // Only the main list load shows the busy indicator; a nominal reload hides the picker
            // instead, and OnBuyClickedExecuted refuses a game purchase while the picker is
            // hidden, so stale nominals cannot be bought.
            IsBusy = !nominal_request;
            if (nominal_request)
                NominalSelectorVisible = false;

            try
            {
                Dictionary<string, string> reqData = new Dictionary<string, string>
                {
                    { "service_id", service_id }
                };
                var result = await _api.GetPPOBProducts(reqData, Constants.Authorization, _ct.Token);
                if (!nominal_request)
                {
                    // The label comes from the first returned product even when the filter below
                    // preselects a different item.
                    SelectedProductLabel = result.Details[0].Name;
                    var toShow = result.Details.ToList();
                    // For service id 28 only products whose Type is "PDT" are listed, and the
                    // first of those is preselected.
                    if (ThisService.Id == 28)
                    {
                        var filtr = toShow.Where((arg) => arg.Type == "PDT").ToList();
                        filtr[0].IsSelected = true;
                        ProductsList = new CustomObservableCollection<PProduct>(filtr);
                    }
                    else
                    {
                        toShow[0].IsSelected = true;
                        ProductsList = new CustomObservableCollection<PProduct>(toShow);
                    }
                    // Game services fetch the first product's nominals at once; this nested call
                    // replaces _ct, but the outer request has already received its result, so
                    // cancelling it changes nothing.
                    if (ThisService.Code.Equals("GAME") || ThisService.Id == 726)
                        RequestAvailableProduct(result.Details[0].Id.ToString(), true);
                }
                else
                {
                    // GameNominal keeps the full products while the picker gets only their names
                    // in the same order, so CurrentNominalIndex points to the same entry in both.
                    GameNominal = result.Details;
                    NominalSelectorValue = new ObservableCollection<string>(GameNominal.Select(x => x.Name));
                    NominalSelectorVisible = true;
                    Console.WriteLine("INDEXo: " + CurrentNominalIndex);
                }

                Console.WriteLine("RESP PLIST: " + JsonConvert.SerializeObject(result));
                IsBusy = false;
            }
            catch (ApiException err)
            {
                // Without a product list the page is unusable, so after reporting and showing the
                // server's content it goes back.
                Utils.Utils.SendErrReport(err);
                IsBusy = false;
                Console.WriteLine("API ERROR: " + err.Content);
                await _dialogService.DisplayAlertAsync("KESALAHAN", err.Content ?? "", "OK");
                await _navigationService.GoBackAsync();
            }
            catch (TaskCanceledException)
            {
                // Do nothing when cancelled
                IsBusy = false;
            }
            catch (HttpRequestException err)
            {
                // A connection failure is handled like an API error: reported, shown with the
                // exception message, then the page navigates back.
                Utils.Utils.SendErrReport(err);
                IsBusy = false;
                Console.WriteLine("HTTP ERROR: " + err.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung, Periksa koneksi Internet. " + err.Message, "OK");
                await _navigationService.GoBackAsync();
            }
        }

        DelegateCommand _onSelectNumber;
        public DelegateCommand OnSelectNumber =>
            _onSelectNumber ?? (_onSelectNumber = new DelegateCommand(OnSelectNumberExecuted));

        /// <summary>
        /// Opens the saved-number picker for this service and awaits the choice; a null result
        /// means nothing was chosen and InputNumber is kept, while a null Number clears it to an
        /// empty string.
        /// </summary>
        async void OnSelectNumberExecuted()
        {
            Console.WriteLine("PILIH NOMOR BROO");
            PulsaReportDetail numberResult = await new PPOBNumberSelectorPage(ThisService.Id)
                .SetTitle("Nomor Tersimpan")
                .Ask();
            if (numberResult == null) return;
            InputNumber = numberResult.Number ?? "";
        }

        /// <summary>
        /// Replaced as a whole on each load; after a load exactly one item has IsSelected set.
        /// </summary>
        CustomObservableCollection<PProduct> _productsList;
        public CustomObservableCollection<PProduct> ProductsList
        {
            get => _productsList;
            set => SetProperty(ref _productsList, value);
        }
        bool _showContactSelector = false;
        public bool ShowContactSelector
        {
            get => _showContactSelector;
            set => SetProperty(ref _showContactSelector, value);
        }

        /// <summary>
        /// Text keyboard by default; OnNavigatedTo switches to numeric for phone-number services.
        /// </summary>
        Keyboard _inputKeyboard = Keyboard.Text;
        public Keyboard InputKeyboard
        {
            get => _inputKeyboard;
            set => SetProperty(ref _inputKeyboard, value);
        }

        DelegateCommand<PProduct> productSelected;
        public DelegateCommand<PProduct> ProductSelected => productSelected ??
            (productSelected = new DelegateCommand<PProduct>(OnTapCommandExecuted));
        /// <summary>
        /// Clears the flag on the old item and sets it on the tapped one, calling ReportItemChange
        /// on each so the list redraws items whose property changed inside the collection. Example:
        /// item 2 selected, tap item 0, item 2 becomes false, item 0 true, and the label shows item
        /// 0's name.
        /// </summary>
        void OnTapCommandExecuted(PProduct product)
        {
            PProduct oldSelected = ProductsList.FirstOrDefault((arg) => arg.IsSelected);
            // Tapping the already selected item returns here; otherwise both toggles below would
            // hit the same item and leave nothing selected.
            if (ProductsList.IndexOf(oldSelected) == ProductsList.IndexOf(product)) return;
            oldSelected.IsSelected = !oldSelected.IsSelected;
            ProductsList.ReportItemChange(oldSelected);

            int selectedIndex = ProductsList.IndexOf(product);
            ProductsList[selectedIndex].IsSelected = !ProductsList[selectedIndex].IsSelected;
            ProductsList.ReportItemChange(ProductsList[selectedIndex]);
            SelectedProductLabel = product.Name;
            Console.WriteLine("SELECTED: " + product.Name);

            // These product ids count as game products even when the service is neither GAME nor
            // id 726.
            var whichGame = new int[] { 964, 963, 965, 966, 3944 };
            if (ThisService.Code.Equals("GAME") || ThisService.Id == 726 || whichGame.ToList().Contains(Convert.ToInt32(product.Id)))
            {
                IsGameService = true;
                RequestAvailableProduct(product.Id.ToString(), true);
                // Saves the label in effect before the switch, and only when it is not already
                // "BELI", so "CEK TAGIHAN" becomes "BELI" and is restored when a non-game product
                // is tapped.
                if (ButtonLabel != "BELI") oldLabel = ButtonLabel;
                ButtonLabel = "BELI";
            }
            else
            {
                IsGameService = false;
                // An empty oldLabel means no game product was ever chosen, so the current label
                // stays.
                if (!string.IsNullOrEmpty(oldLabel)) ButtonLabel = oldLabel;
            }
        }

        DelegateCommand _purcaseHistoryAction;
        public DelegateCommand PurcaseHistoryAction =>
            _purcaseHistoryAction ?? (_purcaseHistoryAction = new DelegateCommand(OnPurcaseHistoryActionExecuted));

        async void OnPurcaseHistoryActionExecuted()
        {
            NavigationParameters param = new NavigationParameters();
            // The history page reads BILL_TYPE to decide which purchases to list; this page always
            // passes 2.
            param.Add(PurchaseHistoryPageViewModel.BILL_TYPE, 2);
            await _navigationService.NavigateAsync("PurchaseHistoryPage", param);
        }

        DelegateCommand _onBuyClicked;
        public DelegateCommand BuyClicked =>
            _onBuyClicked ?? (_onBuyClicked = new DelegateCommand(OnBuyClickedExecuted));

        /// <summary>
        /// Guards run in order: busy, number shorter than 3 characters, game nominal index outside
        /// GameNominal or picker hidden, empty product list. Example: with 3 nominals, index -1 or
        /// 3 is rejected while 0 to 2 passes.
        /// </summary>
        async void OnBuyClickedExecuted()
        {
            if (IsBusy) return;
            if (InputNumber.Length < 3)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Nomor yang anda input tidak benar", "OK");
                return;
            }
            if (IsGameService && (CurrentNominalIndex < 0 || !NominalSelectorVisible || GameNominal == null || CurrentNominalIndex >= GameNominal.Count))
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Pilih nominal terlebih dahulu", "OK");
                return;
            }
            if (ProductsList == null || ProductsList.Count < 1)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak Dapat Memuat Daftar Produk, kembali dan coba lagi", "OK");
                return;
            }
            // Game services buy the nominal at the picker index; all others buy the flagged
            // product.
            var productChecked = IsGameService ? GameNominal[CurrentNominalIndex] : ProductsList.FirstOrDefault((arg) => arg.IsSelected);

            // Ids become strings by concatenation with an empty string, since the query carries
            // text fields.
            PPOBInquiryQuery reqQuery = new PPOBInquiryQuery
            {
                ClientId = Constants.ClientId,
                ServiceId = ThisService.Id + "",
                ProductId = productChecked.Id + "",
                Number = InputNumber
            };
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("PPOB PROD " + productChecked.Name);
            // Shows a platform wait message that each handled exit path below hides again.
            DependencyService.Get<IMessage>().Show("Mohon tunggu...");
            try
            {
                // The raw response is read first so the body can be checked before it is
                // deserialized.
                HttpResponseMessage resp = await _api.PPOBInquiry(reqQuery, Constants.Authorization, _ct.Token);
                var str = await resp.Content.ReadAsStringAsync();
                Console.WriteLine("SUKSES: " + str);
                // A body starting with "<!" is an HTML page, not JSON, so it is reported as a
                // server error instead of being handed to the deserializer.
                if (str.StartsWith("<!", StringComparison.Ordinal))
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Wooops, 500 InternalServer Error.", "OK");
                    DependencyService.Get<IMessage>().Hide();
                    return;
                }
                PPOBInquiryModel result = JsonConvert.DeserializeObject<PPOBInquiryModel>(str);

                DependencyService.Get<IMessage>().Hide();
                // Only status code 200 opens the popup with the details, service, product and
                // number; any other code shows the server's first message.
                if (result.Status.Code == 200)
                {
                    NavigationParameters param = new NavigationParameters();
                    param.Add(PPOBInquiryPopViewModel.PAY_DETAIL, result.Details);
                    param.Add(PPOBInquiryPopViewModel.PAY_SERVICE, ThisService);
                    param.Add(PPOBInquiryPopViewModel.PAY_PRODUCT, productChecked);
                    param.Add(PPOBInquiryPopViewModel.PAY_NUMBER, InputNumber);
                    await _navigationService.NavigateAsync("PPOBInquiryPop", param);
                }
                else await _dialogService.DisplayAlertAsync("KESALAHAN", result.Status.Message[0] ?? "", "OK");
            }
            catch (ApiException err)
            {
                Utils.Utils.SendErrReport(err);
                DependencyService.Get<IMessage>().Hide();
                Console.WriteLine("API ERROR: " + err.Content);
                await _dialogService.DisplayAlertAsync("KESALAHAN", err.Content ?? "", "OK");
            }
            catch (TaskCanceledException)
            {
                DependencyService.Get<IMessage>().Hide();
                // Do nothing when cancelled
            }
            catch (HttpRequestException err)
            {
                Utils.Utils.SendErrReport(err);
                DependencyService.Get<IMessage>().Hide();
                Console.WriteLine("HTTP ERROR: " + err.Message);
                await _dialogService.DisplayAlertAsync("KESALAHAN", " " + err.Message, "OK");
            }
        }


        /// <summary>
        /// Label in effect before a game product switched it to "BELI", restored when a non-game
        /// product is tapped.
        /// </summary>
        string oldLabel = "";
        private string _inputNumber = "";
        private string _title = "...";
        /// <summary>
        /// Default label until OnNavigatedTo chooses one for the service.
        /// </summary>
        private string _buttonLabel = "CEK TAGIHAN";
        private string _inputPlaceholder = "ID Pelanggan";
        private string _selectedProductLabel = "...";

        DelegateCommand _contactSelector;
        public DelegateCommand ContactSelector =>
            _contactSelector ?? (_contactSelector = new DelegateCommand(OnnotsetExecuted));

        /// <summary>
        /// Checks the contacts permission, asks for it (with a rationale first when the platform
        /// wants one), then opens the platform contact chooser and normalizes the result with
        /// GetNumbers.
        /// </summary>
        async void OnnotsetExecuted()
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Contacts);
            if (status != PermissionStatus.Granted)
            {
                #region permis status
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Contacts))
                {
                    await _dialogService.DisplayAlertAsync("Akses Kontak", "Aplikasi Membutuhkan Izin dari Anda untuk mengakses kontak", "OK");
                }
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Contacts });

                //Best practice to always check that the key exists
                if (results.ContainsKey(Permission.Contacts))
                    status = results[Permission.Contacts];
                #endregion
            }
            if (status == PermissionStatus.Granted)
            {
                var result = await DependencyService.Get<IChooseContact>().ChooseContact();
                if (result == null)
                    return;
                InputNumber = GetNumbers(result);
            }
            else if (status != PermissionStatus.Unknown)
            {
                await _dialogService.DisplayAlertAsync("Akses Kontak", "Gagal membuka kontak. Aplikasi Membutuhkan Izin dari Anda untuk mengakses kontak", "OK");
            }
        }

        /// <summary>
        /// Keeps only digits, then rewrites a leading 628 to 08. Example: "+62 812-3456" gives
        /// "628123456", then "08123456"; a number already starting with 08 is unchanged.
        /// </summary>
        string GetNumbers(string input)
        {
            string justNumbers = new string(input.Where(c => char.IsDigit(c)).ToArray());
            Regex re = new Regex(@"^628");
            return re.Replace(justNumbers, "08");
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Without the service parameter nothing is loaded and the labels keep their defaults.
            PProduct serviceIns = parameters.GetValue<PProduct>(PPOB_SERVICE);

            if (serviceIns != null)
            {
                ThisService = serviceIns;
                Title = serviceIns.Name;
                // Runs without awaiting, so the placeholder and label below are set while the
                // product request is still going.
                RequestAvailableProduct(serviceIns.Id + "");
                // Branches are tried in order and the first match wins; matches are case-sensitive
                // substrings of the name, so a name containing both "TV" and "Internet" takes this
                // branch.
                if (new Regex(@"(TV|PDAM)").Match(serviceIns.Name).Success)
                {
                    InputPlaceholder = "ID Pelanggan";
                    ButtonLabel = "CEK TAGIHAN";
                    IsGameService = false;
                }
                else if (new Regex(@"(Games)").Match(serviceIns.Name).Success || serviceIns.Id == 726 || serviceIns.Id == 28)
                {
                    InputPlaceholder = "Nomor HP";
                    ButtonLabel = "BELI";
                    ShowContactSelector = true;
                    InputKeyboard = Keyboard.Numeric;
                    IsGameService = serviceIns.Id == 28 ? false : true;

                }
                else if (new Regex(@"(Finance)").Match(serviceIns.Name).Success)
                {
                    InputPlaceholder = "Nomor Kontrak";
                    ButtonLabel = "CEK TAGIHAN";
                    IsGameService = false;
                }
                else if (new Regex(@"(Asuransi|Telepon|Internet)").Match(serviceIns.Name).Success)
                {
                    InputPlaceholder = "Nomor Pelanggan";
                    ButtonLabel = "CEK TAGIHAN";
                    IsGameService = false;
                }
                else if (new Regex(@"(Kartu Kredit)").Match(serviceIns.Name).Success)
                {
                    InputPlaceholder = "Nomor Kartu";
                    ButtonLabel = "BAYAR";
                    IsGameService = false;
                }
                else if (new Regex(@"(PLN Pas)").Match(serviceIns.Name).Success)
                {
                    InputPlaceholder = "Nomor Meter";
                    ButtonLabel = "CEK TAGIHAN";
                    IsGameService = false;
                }
                else if (new Regex(@"(PLN Pra)").Match(serviceIns.Name).Success)
                {
                    InputPlaceholder = "ID Pelanggan";
                    ButtonLabel = "BELI";
                    IsGameService = false;
                }
                else
                {
                    InputPlaceholder = "ID Pelanggan";
                    ButtonLabel = "CEK TAGIHAN";
                    IsGameService = false;
                }
            }
        }

        /// <summary>
        /// Names shown in the nominal picker, in the same order as GameNominal.
        /// </summary>
        private ObservableCollection<string> _nominalSelector;
        public ObservableCollection<string> NominalSelectorValue
        {
            get => _nominalSelector;
            set => SetProperty(ref _nominalSelector, value);
        }
        /// <summary>
        /// Nominals from the last nominal load, null until the first one finishes.
        /// </summary>
        List<PProduct> GameNominal;
        /// <summary>
        /// Index into GameNominal, checked against its bounds in OnBuyClickedExecuted before use.
        /// </summary>
        int _currentNominalIndex;
        public int CurrentNominalIndex
        {
            get => _currentNominalIndex;
            set => SetProperty(ref _currentNominalIndex, value);
        }

        PProduct _thisService;
        /// <summary>
        /// Set in OnNavigatedTo; its Id and Code decide filtering, game handling and the inquiry's
        /// ServiceId.
        /// </summary>
        public PProduct ThisService
        {
            get => _thisService;
            set => SetProperty(ref _thisService, value);
        }
        public string InputNumber
        {
            get => _inputNumber;
            set => SetProperty(ref _inputNumber, value);
        }
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }
        bool _isBusy = false;
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }
        public string ButtonLabel
        {
            get => _buttonLabel;
            set => SetProperty(ref _buttonLabel, value);
        }
        bool _nominalVisible = false;
        public bool NominalSelectorVisible
        {
            get => _nominalVisible;
            set => SetProperty(ref _nominalVisible, value);
        }
        public string InputPlaceholder
        {
            get => _inputPlaceholder;
            set => SetProperty(ref _inputPlaceholder, value);
        }
        public string SelectedProductLabel
        {
            get => _selectedProductLabel;
            set => SetProperty(ref _selectedProductLabel, value);
        }
        /// <summary>
        /// When true, the buy command uses GameNominal at CurrentNominalIndex instead of the
        /// selected product.
        /// </summary>
        bool _isGameProduct = false;
        public bool IsGameService
        {
            get => _isGameProduct;
            set => SetProperty(ref _isGameProduct, value);
        }
    }
}
