/*
 * Runs the prepaid top-up page. OnNavigatedTo sets the mode from the ipd parameter and loads the
 * operator list. Each number change finds the operator again through the converters and decides
 * whether a nominal can be chosen. PILIH NOMINAL fetches and sorts that operator's products and
 * splits them into two tabs by type. A tapped product goes to inquiry, then to the confirmation
 * page with the same mode flag. Exceptions from the three API calls go through ShowError, which
 * prefers the server's message from a refused call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TordaVia.Converters;
using TordaVia.Models.APIModels.PPOB;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Utils;
using Xamarin.Forms;

namespace TordaVia.ViewModels.PPOB
{
    /// <summary>
    /// Pulsa and data packages for a phone number. The operator comes from the number's prefix (the app's own
    /// operator converters) matched by name in /pulsa/operators; PILIH NOMINAL lists its nominals from
    /// /pulsa/nominal, the Indosat Pure Data packages when the page is opened with "ipd" = "1". A tapped nominal is
    /// asked through /pulsa/inquiry and confirmed on PurcaseConfirmationPage.
    /// </summary>
    public class PulsaInquiryPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Navigation key; the value "1" selects the mode, and any other value gives the regular
        /// page.
        /// </summary>
        public static readonly string IPD = "ipd";

        public readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        /// <summary>
        /// Empty until LoadOperators succeeds, so no number matches an operator before then.
        /// </summary>
        private List<Operator> _operators = new List<Operator>();
        private List<Operator> _nominals = new List<Operator>();
        /// <summary>
        /// The operator matched for the current number; null blocks PILIH NOMINAL.
        /// </summary>
        private Operator _operator;
        private bool _ipd;

        public PulsaInquiryPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            // The banner is read once, when the view model is created.
            IndosatComBanner = App.IndosatComBanner;
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Only the navigation that opens the page carries "ipd"; coming back from a child page keeps the state.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            if (!parameters.ContainsKey(IPD))
                return;
            // Any value but "1", null included, gives the regular mode.
            _ipd = parameters.GetValue<string>(IPD) == "1";
            Title = _ipd ? "Indosat Pure Data" : "Pulsa & Paket Data";
            // The category tabs are hidden in the ipd mode.
            IsTabVisible = !_ipd;
            LoadOperators();
        }

        async void LoadOperators()
        {
            LoadingTitle = "Mengambil Daftar Operator";
            try
            {
                // CancellationToken.None: leaving the page doesn't stop this call.
                var res = await _api.GetPulsaOperator(Constants.Authorization, CancellationToken.None);
                LoadingTitle = "";
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    return;
                }
                _operators = res.Details.Operators;
                // Repeats the match for a number typed before the operator list arrived.
                OnPhoneChangedExecuted(NoPelanggan);
            }
            catch (Exception e)
            {
                LoadingTitle = "";
                await ShowError(e);
            }
        }

        DelegateCommand<string> _onPhoneChanged;
        public DelegateCommand<string> OnPhoneChanged => _onPhoneChanged ?? (_onPhoneChanged = new DelegateCommand<string>(OnPhoneChangedExecuted));

        /// <summary>
        /// A number of at least 10 digits of a listed operator can choose a nominal; a change hides the last list.
        /// </summary>
        void OnPhoneChangedExecuted(string number)
        {
            number = number ?? "";
            // The logo is looked up only past 5 characters; shorter input clears it.
            OperatorLogo = number.Length > 5 ? (string)new NumToOplogoConverter().Convert(number, typeof(string), null, CultureInfo.CurrentCulture) : "";
            // The name converter takes a PulsaReportDetail, so the number is wrapped in one.
            var name = (string)new NumToOpNameConverter().Convert(new PulsaReportDetail { Number = number }, typeof(string), null, CultureInfo.CurrentCulture);
            // Names match without regard to case; no match leaves _operator null.
            _operator = _operators.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
            // Length counts characters: a 10-character number with a matched operator is valid, a
            // 9-character one is not.
            IsNumberValid = _operator != null && number.Length >= 10;
            // Any change hides the product list, so products from an earlier number can't be
            // tapped.
            IsResultShow = false;
        }

        DelegateCommand _pilihNominalClicked;
        public DelegateCommand PilihNominalClicked => _pilihNominalClicked ?? (_pilihNominalClicked = new DelegateCommand(OnPilihNominalClickedExecuted));

        async void OnPilihNominalClickedExecuted()
        {
            if (_operator == null)
                return;
            IsBusy = true;
            try
            {
                // Form fields for the request; the operator id becomes a string through + "".
                var data = new Dictionary<string, string>
                {
                    { "operator_id", _operator.Id + "" },
                    { "ipd", _ipd ? "1" : "0" }
                };
                var res = await _api.GetPulsaNominal(data, Constants.Authorization, CancellationToken.None);
                IsBusy = false;
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    return;
                }
                // Sorted ascending by Noms.
                _nominals = res.Details.Nominal.OrderBy(x => x.Noms).ToList();
                foreach (var nominal in _nominals)
                {
                    // Each product gets the current logo. Type "data" marks paket data; any other
                    // type counts as pulsa.
                    nominal.LogoOperator = OperatorLogo;
                    nominal.IsPaketData = nominal.Type == "data";
                }
                IsPulsaAvailable = _nominals.Any(x => !x.IsPaketData);
                IsPaketDataAvailable = _nominals.Any(x => x.IsPaketData);
                // Opens on pulsa, and on paket data only when there is no pulsa. With no products
                // at all it shows an empty paket data list.
                ShowCategory(!IsPulsaAvailable);
                IsResultShow = true;
            }
            catch (Exception e)
            {
                IsBusy = false;
                await ShowError(e);
            }
        }

        void ShowCategory(bool paketData)
        {
            // A new collection is built on each tab switch from the sorted list kept in _nominals.
            DaftarProduk = new ObservableCollection<Operator>(_nominals.Where(x => x.IsPaketData == paketData));
        }

        DelegateCommand _pulsaCatAction;
        public DelegateCommand PulsaCatAction => _pulsaCatAction ?? (_pulsaCatAction = new DelegateCommand(() => ShowCategory(false)));

        DelegateCommand _paketDataCatAction;
        public DelegateCommand PaketDataCatAction => _paketDataCatAction ?? (_paketDataCatAction = new DelegateCommand(() => ShowCategory(true)));

        DelegateCommand<Operator> _productSelected;
        public DelegateCommand<Operator> ProductSelected => _productSelected ?? (_productSelected = new DelegateCommand<Operator>(OnProductSelectedExecuted));

        async void OnProductSelectedExecuted(Operator nominal)
        {
            LoadingTitle = "Memproses Pesanan";
            try
            {
                // Uses NoPelanggan as it is at tap time.
                var res = await _api.GetPulsaInquiry(new PulsaInquiry { NominalId = nominal.Id + "", Number = NoPelanggan }, Constants.Authorization, CancellationToken.None);
                LoadingTitle = "";
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    return;
                }
                var param = new NavigationParameters();
                // The confirmation page receives the inquiry details and the mode flag.
                param.Add(PurcaseConfirmationPageViewModel.INQUIRY_DATA, res.Details);
                param.Add(PurcaseConfirmationPageViewModel.IS_IPD, _ipd);
                await _navigationService.NavigateAsync("PurcaseConfirmationPage", param);
            }
            catch (Exception e)
            {
                LoadingTitle = "";
                await ShowError(e);
            }
        }

        DelegateCommand _contactSelector;
        public DelegateCommand ContactSelector => _contactSelector ?? (_contactSelector = new DelegateCommand(OnContactSelectorExecuted));

        /// <summary>
        /// The number of a contact, digits only, with a leading 628 as 08.
        /// </summary>
        async void OnContactSelectorExecuted()
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Contacts);
            // Asks only when not already granted. If the reply lacks Contacts, the checked status
            // stays and the refusal dialog follows.
            if (status != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Contacts });
                if (results.ContainsKey(Permission.Contacts))
                    status = results[Permission.Contacts];
            }
            if (status != PermissionStatus.Granted)
            {
                await _dialogService.DisplayAlertAsync("Akses Kontak", "Gagal membuka kontak. Aplikasi Membutuhkan Izin dari Anda untuk mengakses kontak", "OK");
                return;
            }
            var contact = await DependencyService.Get<IChooseContact>().ChooseContact();
            if (contact == null)
                return;
            // Keeps digits only, then turns a leading 628 into 08: "+62 811-000" gives "62811000",
            // then "0811000".
            var digits = new string(contact.Where(char.IsDigit).ToArray());
            // Only the property is set here; OnPhoneChangedExecuted isn't called, so matching
            // waits for the view's OnPhoneChanged command.
            NoPelanggan = digits.StartsWith("628", StringComparison.Ordinal) ? "08" + digits.Substring(3) : digits;
        }

        DelegateCommand _purcaseHistoryAction;
        public DelegateCommand PurcaseHistoryAction => _purcaseHistoryAction ?? (_purcaseHistoryAction = new DelegateCommand(OnPurcaseHistoryActionExecuted));

        async void OnPurcaseHistoryActionExecuted()
        {
            var param = new NavigationParameters();
            param.Add(PurchaseHistoryPageViewModel.BILL_TYPE, 1);
            await _navigationService.NavigateAsync("PurchaseHistoryPage", param);
        }

        /// <summary>
        /// The server's message of a refused call, else the error's.
        /// </summary>
        async Task ShowError(Exception e)
        {
            e.SendErrReport();
            var message = e.Message;
            // A refused call's body is read as PulsaInquiryModel for its first message. If that
            // read fails, a generic text with the HTTP status code is shown.
            if (e is ApiException ae)
            {
                try
                {
                    message = ae.GetContentAs<PulsaInquiryModel>().Status.Message[0];
                }
                catch
                {
                    message = "Terjadi kesalahan tak terduga, errcode: " + ae.StatusCode;
                }
            }
            // A null message is shown as an empty string.
            await _dialogService.DisplayAlertAsync("KESALAHAN", message ?? "", "OK");
        }

        #region Properties
        /// <summary>
        /// The starting title is the regular mode's, until OnNavigatedTo sets it.
        /// </summary>
        string _title = "Pulsa & Paket Data";
        public string Title { get => _title; set => SetProperty(ref _title, value); }

        string _noPelanggan = "";
        public string NoPelanggan { get => _noPelanggan; set => SetProperty(ref _noPelanggan, value); }

        string _operatorLogo = "";
        public string OperatorLogo { get => _operatorLogo; set => SetProperty(ref _operatorLogo, value); }

        bool _isNumberValid;
        public bool IsNumberValid { get => _isNumberValid; set => SetProperty(ref _isNumberValid, value); }

        string _indosatComBanner;
        public string IndosatComBanner { get => _indosatComBanner; set => SetProperty(ref _indosatComBanner, value); }

        bool _isResultShow;
        public bool IsResultShow { get => _isResultShow; set => SetProperty(ref _isResultShow, value); }

        /// <summary>
        /// Visible by default; only the ipd mode hides the tabs.
        /// </summary>
        bool _isTabVisible = true;
        public bool IsTabVisible { get => _isTabVisible; set => SetProperty(ref _isTabVisible, value); }

        bool _isPulsaAvailable;
        public bool IsPulsaAvailable { get => _isPulsaAvailable; set => SetProperty(ref _isPulsaAvailable, value); }

        bool _isPaketDataAvailable;
        public bool IsPaketDataAvailable { get => _isPaketDataAvailable; set => SetProperty(ref _isPaketDataAvailable, value); }

        ObservableCollection<Operator> _daftarProduk;
        public ObservableCollection<Operator> DaftarProduk { get => _daftarProduk; set => SetProperty(ref _daftarProduk, value); }

        bool _isBusy;
        public bool IsBusy { get => _isBusy; set => SetProperty(ref _isBusy, value); }

        string _loadingTitle = "";
        public string LoadingTitle { get => _loadingTitle; set => SetProperty(ref _loadingTitle, value); }
        #endregion
    }
}
