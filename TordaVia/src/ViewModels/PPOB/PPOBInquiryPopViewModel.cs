/*
 * Confirms and submits a bill payment from a popup after an inquiry. OnNavigatedTo receives the
 * inquiry details, service, product and customer number. It stores them in bindable properties and
 * saves the service and number pair to a local LiteDB collection. The pay command builds its
 * request from those properties, posts it, and branches on the response status code. Success
 * navigates to a detail page; 405 opens a PIN dialog whose callback stores the PIN and reruns the
 * same command. Other codes and caught exceptions show an alert. OnNavigatedTo must have set the
 * service, product and details before pay is pressed, because the command reads them directly.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using Xamarin.Forms;
using static TordaVia.Services.Constants;
using Microsoft.AppCenter.Analytics;
using TordaVia.Models.APIModels.PPOB;
using TordaVia.Services.API;
using TordaVia.Views.Help;
using Newtonsoft.Json;
using System.Net.Http;
using TordaVia.Utils;
using System.Linq;

namespace TordaVia.ViewModels.PPOB
{
	public class PPOBInquiryPopViewModel : BindableBase, INavigatedAware
	{
		private DelegateCommand _closeDialog;
		private readonly INavigationService _navigationService;
		private readonly IPageDialogService _dialogService;

		private readonly IGrassAPI _api;
		/// <summary>
		/// Created once per instance, and its token goes with every payment request this instance
		/// sends.
		/// </summary>
		private readonly CancellationTokenSource _ct;

		/// <summary>
		/// Navigation parameter keys read by OnNavigatedTo; whoever opens this popup must pass the
		/// details, service and product under these keys, or nothing is stored.
		/// </summary>
		public static readonly string PAY_DETAIL = "pay.detail";
		public static readonly string PAY_SERVICE = "pay.service";
		public static readonly string PAY_PRODUCT = "pay.product";
		public static readonly string PAY_NUMBER = "pay.user.number";

		private DelegateCommand _onPayClicked;
		private bool _isBusy;
		private string _loadingTitle = "Memproses Transaksi";
		private InquiryDetails _payDetail;
		private PProduct _thisService;
		private PProduct _thisProduct;
		private string _userPass = "";

		public PPOBInquiryPopViewModel(INavigationService navigationService, IPageDialogService dialogService)
		{
			_navigationService = navigationService;
			_dialogService = dialogService;

			_api = RestService.For<IGrassAPI>(API_ENDPOINT);
			_ct = new CancellationTokenSource();

			// In the designer, sample inquiry data is deserialized so that bindings show values
			// without a server call.
			if (DesignMode.IsDesignModeEnabled)
			{
				var d = JsonConvert.DeserializeObject <PPOBInquiryModel > ("{\"status\":{\"code\":200,\"confirm\":\"success\",\"message\":[\"Berhasil inquiry\"]},\"details\":{\"noid\":\"12345678901\",\"nama\":\"ANDI PRATAMA\",\"tarif\":\"R1M\\/900\",\"admin\":1600,\"nra\":\"900\",\"product\":\"Voucher PLN 20.000\",\"price\":21600,\"commission\":70,\"nrc\":150,\"np\":0.075,\"total_amount\":21530,\"inquiry_id\":\"5c8c7d97ece6a\",\"deposit_balance\":\"477789.00\"}}");
				PaymentDetail = d.Details;
			}
		}

        /// <summary>
        /// Filled by the PIN dialog callback and sent as "pin" on the retried request; it stays set
        /// for any later pay press on this instance.
        /// </summary>
        public string CurrentPin { get; set; }

		public DelegateCommand OnCloseDialog => _closeDialog ?? (_closeDialog = new DelegateCommand(OnOnCloseDialogExecuted));

		async void OnOnCloseDialogExecuted()
		{
            await _navigationService.ClearPopupStackAsync();
		}

		public DelegateCommand OnPayClicked => _onPayClicked ?? (_onPayClicked = new DelegateCommand(OnOnPayClickedExecuted));

		/// <summary>
		/// Can be re-entered from the PIN callback, so one press may lead to several requests, each
		/// rebuilt from the same stored properties plus CurrentPin.
		/// </summary>
		async void OnOnPayClickedExecuted()
		{
			var param = new Dictionary<string, Object>()
			{
				{ "service_id", ThisService.Id },
                { "product_id", ThisProduct.Id },
                { "number", UserNumber },
                { "client_id", ClientId },
                { "admin", PaymentDetail.Admin },
                { "commission", PaymentDetail.Commission },
                { "price", PaymentDetail.Price },
                { "inquiry_id", PaymentDetail.InquiryId }
			};
			// The first attempt goes without a PIN; the PIN is added only after the dialog has
			// supplied one.
			if (!param.ContainsKey("pin") && !string.IsNullOrEmpty(CurrentPin))
			{
                param["pin"] = CurrentPin;
			}
			try
			{
				IsBusy = true;
				UserDialogs.Instance.ShowLoading("Memproses...");

				// Two events bracket the call, both tagged with the username: one marked PREPARE,
				// and one holding the serialized response once it returns.
				Analytics.TrackEvent("TRX PPOB2", new Dictionary<string, string> { { "data", Me.Username + " - PREPARE" } });
				var res = await _api.PPOBTrans(param, Authorization, _ct.Token);
				Analytics.TrackEvent("TRX PPOB2", new Dictionary<string, string> { { "data", Me.Username + " - " + JsonConvert.SerializeObject(res) } });
				// The loading overlay is hidden before any alert or navigation, and the short
				// delay lets it dismiss before the next UI appears.
				IsBusy = false;
				UserDialogs.Instance.HideLoading();
				await Task.Delay(200);
				if (res.Status.Code == 200) // BERHASIL!
				{
					Console.WriteLine("TRANS OK: " + JsonConvert.SerializeObject(res));
					Console.WriteLine("TRANS OK: " + res.Status.Message[0]);

					var trans = new NavigationParameters();
					// A transaction whose service is "00726" opens PPOBTransDetail with the whole
					// response. Any other transaction passes only its id as a string, shows the
					// server message, and navigates through the static navigation service on
					// PPOBInquiryPageViewModel.
					if (res.Details.Transaction.Service != "00726")
					{
						trans.Add(PPOBTransDetailPageViewModel.PPOB_TRANS_ID, (res.Details.Transaction.Id.ToString()) ?? "");

						await _dialogService.DisplayAlertAsync("Status Transaksi", res.Status.Message[0] ?? "", "OK");
						await PPOBInquiryPageViewModel._ppobinqnavigation.NavigateAsync("PPOBTransDetailPage", trans);
					}
					else
					{
						trans.Add(PPOBTransDetailViewModel.TRANS_DETAIL, res);
						await _navigationService.NavigateAsync("PPOBTransDetail", trans);
					}
				}
				else
				{
					if (res.Status.Code == 405) // NEED PIN
					{
						// When any message contains "salah", compared in lower case, the first
						// message is shown before the PIN dialog reopens.
						if (res.Status.Message.Any(c => (c ?? "").ToLower().Contains("salah")))
						{
							await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
						}

						var pindlg = new PinDialogView(1);
						// An empty PIN is ignored. Otherwise the dialog is marked authorised, the
						// PIN is stored, and the command runs again, so this loop repeats while
						// the server keeps answering 405.
						pindlg.AuthCallback += async (sss, eee) =>
						{
							
							if (string.IsNullOrEmpty(eee.Pin)) return;
							await Task.Delay(400);
							eee.PinDialog.SetAuthStatus(true, false);
							await Task.Delay(200);
                            CurrentPin = eee.Pin;
                            OnOnPayClickedExecuted();
						};
						// Popups are cleared before the PIN dialog appears. The retry still works
						// because it reads this instance's stored properties, not the popup.
						await _navigationService.ClearPopupStackAsync();
						pindlg.Show(false);
					}
					else
					{
                        // Any code other than 200 or 405 closes the popups and shows the first
                        // server message.
                        await _navigationService.ClearPopupStackAsync(null, true);
						await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
					}
				}
			}
			catch (ApiException apiException)
			{
				apiException.SendErrReport();
				IsBusy = false;
				UserDialogs.Instance.HideLoading();

				Console.WriteLine("API ERROR: " + apiException.Content);
				await _navigationService.ClearPopupStackAsync(null, true);
				await _dialogService.DisplayAlertAsync("KESALAHAN", apiException.Content ?? "", "OK");
			}
			catch (TaskCanceledException)
			{
				IsBusy = false;
				UserDialogs.Instance.HideLoading();
			}
			catch (HttpRequestException hre)
			{
				hre.SendErrReport();
				IsBusy = false;
				UserDialogs.Instance.HideLoading();

				Console.WriteLine("HTTP ERROR: " + hre.Message);
				await _navigationService.ClearPopupStackAsync(null, true);
				await _dialogService.DisplayAlertAsync("KESALAHAN", " " + hre.Message, "OK");
			}
			catch (Exception e)
			{
				IsBusy = false;
				UserDialogs.Instance.HideLoading();
				await _dialogService.DisplayAlertAsync("KESALAHAN", " " + e.Message, "OK");
			}
		}

		public void OnNavigatedFrom(INavigationParameters parameters)
		{
		}

		public void OnNavigatedTo(INavigationParameters parameters)
		{
			var detail = parameters.GetValue<InquiryDetails>(PAY_DETAIL);
			var service = parameters.GetValue<PProduct>(PAY_SERVICE);
			var product = parameters.GetValue<PProduct>(PAY_PRODUCT);
			var user_number = parameters.GetValue<string>(PAY_NUMBER);
			if (detail != null && service != null && product != null)
			{
				PaymentDetail = detail;
				ThisProduct = product;
				ThisService = service;
				UserNumber = user_number;

				// The record is inserted only when no entry in "ppobx" has the same service id and
				// number. Qty holds the product id, and ProductName is prefixed with the customer
				// name when there is one. With the sample data, "ANDI PRATAMA" and "PLN Prabayar"
				// give "ANDI PRATAMA - PLN Prabayar"; an empty name gives just "PLN Prabayar".
				using (var db = new LiteDB.LiteDatabase(LITEDB))
				{
					var grps = db.GetCollection<PulsaReportDetail>("ppobx", LiteDB.BsonAutoId.ObjectId);
					if (!grps.Exists(x => x.SipServiceId == service.Id && x.Number.Equals(user_number)))
					{
						grps.Insert(
							new PulsaReportDetail
							{
								Number = user_number,
								SipServiceId = service.Id,
								Qty = product.Id,
								ProductName = (string.IsNullOrEmpty(detail.Nama) ? "" : (detail.Nama + " - ")) + service.Name
							});
					}
				}
			}
		}

		/// <summary>
		/// Lets the view hand its password Entry to the view model, which keeps it in PasswdEntry.
		/// </summary>
		public void SetPassArea(Entry entrypass)
		{
			PasswdEntry = entrypass;
		}

		public bool IsBusy
		{
			get => _isBusy;
			set => SetProperty(ref _isBusy, value);
		}

		public string LoadingTitle
		{
			get => _loadingTitle;
			set => SetProperty(ref _loadingTitle, value);
		}

		public InquiryDetails PaymentDetail
		{
			get => _payDetail;
			set => SetProperty(ref _payDetail, value);
		}

		public PProduct ThisService
		{
			get => _thisService;
			set => SetProperty(ref _thisService, value);
		}

		/// <summary>
		/// A plain auto-property that raises no change notification, unlike its neighbours, and is
		/// set only in OnNavigatedTo.
		/// </summary>
		public string UserNumber { get; private set; }

		public PProduct ThisProduct
		{
			get => _thisProduct;
			set => SetProperty(ref _thisProduct, value);
		}

		public string UserPassword
		{
			get => _userPass;
			set => SetProperty(ref _userPass, value);
		}

		public Entry PasswdEntry { get; private set; }
    }
}
