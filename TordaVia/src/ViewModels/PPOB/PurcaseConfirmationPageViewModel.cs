/*
 * Drives a purchase confirmation screen: it receives inquiry details through navigation
 * parameters, lets the user confirm with either the buy command or a fingerprint check, and
 * submits the purchase through a REST client. Both confirmation paths converge on ProsesTransaksi.
 * It posts the inquiry id and, when given, a PIN. On a 405 status it opens a PIN dialog whose
 * callback calls ProsesTransaksi again with the entered PIN. A successful response updates the
 * bound label, description and flags and stores the transaction id, so the same buy command
 * afterwards opens the transaction detail page instead of buying again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using TordaVia.Models.APIModels.PPOB;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Utils;
using TordaVia.Views.Help;
using Microsoft.AppCenter.Analytics;
using Newtonsoft.Json;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using Xamarin.Forms;

namespace TordaVia.ViewModels.PPOB
{
    public class PurcaseConfirmationPageViewModel : BindableBase, INavigatedAware
    {
		private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
		private string _inputpass = "";
        private string _dialogDesc = "Mohon Konfirmasi detail dibawah ini untuk memastikan kebenaran transaksi";
        /// <summary>
        /// A new source is created on each ProsesTransaksi call and its token is passed to the API
        /// request.
        /// </summary>
        private CancellationTokenSource _ct;
        private readonly IGrassAPI _api;
        private bool _fingerAvl = false;
        private bool _passInput = true;
        private bool _isTransOK = false;
        /// <summary>
        /// Set only after a 200 response; read by the buy command once the label has changed.
        /// </summary>
        private string TrxId;
        private bool _isBusy;
        private PulsaInquiryDetails _indetails;
        private DelegateCommand _onBuyAction;
        private DelegateCommand _confirmFP;
        private bool _isIndosatPuredataInfoShow;

        /// <summary>
        /// Navigation parameter keys read in OnNavigatedTo: INQUIRY_DATA carries the
        /// PulsaInquiryDetails, IS_IPD a flag that shows an extra info block.
        /// </summary>
        public static readonly string INQUIRY_DATA = "inquiry.data";
        public static readonly string IS_IPD = "inquiry.ipd";

        public PurcaseConfirmationPageViewModel(
			IPageDialogService dialogService,
			INavigationService navigationService
		) {
			_navigationService = navigationService;
            _dialogService = dialogService;
            // The API client is built here from the endpoint constant rather than injected.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            // In the designer, sample inquiry JSON is deserialized so bindings have data; at
            // runtime fingerprint availability is queried on the main thread instead.
            if (Xamarin.Forms.DesignMode.IsDesignModeEnabled) {
                string s = "{\"status\":{\"code\":200,\"confirm\":\"success\",\"message\":[\"Berhasil inquiry\"]},\"details\":{\"number\":\"0811000000\",\"nominal_id\":\"242\",\"name\":\"Simpati Voucher Rp 200.000\",\"price\":209400,\"commission\":1000,\"inquiry_id\":\"5b967a8d07242\"}}";
                PulsaInquiryModel m = JsonConvert.DeserializeObject<PulsaInquiryModel>(s);
                InquiryDetails = m.Details;
            } else {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The fingerprint option stays at false until this check completes.
                    FingerprintAvailable = await CrossFingerprint.Current.IsAvailableAsync(true);
                });
            }
        }

		public string InputPassword {
			get { return _inputpass; }
            set { SetProperty(ref _inputpass, value); }
		}

        public string DialogDesc {
            get { return _dialogDesc; }
            set { SetProperty(ref _dialogDesc, value); }
        }

        public bool FingerprintAvailable {
            get { return _fingerAvl; }
            set { SetProperty(ref _fingerAvl, value); }
        }

        public bool IsTransOK {
            get { return _isTransOK; }
            set { SetProperty(ref _isTransOK, value); }
        }

        public bool ShowPassInput {
            get { return _passInput; }
            set { SetProperty(ref _passInput, value); }
        }

        public bool IsBusy {
            get { return _isBusy; }
            set { SetProperty(ref _isBusy, value); }
        }

        public PulsaInquiryDetails InquiryDetails {
			get { return _indetails; }
			set { SetProperty(ref _indetails, value); }
        }

        public DelegateCommand BuyAction =>
            _onBuyAction ?? (_onBuyAction = new DelegateCommand(OnBuyActionExecuted));

        async void OnBuyActionExecuted() {
            // The label doubles as state: it is "BELI" until a successful purchase sets it to
            // "Detail Transaksi", so a later tap opens the details rather than submitting again.
            if (BuyActionLabel != "BELI") {
                var navParam = new NavigationParameters();
                // An empty string is passed when no transaction id was stored.
                navParam.Add(PPOBTransDetailPageViewModel.PPOB_TRANS_ID, TrxId ?? "");
                await _navigationService.NavigateAsync("PPOBTransDetailPage", navParam);
                // The delay gives the new page time to land on the stack. The first page whose
                // title starts with "Konfirmasi" is then removed, so going back from the details
                // skips this screen.
                await Task.Delay(500);
                foreach(var p in Application.Current.MainPage.Navigation.NavigationStack.ToList()) {
                    if((p.Title??"").StartsWith("Konfirmasi")) {
                        Application.Current.MainPage.Navigation.RemovePage(p);
                        break;
                    }
                }
            } else {
                try {
                    ProsesTransaksi(false);
                } catch (Exception) {
                    _dialogService.DisplayAlertAsync("KESALAHAN",
                                             "Tidak dapat memproses transaksi, Cek koneksi Internet dan coba lagi",
                                             "OK");
                }
            }
        }

        private string _buyActionLabel = "BELI";

        public string BuyActionLabel {
            get => _buyActionLabel;
            set { _buyActionLabel = value; OnPropertyChanged(nameof(BuyActionLabel)); }
        }

        /// <summary>
        /// viafp records whether the fingerprint path started the call and is passed unchanged into
        /// PIN retries; pin is null on the first attempt and comes only from the PIN dialog.
        /// </summary>
        async void ProsesTransaksi(bool viafp, string pin = null) {
            IsBusy = true;
            _ct = new CancellationTokenSource();
            UserDialogs.Instance.ShowLoading("Memproses Transaksi");
            var data = new PulsaBuy() {
                ClientId = Constants.ClientId,
                InquiryId = InquiryDetails.InquiryId
            };
            // A null or empty PIN is not attached to the request.
            if (!string.IsNullOrEmpty(pin))
                data.Pin = pin;
            try {
                // Two analytics events bracket the request: one before it with the username, one
                // after it with the serialized response.
                Analytics.TrackEvent("TRX PULSA2", new Dictionary<string, string> {{ "data", Constants.Me.Username + " - PREPARE"}});

                var r = await _api.PulsaTransaction(data, Constants.Authorization, _ct.Token);
                Analytics.TrackEvent("TRX PULSA2", new Dictionary<string, string> { {"data", Constants.Me.Username + " - " + JsonConvert.SerializeObject(r) } });
                UserDialogs.Instance.HideLoading();
                // Every non-200 status clears the busy flag and leaves the page open.
                if (r.Status.Code != 200) {
                    IsBusy = false;

                    // A 405 status leads to PIN entry. If any message contains "salah", the first
                    // message is shown before the dialog opens. Example: first tap returns 405,
                    // the dialog opens, and the entered PIN triggers ProsesTransaksi(viafp, pin);
                    // a second 405 whose message contains "salah" shows that alert and reopens the
                    // dialog.
                    if (r.Status.Code == 405) {
                        await Task.Delay(200);
                        if(r.Status.Message.Any(c => (c??"").ToLower().Contains("salah"))) {
                            await _dialogService.DisplayAlertAsync("KESALAHAN",
                                                 r.Status.Message[0] ?? "",
                                                 "OK");
                        }
                        var dlg = new PinDialogView(1);
                        // Empty PINs are ignored; otherwise the dialog is marked authenticated
                        // after short delays and the whole submission is retried with the PIN.
                        dlg.AuthCallback += async (sss, eee) => {
                            if (!string.IsNullOrEmpty(eee.Pin)) {
                                await Task.Delay(400);
                                eee.PinDialog.SetAuthStatus(true, false);
                                await Task.Delay(200);
                                ProsesTransaksi(viafp, eee.Pin);
                            }
                        };
                        dlg.Show(false);
                        return;
                    }
                    // Any other non-200 status shows only the server's first message.
                    await _dialogService.DisplayAlertAsync("KESALAHAN",
                                                 r.Status.Message[0] ?? "",
                                                 "OK");
                    return;
                } else {
                    IsBusy = false;
                    // Success switches the screen into its finished state: a new button label and
                    // description, the success flag set, and the password input hidden.
                    BuyActionLabel = "Detail Transaksi";
                    DialogDesc = "Transaksi Sedang diproses. Terima kasih";
                    IsTransOK = true;
                    // The numeric transaction id is kept as a string for the detail page
                    // parameter.
                    TrxId = (r.Details.Transaction.Id.ToString() ?? "");
                    ShowPassInput = false;
                }
                r = null;
            } catch (Exception e) {
                Utils.Utils.SendErrReport(e);
                UserDialogs.Instance.HideLoading();
                // Exceptions whose message mentions "the ssl" are shown as a connection problem
                // and keep the user on the page; every other exception path pops the page after
                // its alert.
                if (e.Message?.ToLower().Contains("the ssl") ?? false) {
                    await _dialogService.DisplayAlertAsync("KESALAHAN",
                                             "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.",
                                             "OK");
                    return;
                }
                if (e is ApiException) {
                    try
                    {
                        // For API errors the response body is parsed as PulsaBuyModel to show the
                        // server's first message; if that parsing or access throws, the HTTP
                        // status code is shown instead.
                        var er = ((ApiException)e).GetContentAs<PulsaBuyModel>();
                        await _dialogService.DisplayAlertAsync("KESALAHAN",
                                                               er.Status.Message[0] ?? "",
                                                               "OK");
                        await Application.Current.MainPage.Navigation.PopAsync();
                    }
                    catch {
                        await _dialogService.DisplayAlertAsync("KESALAHAN",
                                                     "Terjadi kesalahan tak terduga, errcode: " + ((ApiException)e).StatusCode.ToString(),
                                                     "OK");
                        await Application.Current.MainPage.Navigation.PopAsync();
                    }
                    return;
                }
                // Any other exception shows its own message as the error code.
                await _dialogService.DisplayAlertAsync("KESALAHAN",
                                             "Terjadi kesalahan tak terduga, errcode: " + e.Message,
                                             "OK");
                await Application.Current.MainPage.Navigation.PopAsync();
                return;
            }
        }

        public DelegateCommand ConfirmFP => _confirmFP ?? (_confirmFP = new DelegateCommand(OnConfirmFPExecuted));

        /// <summary>
        /// A successful fingerprint check submits without a PIN, so a 405 reply still leads to the
        /// PIN dialog; a failed check only shows an alert.
        /// </summary>
        async void OnConfirmFPExecuted() {
            var r = await CrossFingerprint.Current.AuthenticateAsync(new AuthenticationRequestConfiguration("Konfirmasi Transaksi", "Letakan jari anda pada pemindai sidik jari untuk konfirmasi transaksi."));
            if(r.Authenticated) {
                ProsesTransaksi(true);
            } else {
                await _dialogService.DisplayAlertAsync("KESALAHAN",
                                         "Gagal menggunakan fingerprint, coba menggunakan password atau coba lagi.",
                                         "OK");
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters) {
        }

        public bool IsIndosatPuredataInfoShow {
            get => _isIndosatPuredataInfoShow;
            set { _isIndosatPuredataInfoShow = value; OnPropertyChanged(nameof(IsIndosatPuredataInfoShow)); }
        }

        /// <summary>
        /// The info flag is only ever set to true here, never cleared.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters) {
            if(parameters.GetValue<bool>(IS_IPD)) {
                IsIndosatPuredataInfoShow = true;
            }
            var r = parameters.GetValue<PulsaInquiryDetails>(INQUIRY_DATA);
            System.Console.WriteLine("INQUIRY RES: " + JsonConvert.SerializeObject(r));
            // Null inquiry data leaves the current InquiryDetails unchanged.
            if (r != null) {
                InquiryDetails = r;
            }
        }
    }
}
