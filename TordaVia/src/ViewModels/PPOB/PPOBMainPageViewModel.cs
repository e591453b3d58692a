/*
 * Loads the payment services for the main menu and sends a tapped service to the matching inquiry
 * page. The constructor marks the view model busy, copies the banner from App and queues
 * SendRequest on the main thread. SendRequest fetches the server list, inserts fixed local entries
 * at the top and clears the busy flag. On failure it clears the flag, reports the error and shows
 * an alert; it also pops the page, except after SSL-message errors. A tap rejects disabled
 * services, sends ids 1000 and 28 to PulsaInquiryPage and sends everything else to
 * PPOBInquiryPage.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Acr.UserDialogs;
using TordaVia.Models.APIModels;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using Xamarin.Forms;
using static TordaVia.Services.Constants;
using Microsoft.AppCenter.Analytics;
using TordaVia.Models.APIModels.PPOB;
using TordaVia.Views;
using TordaVia.Services.API;
using Newtonsoft.Json;
using Xamarin.Forms.Internals;
using TordaVia.Utils;
using Xamarin.Essentials;
using System.Net.Http;

namespace TordaVia.ViewModels.PPOB
{
	public class PPOBMainPageViewModel : BindableBase
	{
		private ObservableCollection<PProduct> _serviceList;
		public readonly INavigationService _navigationService;
		private bool _isBusy;
        private CancellationTokenSource _ct;
        private IGrassAPI _api;
		private DelegateCommand<PProduct> _tapCommand;
		private IPageDialogService _dialogService;

		private string _loadingTitle = "Mengambil Layanan Yang Tersedia";
		private string _indosatComBanner = "";

		public PPOBMainPageViewModel(IPageDialogService dialogService, INavigationService navigationService)
		{
			_dialogService = dialogService;
			_navigationService = navigationService;

			// Busy is set before the request starts, so the loading view shows until SendRequest
			// clears the flag in either its success or its failure path.
			IsBusy = true;
			IndosatComBanner = App.IndosatComBanner;

            _ct = new CancellationTokenSource();
            _api = RestService.For<IGrassAPI>(API_ENDPOINT);
			// The designer gets a sample list plus the two local entries, so the layout can be
			// previewed without the API.
			if (DesignMode.IsDesignModeEnabled)
			{
				var d = JsonConvert.DeserializeObject <PPOBModel > ("{  \"status\": {    \"code\": 200,    \"confirm\": \"success\",    \"message\": [      \"Berhasil mendapatkan service\"    ]  },  \"details\": [    {      \"id\": 2,      \"name\": \"PLN Prabayar\",      \"code\": \"PRA\",      \"status\": 1    },    {      \"id\": 3,      \"name\": \"PLN Pascabayar\",      \"code\": \"PAS\",      \"status\": 0    },    {      \"id\": 4,      \"name\": \"Telepon\",      \"code\": \"TLP\",      \"status\": 1    },    {      \"id\": 5,      \"name\": \"Internet\",      \"code\": \"NET\",      \"status\": 0    },    {      \"id\": 6,      \"name\": \"TV Berlangganan\",      \"code\": \"TVK\",      \"status\": 1    },    {      \"id\": 7,      \"name\": \"Multi Finance\",      \"code\": \"MFN\",      \"status\": 1    },    {      \"id\": 8,      \"name\": \"PDAM\",      \"code\": \"PAM\",      \"status\": 1    },    {      \"id\": 9,      \"name\": \"Asuransi\",      \"code\": \"INS\",      \"status\": 1    },    {      \"id\": 18,      \"name\": \"Voucher Games\",      \"code\": \"GAME\",      \"status\": 0    }  ]}");
				ServicesLists = new ObservableCollection<PProduct>(d.Details);
				ServicesLists.Insert(0, new PProduct { Id=1000, Name="Pulsa dan Paket Data", Code= "PPDA", Status=1 });
				ServicesLists.Insert(1, new PProduct { Id = 726, Name = "Uang Elektronik", Code = "EMON", IsNew = true, Status = 1 });
			}

			// Queuing the request on the main thread lets the constructor return first, and keeps
			// the awaited continuation that sets the list on the UI thread.
			Device.BeginInvokeOnMainThread(() =>
			{
				SendRequest();
			});
		}

		/// <summary>
		/// Every exception is caught inside, which matters because an async void method has no
		/// caller to receive one.
		/// </summary>
		private async void SendRequest()
		{
            try
            {
                var res = await _api.GetPPOBServices(Authorization, _ct.Token);
                ServicesLists = new ObservableCollection<PProduct>(res.Details);
                // Insert order matters. Pulsa always goes to index 0, id 726 goes to index 1 only
                // if the server lacks it, and id 28 always goes to index 2. Index 2 is valid
                // because two entries exist by then. For example, server [A(726), B] becomes
                // [Pulsa, A, 28, B]. Server [B] becomes [Pulsa, 726, 28, B].
                ServicesLists.Insert(0, new PProduct { Id = 1000, Name = "Pulsa dan Paket Data", Code = "PPDA", Status = 1 });
                if(!ServicesLists.Any(x => x.Id == 726))
                    ServicesLists.Insert(1, new PProduct { Id = 726, Name = "Uang Elektronik", Code = "EMON", IsNew = true, Status = 1 });
                ServicesLists.Insert(2, new PProduct { Id = 28, Name = "Indosat Pure DATA", Code = "IPD", IsNew = true, Status = 1 });
                Console.WriteLine("RESP: " + JsonConvert.SerializeObject(res));

                IsBusy = false;
            }
            catch (Exception e)
            {
                IsBusy = false;
                e.SendErrReport();
                
                // A message containing "the ssl" gets a connection alert and leaves the page open;
                // every other error pops the page after its alert.
                if (e.Message?.ToLower().Contains("the ssl") ?? false)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
                    return;
                }
                else if (e is ApiException ae)
                {
                    try
                    {
                        // Tries to read the error body as PPOBModel to show the server's first
                        // message. If parsing or indexing throws, the inner catch falls back to
                        // the HTTP status code.
                        PPOBModel err = ae.GetContentAs<PPOBModel>();
                        await _dialogService.DisplayAlertAsync("KESALAHAN", err.Status.Message[0] ?? "", "OK");
                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
                    }
                    catch
                    {
                        await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga, errcode: " + ae.StatusCode.ToString(), "OK");
                        await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
                    }
                }
                else
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga, errcode: " + e.Message, "OK");
                    await Xamarin.Forms.Application.Current.MainPage.Navigation.PopAsync();
                }
            }
		}
		
		public ObservableCollection<PProduct> ServicesLists
		{
			get => _serviceList;
			set => SetProperty(ref _serviceList, value);
		}

		public string LoadingTitle
		{
			get => _loadingTitle;
			set => SetProperty(ref _loadingTitle, value);
		}

		public string IndosatComBanner
		{
			get => _indosatComBanner;
			set => SetProperty(ref _indosatComBanner, value);
		}

		public bool IsBusy
		{
			get => _isBusy;
			set => SetProperty(ref _isBusy, value);
		}		

		public DelegateCommand<PProduct> ServiceSelected => _tapCommand ?? (_tapCommand = new DelegateCommand<PProduct>(OnTapCommandExecuted));

		private async void OnTapCommandExecuted(PProduct ppob)
		{
			// Disabled services get an alert and no navigation.
			if (!ppob.IsEnable)
			{
				await _dialogService.DisplayAlertAsync("PPOB", "Maaf, layanan yang Anda pilih sedang tidak tersedia", "OK");
				return;
			}

			if (ppob.Id == 1000 || ppob.Id == 28)
			{
				var param = new NavigationParameters();
				// The "ipd" flag is "1" for id 28 and "0" for id 1000, so one page can serve both
				// entries. The analytics event is sent only after navigation completes.
				param.Add("ipd", ppob.Id==28 ? "1" : "0");
				await _navigationService.NavigateAsync("PulsaInquiryPage", param);
				Analytics.TrackEvent("PPOB PULSA");
			}
			else
			{
				var param = new NavigationParameters();
				param.Add(PPOBInquiryPageViewModel.PPOB_SERVICE, ppob);
				await _navigationService.NavigateAsync("PPOBInquiryPage", param);
				Analytics.TrackEvent("PPOB " + ppob.Name);
			}
		}

	}
}
