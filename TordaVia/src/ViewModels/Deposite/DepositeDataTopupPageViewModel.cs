/*
 * Drives the deposit top-up history screen: it loads ticket history from the API, optionally
 * filtered by a date range, and lets the user open a ticket's detail page, cancel it, or upload a
 * transfer-proof photo. LoadTranscReports and CancelTicketRequest share one
 * CancellationTokenSource, so starting either cancels the token of the other's pending request.
 * Date-picker commands set two flags, and once both are set, the timer callback and later reloads
 * send the form dates instead of empty ones. Confirming a transfer runs an action sheet, a
 * permission check, a photo capture or pick, a preview, then a hand-built multipart POST, and
 * reloads the list on a 200 status.
 */
#define TRACE
using TordaVia.Models.APIModels.Deposite;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Utils;
using TordaVia.Views;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Prism.Commands;
using Prism.Common;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Deposite
{
    public class DepositeDataTopupPageViewModel : BindableBase
    {
		private INavigationService _navigationService;
		private readonly IPageDialogService _dialogService;

		private string _title;

		private readonly IGrassAPI _api;
		/// <summary>
		/// Created with a one-second interval; its callback calls LoadTranscReports with last
		/// false, so any reload it triggers filters by FormDateFrom and FormDateTo.
		/// </summary>
		private readonly StoppableTimer _st;

		private ObservableCollection<TicketHistory> _depoHistory;
		private bool _isBusy;
		/// <summary>
		/// Token source for the current API call. LoadTranscReports and CancelTicketRequest each
		/// cancel the previous source before replacing it, so only the latest request keeps a live
		/// token.
		/// </summary>
		CancellationTokenSource _ct;

		private bool _isNoData;

		private DateTime _formDateFrom;

		private DateTime _formDateTo;

		/// <summary>
		/// Picker bounds, derived by SetMinMaxDateRange from the form dates and the current time.
		/// </summary>
		private DateTime _maxStartDate;
		private DateTime _minStartDate;
		private DateTime _maxEndDate;
		private DateTime _minEndDate;

		public DepositeDataTopupPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
			_navigationService = navigationService;
			_dialogService = dialogService;
			_api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);

			// In the designer, a sample history of three tickets is deserialized so the list has
			// rows to render without calling the API.
			if (DesignMode.IsDesignModeEnabled)
			{
				TopupHistoryModel histData = JsonConvert.DeserializeObject<TopupHistoryModel>(
					"{    \"status\": {        \"code\": 200,        \"confirm\": \"success\",        \"message\": [            \"Success get histories\"        ]    },    \"details\": {        \"ticket_histories\": [            {                \"id\": 3,                \"nominal_request\": 300000,                \"unique_code\": 5603,                \"nominal\": 305603,                \"status\": \"accepted\",                \"note\": \"tes api 2\",                \"created_at\": \"2018-09-06 18:11:52\",                \"updated_at\": \"2018-09-07 08:10:24\",                \"updated_by\": 1,                \"bank\": {                    \"id\": 1,                    \"bank_name\": \"MANDIRI\",                    \"number\": \"000-0000-000-000\",                    \"owner_name\": \"JANE DOE\",                    \"status\": 1                }            },            {                \"id\": 2,                \"nominal_request\": 300000,                \"unique_code\": 5426,                \"nominal\": 305426,                \"status\": \"cancel\",                \"note\": \"tes api\",                \"created_at\": \"2018-09-06 16:49:29\",                \"updated_at\": \"2018-09-06 18:10:26\",                \"updated_by\": null,                \"bank\": {                    \"id\": 1,                    \"bank_name\": \"MANDIRI\",                    \"number\": \"000-0000-000-000\",                    \"owner_name\": \"JANE DOE\",                    \"status\": 1                }            },            {                \"id\": 1,                \"nominal_request\": 1000000,                \"unique_code\": 6741,                \"nominal\": 1006741,                \"status\": \"cancel\",                \"note\": \"Testing\",                \"created_at\": \"2018-09-05 16:59:11\",                \"updated_at\": \"2018-09-27 11:44:01\",                \"updated_by\": null,                \"bank\": {                    \"id\": 1,                    \"bank_name\": \"MANDIRI\",                    \"number\": \"000-0000-000-000\",                    \"owner_name\": \"JANE DOE\",                    \"status\": 1                }            }        ]    }}");
				DepositHistories = new ObservableCollection<TicketHistory>(histData.Details.TicketHistories);
			}

			FormDateTo = DateTime.Now.AddDays(1);
			FormDateFrom = DateTime.Now.AddDays(1);
			MaxStartDate = DateTime.Now.AddDays(1);
			// The first load is queued on the main thread with last true, which sends empty
			// exp_from and exp_to and so asks for the unfiltered history.
			Device.BeginInvokeOnMainThread(() =>
			{
				LoadTranscReports(true);
			});

			_st = new StoppableTimer(TimeSpan.FromSeconds(1), () =>
			{
				LoadTranscReports();
			});
		}

		public string Title
		{
			get { return _title; }
			set { SetProperty(ref _title, value); }
		}

		void SetMinMaxDateRange()
		{
			// Keeps the start one day before the end and the end one day after the start. With
			// FormDateFrom on the 5th and FormDateTo on the 10th, MaxStartDate is the 9th and
			// MinEndDate is the 6th. End dates stop at now, and start dates reach back one month.
			MaxStartDate = FormDateTo.AddDays(-1);
			MinEndDate = FormDateFrom.AddDays(1);
			MaxEndDate = DateTime.Now;
			MinStartDate = DateTime.Now.AddMonths(-1);
		}

		public ObservableCollection<TicketHistory> DepositHistories
		{
			get => _depoHistory;
			set { SetProperty(ref _depoHistory, value); }
		}

		public bool IsBusy
		{
			get => _isBusy;
			set { SetProperty(ref _isBusy, value); }
		}

		public bool IsNoData
		{
			get => _isNoData;
			set { SetProperty(ref _isNoData, value); }
		}

		public DateTime FormDateFrom
		{
			get { return _formDateFrom; }
			set { SetProperty(ref _formDateFrom, value); }
		}

		public DateTime FormDateTo
		{
			get { return _formDateTo; }
			set { SetProperty(ref _formDateTo, value); }
		}

		public DateTime MaxStartDate
		{
			get { return _maxStartDate; }
			set { SetProperty(ref _maxStartDate, value); }
		}
		public DateTime MinStartDate
		{
			get { return _minStartDate; }
			set { SetProperty(ref _minStartDate, value); }
		}
		public DateTime MaxEndDate
		{
			get { return _maxEndDate; }
			set { SetProperty(ref _maxEndDate, value); }
		}
		public DateTime MinEndDate
		{
			get { return _minEndDate; }
			set { SetProperty(ref _minEndDate, value); }
		}

		private DelegateCommand<object> _startDateChanged;
		public DelegateCommand<object> StartDateChanged =>
			_startDateChanged ?? (_startDateChanged = new DelegateCommand<object>(OnStartDateChangedExecuted));

		private void OnStartDateChangedExecuted(object oo)
		{
			// The command parameter is cast directly, so it must be a boxed DateTime; any other
			// value throws InvalidCastException.
			DateTime date = (DateTime)oo;
			Console.WriteLine($"START DATE CHANGED: {date} // {FormDateTo}---{FormDateFrom}");
			IsStartDateChanged = true;
			// Date filtering starts only after both pickers have fired; the timer is stopped and
			// started again so that its callback reloads with the form dates.
			if (IsStartDateChanged && IsEndDateChanged)
			{
				_st.Stop();
				_st.Start(false);
			}
		}

		private DelegateCommand<object> _endDateChanged;
		public DelegateCommand<object> EndDateChanged =>
			_endDateChanged ?? (_endDateChanged = new DelegateCommand<object>(OnEndDateChangedExecuted));

		private void OnEndDateChangedExecuted(object oo)
		{
			DateTime date = (DateTime)oo;
			Console.WriteLine($"END DATE CHANGED: {date} // {FormDateTo}---{FormDateFrom}");
			IsEndDateChanged = true;
			// Same gate as the start-date handler: a change to the end date alone triggers no
			// reload.
			if (IsStartDateChanged && IsEndDateChanged)
			{
				_st.Stop();
				_st.Start(false);
			}
		}

		/// <summary>
		/// Set only to true by the two date handlers, so once both are set, every later reload
		/// sends the form dates.
		/// </summary>
		public bool IsStartDateChanged { get; private set; }
		public bool IsEndDateChanged { get; private set; }


		private DelegateCommand _onRefresh;
		public DelegateCommand OnRefreshing =>
			_onRefresh ?? (_onRefresh = new DelegateCommand(OnOnRefreshingExecuted));

		void OnOnRefreshingExecuted()
		{
			// last stays true unless both dates have changed. For example, with only the start
			// picker touched, a refresh still fetches the unfiltered history.
			LoadTranscReports(!IsEndDateChanged || !IsStartDateChanged);
		}

		private DelegateCommand<TicketHistory> _transcClicked;
		public DelegateCommand<TicketHistory> TranscClicked =>
			_transcClicked ?? (_transcClicked = new DelegateCommand<TicketHistory>(OnTranscClickedExecuted));

		async void OnTranscClickedExecuted(TicketHistory ticket)
		{
			string[] actions = new[] { "Detail", "Konfirmasi Transfer" };
			string cancelDest = "Batalkan Ticket";

			// Tickets that are confirmed, or in a cancel, rejected, accepted or
			// waiting-confirmation state, skip the action sheet and open the detail page directly.
			if (ticket.IsConfirmed || ticket.Status.Equals("cancel") || ticket.Status.Equals("rejected") || ticket.Status.Equals("accepted") || ticket.Status.Equals("waiting-confirmation"))
			{
				cancelDest = null;
				actions = new[] { "Detail" };

				var qparam = new NavigationParameters
				{
					{TopupDetailPageViewModel.TICKET_ID, ticket}
				};

				await _navigationService.NavigateAsync("TopupDetailPage", qparam);
				return;
			}
			else if (ticket.Status.Equals("waiting-transfer"))
			{
				actions = new[] { "Detail", "Konfirmasi Transfer" };
			}

			// cancelDest is passed as the destructive button, so for the remaining statuses the
			// sheet offers Detail, Konfirmasi Transfer and Batalkan Ticket, with Tutup to close.
			string action = await _dialogService.DisplayActionSheetAsync("Opsi", "Tutup", cancelDest, actions);

			if (string.IsNullOrEmpty(action))
			{
				return;
			}

			// Choices are matched by ordinal prefix, so returned text that starts with none of
			// Det, Bat or Konf falls through and does nothing.
			if (action.StartsWith("Det", StringComparison.Ordinal))
			{
				var qparam = new NavigationParameters
				{
					{TopupDetailPageViewModel.TICKET_ID, ticket}
				};

				await _navigationService.NavigateAsync("TopupDetailPage", qparam);
			}
			else if (action.StartsWith("Bat", StringComparison.Ordinal))
			{
				if (ticket.Status.Equals("cancel"))
				{
					await _dialogService.DisplayAlertAsync("CANCEL TOPUP", "Topup sudah dibatalkan", "OK");
					return;
				}

				// CancelTicketRequest is async void and is not awaited, so this handler returns
				// before the cancel request finishes.
				bool isXitCancel = await _dialogService.DisplayAlertAsync("CANCEL TOPUP", "Yakin ingin membatalkan Topup deposit ini?", "Ya", "Tidak");
				if (isXitCancel)
				{
					CancelTicketRequest(ticket);
				}
			}
			else if (action.StartsWith("Konf", StringComparison.Ordinal))
			{
				///// Pilih Cara Konfirm
				string[] actionsUp = new[] { "Dari Kamera", "Dari Galeri" };
				string action2 = await _dialogService.DisplayActionSheetAsync("Pilih Bukti Transfer", "Batal", null, actionsUp);
				if (string.IsNullOrEmpty(action2))
				{
					return;
				}

				// The cases match the exact strings in actionsUp; both pickers end in
				// TopupConfirmation when a photo comes back.
				switch (action2)
				{
					case "Dari Kamera":
						await CameraPhotoPicker(ticket);
						break;
					case "Dari Galeri":
						await PhotoPicker(ticket);
						break;
				}
			}
		}

		/////// TOPUP CONFIRM
		async Task CameraPhotoPicker(TicketHistory ticket)
		{
			// Permission is requested only when the check does not return Granted, and the status
			// from the request replaces it. Any result other than Granted leads to the denial
			// alert.
			PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
			if (status != PermissionStatus.Granted)
			{
				var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);
				status = results[Permission.Camera];
			}

			if (status == PermissionStatus.Granted)
			{
				// The cached-file path is only used to log its parent directory; the capture below
				// takes its own options and is not given this path.
				var dir = DependencyService.Get<ILocalFileProvider>().SetCachedFile("bukti_transfer");
				string tonoc = Directory.GetParent(dir).FullName;
				Console.WriteLine("DIR CAM: " + tonoc);
				MediaFile path = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
				{
					Name = "bukti_transfer.jpg",
					AllowCropping = true,
					CompressionQuality = 80,
					PhotoSize = PhotoSize.Small,
					SaveToAlbum = true
				});
				// A null MediaFile means no photo came back, and nothing further happens.
				if (path != null)
				{
					Console.WriteLine("CHOOOSED: " + path.Path);
					TopupConfirmation(ticket, path);
				}
			}
			else
			{
				await _dialogService.DisplayAlertAsync("Permissions Denied", "Unable to take photos.", "OK");
			}
		}
		async Task PhotoPicker(TicketHistory ticket)
		{
			// Same permission flow as CameraPhotoPicker but for storage; the gallery pick asks for
			// medium size at quality 90.
			PermissionStatus status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
			if (status != PermissionStatus.Granted)
			{
				var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
				status = results[Permission.Storage];
			}

			if (status == PermissionStatus.Granted)
			{
				var dir = DependencyService.Get<ILocalFileProvider>().SetCachedFile("bukti_transfer");
				string tonoc = Directory.GetParent(dir).FullName;
				Console.WriteLine("DIR CAM: " + tonoc);
				MediaFile path = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions { PhotoSize = PhotoSize.Medium, CompressionQuality = 90 });
				if (path != null)
				{
					Console.WriteLine("CHOOOSED: " + path.Path);
					TopupConfirmation(ticket, path);
				}
			}
			else
			{
				await _dialogService.DisplayAlertAsync("Permissions Denied", "Unable to choose photos.", "OK");
			}
		}

		/// <summary>
		/// async void and not awaited by the pickers, so they return at its first await; all later
		/// errors are handled inside this method.
		/// </summary>
		async void TopupConfirmation(TicketHistory ticket, MediaFile path)
		{
			PopImageViewer imgViewer  = new PopImageViewer(path, "Kirim", "Batal", "Pertinjau");
			// A false result from Preview means the user declined, so the picked file is deleted
			// and disposed and nothing is sent.
			if (!await imgViewer.Preview())
			{
				try
				{
					if (File.Exists(path.Path))
					{
						File.Delete(path.Path);
					}
					path.Dispose();
					return;
				}
				catch { }
			}

			DependencyService.Get<IMessage>().Show("Mengirim bukti transfer...");
			try
			{
				Dictionary<string, object> formParams = new Dictionary<string, object>();
				// The ticket id and client id travel as text fields next to the image part.
				formParams.Add("id", ticket.Id);
				formParams.Add("client_id", Constants.ClientId);

				// The whole file is read into memory and posted. The local file is deleted
				// afterwards, whatever the server answered.
				string response = await PostMultiPartForm(Constants._API_ENDPOINT + "/deposits/ticket/transfer", File.ReadAllBytes(path.Path), "image", "image/jpeg", formParams, path.Path);
				if (File.Exists(path.Path))
				{
					File.Delete(path.Path);
				}
				path.Dispose();
				DependencyService.Get<IMessage>().Hide();
				Console.WriteLine("TRF CONFIRM: " + response);
				// A non-200 code shows the first server message. Any exception, including one from
				// an empty response string, is reported to Crashes along with the serialized user
				// and shown in an alert.
				TopupModel cancelDeposite = JsonConvert.DeserializeObject<TopupModel>(response);
				if (cancelDeposite.Status.Code == 200)
				{
					await _dialogService.DisplayAlertAsync("BERHASIL", $"Konfirmasi Transfer sudah dikirim", "OK");
					// This reload uses the same date rule as pull-to-refresh and the reload after a
					// cancel.
					LoadTranscReports(!IsEndDateChanged || !IsStartDateChanged);
				}
				else
				{
					await _dialogService.DisplayAlertAsync("KESALAHAN", $"{cancelDeposite.Status.Message[0] ?? ""}", "OK");
				}
			}
			catch (Exception ex)
			{
				DependencyService.Get<IMessage>().Hide();
				var properties = new Dictionary<string, string> { { "SAP USER", JsonConvert.SerializeObject(Constants.Me) } };
				Crashes.TrackError(ex, properties);
				await _dialogService.DisplayAlertAsync("KESALAHAN", $"Gagal cancel topup, errcode: {ex.Message}", "OK");
			}
		}

		public async Task<string> PostMultiPartForm(string url, byte[] file, string paramName, string contentType, Dictionary<string, object> nvc, string path)
		{
			// The boundary is a dash prefix plus the current tick count in hex.
			string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
			// Every part opens with CRLF, two dashes and the boundary. With the two fields from
			// TopupConfirmation, the body is: boundary, id part, boundary, client_id part,
			// boundary, image header and bytes, then the closing boundary ending in two dashes.
			byte[] boundarybytes = System.Text.Encoding.UTF8.GetBytes("\r\n--" + boundary + "\r\n");

			HttpWebRequest wr = (HttpWebRequest)WebRequest.Create(url);
			wr.ContentType = "multipart/form-data; boundary=" + boundary;
			wr.Method = "POST";
			wr.Headers["Authorization"] = Constants.Authorization;

			Stream rs = await wr.GetRequestStreamAsync();

			string formdataTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
			foreach (string key in nvc.Keys)
			{
				await rs.WriteAsync(boundarybytes, 0, boundarybytes.Length);
				string formitem = string.Format(formdataTemplate, key, nvc[key]);
				byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);
				await rs.WriteAsync(formitembytes, 0, formitembytes.Length);
			}
			await rs.WriteAsync(boundarybytes, 0, boundarybytes.Length);
			string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
			// filename carries the full path that was passed in, not just the file name.
			string header = string.Format(headerTemplate, paramName, path, contentType);
			byte[] headerbytes = System.Text.Encoding.UTF8.GetBytes(header);
			await rs.WriteAsync(headerbytes, 0, headerbytes.Length);
			await rs.WriteAsync(file, 0, file.Length);
			byte[] trailer = System.Text.Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
			await rs.WriteAsync(trailer, 0, trailer.Length);

			string responseString = string.Empty;
			WebResponse wresp = null;
			// Any failure while getting or reading the response is swallowed, and the method
			// returns an empty string.
			try
			{
				wresp = await wr.GetResponseAsync();
				Stream stream2 = wresp.GetResponseStream();
				StreamReader reader2 = new StreamReader(stream2);
				responseString = reader2.ReadToEnd();
			}
			catch (Exception)
			{
			}
			finally
			{
				if (wresp != null)
				{
					wresp = null;
				}
				wr = null;
			}

			return responseString;
		}

		private async void CancelTicketRequest(TicketHistory ticket)
		{
			// Cancels whatever request holds the shared token, including an in-flight history
			// load.
			if (_ct != null)
			{
				_ct.Cancel();
			}

			_ct = new CancellationTokenSource();
			try
			{
				var qParams = new
				{
					client_id = Constants.ClientId,
					id = ticket.Id
				};
				var cancelDeposite = await _api.TopupDepositeCancel(qParams, Constants.Authorization, _ct.Token);
				// On code 200 the list reloads with the same date rule as pull-to-refresh;
				// otherwise the message array is shown as JSON.
				if (cancelDeposite.Status.Code == 200)
				{
					await _dialogService.DisplayAlertAsync("BERHASIL CANCEL", $"Topup deposit berhasil dibatalkan", "OK");
					LoadTranscReports(!IsEndDateChanged || !IsStartDateChanged);
				}
				else
				{
					await _dialogService.DisplayAlertAsync("KESALAHAN", $"Gagal cancel topup, {JsonConvert.SerializeObject(cancelDeposite.Status.Message)}", "OK");
				}
			}
			catch (Exception ex)
			{
				var properties = new Dictionary<string, string> { { "SAP USER", JsonConvert.SerializeObject(Constants.Me) } };
				Crashes.TrackError(ex, properties);
				await _dialogService.DisplayAlertAsync("KESALAHAN", $"Gagal cancel topup, errcode: {ex.Message}", "OK");
			}
		}

		private async void LoadTranscReports(bool last = false)
		{
			if (_ct != null)
			{
				_ct.Cancel();
			}

			_ct = new CancellationTokenSource();
			IsBusy = true;

			try
			{
				// With last true, exp_from and exp_to go out empty; otherwise both dates are sent
				// as zero-padded year-month-day strings.
				var queryParam = new
				{
					client_id = Constants.ClientId,
					exp_from = last ? "" : $"{FormDateFrom.ToString("yyyy-MM-dd")}",
					exp_to = last ? "" : $"{FormDateTo.ToString("yyyy-MM-dd")}",
				};
				var histData = await _api.GetTopupTicketHistory(queryParam, Constants.Authorization, _ct.Token);
				// Results are sorted newest first by CreatedAt before they replace the bound
				// collection.
				DepositHistories = new ObservableCollection<TicketHistory>(histData.Details.TicketHistories.OrderByDescending(x => x.CreatedAt));

				IsBusy = false;
				// IsNoData is true when the collection is null or empty, so the empty-state view
				// follows each load, whether it succeeded or failed.
				IsNoData = DepositHistories == null || DepositHistories.Count < 1;
			}
			catch (Exception ex)
			{
				Utils.Utils.SendErrReport(ex);
				IsBusy = false;
				IsNoData = DepositHistories == null || DepositHistories.Count < 1;

				// Errors are checked in order. A message containing "the ssl" gets a connection
				// alert. An ApiException shows the code from its body read as DepositHistoryModel,
				// or its HTTP status if reading fails. Other exceptions are only reported and
				// logged.
				if (ex.Message?.ToLower().Contains("the ssl") ?? false)
				{
					await _dialogService.DisplayAlertAsync("KESALAHAN", $"Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
					return;
				}
				else if (ex is ApiException apiEx)
				{
					try
					{
						DepositHistoryModel rd = apiEx.GetContentAs<DepositHistoryModel>();
						await _dialogService.DisplayAlertAsync("KESALAHAN, ERRCODE: ", $"{rd.Status.Code.ToString() ?? ""}", "OK");
					}
					catch (Exception)
					{
						await _dialogService.DisplayAlertAsync("KESALAHAN", $"Terjadi kesalahan tak terduga, errcode: {apiEx.StatusCode.ToString()}", "OK");
					}
				}
				Console.WriteLine("GAGAL GET REPORT: " + ex.Message);
			}
		}
	}
}
