/*
 * Lets the user pick a destination bank account and an amount for a balance top-up, then submits
 * the request and opens the ticket page. The bank list is fetched once through the Refit client
 * shortly after construction; in the designer it comes from embedded JSON instead. NextCommand
 * runs three checks in order: the amount, then its size and step, then the chosen account. After
 * the user confirms, CreateTicket posts the request and navigates to TopupDetailPage with the
 * whole response. GetListBanks and CreateTicket share one CancellationTokenSource in _ct.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using TordaVia.Models.APIModels.Deposite;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Utils;
using TordaVia.Views;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using Xamarin.Forms;
namespace TordaVia.ViewModels.Deposite
{
    public class DepositeTopupPageViewModel : BindableBase
    {
        #region ----- Variables -----

        INavigationService _navigationService;
        IPageDialogService _dialogService;
        private readonly IGrassAPI _api;

        /// <summary>
        /// Serves both as the smallest accepted amount and as the step size, so amounts must be
        /// whole multiples of it.
        /// </summary>
        readonly long MIN_TOPUP = 50000;

        private string _title;
        private ObservableCollection<BankData> _daftarRekening;
        private string _catatan, _nominal;
        private BankData _rek;
        private double _handlingFee;
        private DelegateCommand _nextCommand;
        /// <summary>
        /// Each of GetListBanks and CreateTicket cancels the previous source before replacing it,
        /// so starting one aborts a pending request from the other.
        /// </summary>
        private CancellationTokenSource _ct;

        #endregion

        #region ----- Properties -----

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }

        public ObservableCollection<BankData> DaftarRekening
        {
            get => _daftarRekening;
            set => SetProperty(ref _daftarRekening, value);
        }

        public string Catatan
        {
            get { return _catatan; }
            set { SetProperty(ref _catatan, value); }
        }

        public string Nominal
        {
            get { return _nominal; }
            set { SetProperty(ref _nominal, value); }
        }

        public BankData SelectedRek
        {
            get { return _rek; }
            set
            {
                // With a debugger attached, a bank named "BCA" gets its Admin fee overwritten with
                // 2500 on the selected object itself, before it is stored and copied into
                // HandlingFee.
                if (System.Diagnostics.Debugger.IsAttached && value.BankName == "BCA")
                {
                    value.Admin = 2500;
                }

                SetProperty(ref _rek, value);
                HandlingFee = value.Admin;
            }
        }

        public double HandlingFee
        {
            get { return _handlingFee; }
            set
            {
                // Assigns and raises the change notification unconditionally, unlike SetProperty,
                // so selecting an account with the same fee still notifies.
                _handlingFee = value;
                OnPropertyChanged(nameof(HandlingFee));
            }
        }

        #endregion

        #region ----- Init -----

        public DepositeTopupPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            // Refit generates the IGrassAPI client from the interface at runtime, pointed at
            // Constants.API_ENDPOINT.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);

            Title = "Topup Saldo";

            if (DesignMode.IsDesignModeEnabled)
            {
                var rekget = JsonConvert.DeserializeObject<BankListModel>(
                    "{\n    \"status\": {\n        \"code\": 200,\n        \"confirm\": \"success\",\n        \"message\": [\n            \"Berhasil mendapatkan list bank.\"\n        ]\n    },\n    \"details\": {\n        \"banks\": [\n            {\n                \"id\": 1,\n                \"bank_name\": \"BCA\",\n                \"number\": \"6500-123-131\",\n                \"owner_name\": \"PEMILIK CONTOH SATU\",\n                \"status\": 1\n            },\n            {\n                \"id\": 2,\n                \"bank_name\": \"BNI\",\n                \"number\": \"39-1010-2010\",\n                \"owner_name\": \"PT CONTOH MAKMUR\",\n                \"status\": 1\n            },\n            {\n                \"id\": 3,\n                \"bank_name\": \"MANDIRI\",\n                \"number\": \"165-0000-313-131\",\n                \"owner_name\": \"PEMILIK CONTOH DUA\",\n                \"status\": 1\n            }\n        ]\n    }\n}");
                DaftarRekening = new ObservableCollection<BankData>(rekget.Details.Banks);
            }

            Catatan = "";
            Nominal = "";


            // Returning false stops the timer after its first tick, so the list loads exactly
            // once, 500 ms after construction.
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                GetListBanks();
                return false;
            });
        }

        async void GetListBanks()
        {
            if (_ct != null)
                _ct.Cancel();

            _ct = new CancellationTokenSource();

            DependencyService.Get<IMessage>().Show("Memuat daftar rekening...");
            try
            {
                var rekget = await _api.GetBankList(new
                {
                    client_id = Constants.ClientId
                }, Constants.Authorization, _ct.Token);
                // Hidden before the status check so the loading message disappears on both the
                // success and the server-error path; the catch block hides it for exceptions.
                DependencyService.Get<IMessage>().Hide();

                // A non-200 status keeps the previous list and shows only the first server
                // message.
                if (rekget.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal membuat topup, " + rekget.Status.Message[0], "OK");
                    return;
                }

                Console.WriteLine("REK LIST: " + JsonConvert.SerializeObject(rekget));
                // Replacing the whole collection goes through SetProperty, so the bound picker is
                // told about the new instance.
                DaftarRekening = new ObservableCollection<BankData>(rekget.Details.Banks);
            }
            catch (Exception e)
            {
                Utils.Utils.SendErrReport(e);
                DependencyService.Get<IMessage>().Hide();
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal membuat topup, " + e.Message, "OK");
            }
        }

        #endregion

        #region ----- Binding's Command Callback -----

        public DelegateCommand NextCommand =>
            _nextCommand ?? (_nextCommand = new DelegateCommand(OnNextCommandExecuted));

        async void OnNextCommandExecuted()
        {
             

            // The regex rejects empty input, signs, spaces and separators. TryParse with
            // NumberStyles.None then rejects digit strings too large for a long, such as twenty
            // nines, which the regex alone would pass.
            if (!Regex.IsMatch(@Nominal, @"^\d+$") || !long.TryParse(Nominal, NumberStyles.None, CultureInfo.InvariantCulture, out _))
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Nominal yang Anda masukan tidak valid", "Kembali");
                return;
            }

            // && binds tighter than ||, so this rejects amounts below MIN_TOPUP or not divisible
            // by it. For example, 150000 passes (150000 % 50000 = 0), 75000 fails the remainder
            // test, and 0 fails the minimum.
            if (Nominal.Length < 1 || (Nominal.Length > 0 && Convert.ToInt64(Nominal) < MIN_TOPUP ||
                                       Convert.ToInt64(Nominal) % MIN_TOPUP != 0))
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN",
                    "Nominal Topup adalah " + (MIN_TOPUP.ToString("C", new CultureInfo("id-ID"))) + " dan kelipatannya",
                    "Kembali");
                return;
            }

            if (SelectedRek == null)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Pilih Rekening Tujuan", "Kembali");
                return;
            }

            // The two-button alert returns true only for "Ya". CreateTicket is not awaited, so
            // this handler ends while the request runs.
            if (await _dialogService.DisplayAlertAsync("KONFIRMASI",
                "Lanjutkan topup saldo sebesar " + (Convert.ToInt64(Nominal).ToString("C", new CultureInfo("id-ID"))) +
                " ?", "Ya", "Tidak"))
                CreateTicket();
        }

        #endregion

        #region ----- Private Helpers -----

        private async void CreateTicket()
        {
            if (_ct != null)
                _ct.Cancel();

            _ct = new CancellationTokenSource();

            try
            {
                var topupget = await _api.TopupDepositeRequest(new
                {
                    client_id = Constants.ClientId,
                    nominal = Convert.ToInt64(Nominal),
                    bank_id = SelectedRek.Id.ToString(),
                    note = Catatan
                }, Constants.Authorization, _ct.Token);


                if (topupget.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", topupget.Status.Message[0] ?? "", "OK");
                    return;
                }

                Console.WriteLine("topup berhasil: " + JsonConvert.SerializeObject(topupget));
                // The whole response is handed over under TICKET_MODEL_ID, which
                // TopupDetailPageViewModel.OnNavigatedTo reads back as a TopupModel.
                var p = new NavigationParameters
                {
                    {
                        TopupDetailPageViewModel.TICKET_MODEL_ID, topupget
                    }
                };

                await _navigationService.NavigateAsync("TopupDetailPage", p);
            }
            catch (Exception e)
            {
                // Any exception is reported and shown as an alert, including the cancellation
                // raised when a newer request replaces _ct.
                Utils.Utils.SendErrReport(e);

                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal memproses topup, " + e.Message, "OK");
            }
        }

        #endregion
    }
}
