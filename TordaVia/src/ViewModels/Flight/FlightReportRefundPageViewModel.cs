/*
 * Loads a list of refund or rebook report entries from the API and exposes it to the page with
 * busy and no-data flags, date-range bounds and commands. Navigating in with a mode parameter sets
 * RefundOrRebook and Title, then loads the list on the main thread without a date filter. The two
 * date-picker commands each mark their date as changed, and once both have changed they restart
 * the timer, whose callback reloads the list filtered by the form dates. Every load shares _ct, so
 * starting one cancels the request still in flight. Tapping an entry opens the detail page with
 * that entry's id and mode.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Utils;
using TordaVia.ViewModels;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Flight
{
	public class FlightReportRefundPageViewModel : BindableBase, INavigatedAware
	{
		/// <summary>
		/// Navigation parameter keys read in OnNavigatedTo: a true value under FORCE_REFRESH
		/// reloads at once, and the string under REFUND_OR_REBOOK sets the mode.
		/// </summary>
		public static readonly string FORCE_REFRESH = "force.refresh";
		public static readonly string REFUND_OR_REBOOK = "flight.refund.rebook";

		private ObservableCollection<FlightRefundReportDetail> _reportData;
		private DelegateCommand<FlightRefundReportDetail> _transcClicked;
		private bool _isBusy;
		/// <summary>
		/// Token source of the latest request; each load cancels the previous one and replaces it,
		/// so a slower earlier response cannot overwrite a newer list.
		/// </summary>
		private CancellationTokenSource _ct;
		private bool _isNoData;
		private string _title = "...";
		private readonly INavigationService _navigationService;
		private readonly IPageDialogService _dialogService;
		private readonly IGrassAPI _api;
		private DateTime _formDateFrom;
		private DateTime _formDateTo;
		private DateTime _maxStartDate;
		private DateTime _minStartDate;
		private DateTime _maxEndDate;
		private DateTime _minEndDate;
		private DelegateCommand _onRefresh;
		private DelegateCommand<object> _startDateChanged;
		/// <summary>
		/// Built in the constructor with a one-second interval; only the date-change handlers stop
		/// and restart it, and its callback runs a date-filtered load.
		/// </summary>
		private StoppableTimer _st;

		/// <summary>
		/// Exactly "refund" selects the refund endpoint and title; any other value selects the
		/// rebook endpoint and title.
		/// </summary>
		public string RefundOrRebook { get; private set; } = "refund";

		public FlightReportRefundPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
		{
			_navigationService = navigationService;
			_dialogService = dialogService;
			_api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
			if (DesignMode.IsDesignModeEnabled)
			{
				var jsonString = "{  \"status\": {    \"code\": 200,    \"confirm\": \"success\",    \"message\": [      \"Berhasil mendapatkan report\"    ]  },  \"details\": [    {      \"id\": 1,      \"total_refund\": 0,      \"status\": \"request-processed\",      \"created_at\": \"2018-11-25 21:32:59\"    },    {      \"id\": 11,      \"total_refund\": 0,      \"status\": \"request-processed\",      \"created_at\": \"2018-11-26 18:42:59\"    },    {      \"id\": 14,      \"total_refund\": 2345678,      \"status\": \"waiting-confirmation\",      \"created_at\": \"2018-11-26 13:22:59\"    },    {      \"id\": 12,      \"total_refund\": 1345670,      \"status\": \"waiting-confirmation\",      \"created_at\": \"2018-11-26 09:02:59\"    },    {      \"id\": 21,      \"total_refund\": 0,      \"status\": \"request-processed\",      \"created_at\": \"2018-11-26 05:12:59\"    },    {      \"id\": 16,      \"total_refund\": 0,      \"status\": \"request-processed\",      \"created_at\": \"2018-11-27 22:52:59\"    },    {      \"id\": 17,      \"total_refund\": 0,      \"status\": \"request-processed\",      \"created_at\": \"2018-11-27 19:52:59\"    },    {      \"id\": 22,      \"total_refund\": 1625412,      \"status\": \"waiting-confirmation\",      \"created_at\": \"2018-11-28 05:52:59\"    },    {      \"id\": 23,      \"total_refund\": 3241432,      \"status\": \"waiting-confirmation\",      \"created_at\": \"2018-11-28 09:52:59\"    },    {      \"id\": 19,      \"total_refund\": 0,      \"status\": \"request-processed\",      \"created_at\": \"2018-11-29 09:52:59\"    }  ]}";
				var mod = JsonConvert.DeserializeObject<FlightRefundReportModel>(jsonString);
				ReportData = new ObservableCollection<FlightRefundReportDetail>(mod.Details);

			}

			// Both form dates and the start-date limit begin one day ahead of now.
			FormDateTo = DateTime.Now.AddDays(1);
			FormDateFrom = DateTime.Now.AddDays(1);
			MaxStartDate = DateTime.Now.AddDays(1);
			_st = new StoppableTimer(TimeSpan.FromSeconds(1), () =>
			{
				LoadTranscReports();

			});
		}

		public ObservableCollection<FlightRefundReportDetail> ReportData
		{
			get => _reportData;
			set => SetProperty(ref _reportData, value);
		}

		/// <summary>
		/// When last is true both date fields are sent as empty strings, so the request carries no
		/// date range; otherwise each date is sent in yyyy-MM-dd form.
		/// </summary>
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
				var reqModel = new FlightRefundReportRequestModel(Constants.ClientId, last ? "" : FormDateFrom.ToString("yyyy-MM-dd"), last ? "" : FormDateTo.ToString("yyyy-MM-dd"));
				Console.WriteLine(RefundOrRebook + " REQ: " + JsonConvert.SerializeObject(reqModel));
				FlightRefundReportModel resp;
				if (RefundOrRebook.Equals("refund"))
				{
					resp = await _api.GetRefundReport(reqModel, Constants.Authorization, _ct.Token);
				}
				else
				{
					resp = await _api.GetRebookReport(reqModel, Constants.Authorization, _ct.Token);
				}

				// Cleared before the status check so the spinner also stops when the alert path
				// returns early.
				IsBusy = false;
				// A non-200 status shows only the first message and leaves the previous list in
				// place.
				if (resp.Status.Code != 200)
				{
					await _dialogService.DisplayAlertAsync("KESALAHAN", resp.Status.Message[0] ?? "", "OK");
					return;
				}
				Console.WriteLine("RESP REPORT: " + JsonConvert.SerializeObject(resp));
				// Sorted so the newest CreatedAt comes first; IsNoData then follows the new count.
				ReportData = new ObservableCollection<FlightRefundReportDetail>(resp.Details.OrderByDescending(x => x.CreatedAt));
				IsNoData = ReportData.Count < 1;

			}
			catch (ApiException ex)
			{
				// Shows the raw response content; ReportData is untouched, so IsNoData reflects
				// whatever list was already shown.
				Utils.Utils.SendErrReport(ex);
				IsBusy = false;
				IsNoData = ReportData == null || ReportData.Count < 1;
				Console.WriteLine("API ERROR: " + ex.Content);
				await _dialogService.DisplayAlertAsync("KESALAHAN", ex.Content ?? "", "OK");

			}
			catch (TaskCanceledException)
			{
				// Raised when a newer load cancels this one through _ct, so it only resets the
				// flags and shows nothing.
				IsBusy = false;
				IsNoData = ReportData == null || ReportData.Count < 1;
			}
			catch (HttpRequestException ex)
			{
				// Connection failures from HttpClient and from the older WebException path are
				// logged, reported and alerted the same way.
				Utils.Utils.SendErrReport(ex);
				IsBusy = false;
				IsNoData = ReportData == null || ReportData.Count < 1;
				Console.WriteLine("HTTP ERROR: " + ex.Message);
				await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + ex.Message, "OK");
			}
			catch (System.Net.WebException ex)
			{
				Utils.Utils.SendErrReport(ex);
				IsBusy = false;
				IsNoData = ReportData == null || ReportData.Count < 1;
				Console.WriteLine("HTTP ERROR: " + ex.Message);
				await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + ex.Message, "OK");

			}
		}

		public DelegateCommand<FlightRefundReportDetail> TranscClicked => _transcClicked ??
		                                                                  (_transcClicked =
			                                                                  new DelegateCommand<FlightRefundReportDetail>(
				                                                                  OnTranscClickedExecuted));

		private async void OnTranscClickedExecuted(FlightRefundReportDetail reportDetail)
		{
			// The detail page gets the entry id and a bool that is true only in refund mode.
			var navp = new NavigationParameters
			{
				{FlightRefundDetailpageViewModel.REFUND_ID, reportDetail.Id},
				{FlightRefundDetailpageViewModel.IS_REFUND, RefundOrRebook.Equals("refund")}
			};
			await _navigationService.NavigateAsync("FlightRefundDetailpage", navp);

		}

		/// <summary>
		/// Keeps the start at least one day before the end and the end at least one day after the
		/// start, bounding the end at now and the start at one month back; for example, an end on
		/// day 10 gives a latest start of day 9.
		/// </summary>
		private void SetMinMaxDateRange()
		{
			MaxStartDate = FormDateTo.AddDays(-1);
			MinEndDate = FormDateFrom.AddDays(1);
			MaxEndDate = DateTime.Now;
			MinStartDate = DateTime.Now.AddMonths(-1);
		}

		public string Title
		{
			get => _title;
			set => SetProperty(ref _title, value);
		}

		public bool IsBusy
		{
			get => _isBusy;
			set => SetProperty(ref _isBusy, value);
		}

		public bool IsNoData
		{
			get => _isNoData;
			set => SetProperty(ref _isNoData, value);
		}

		public DateTime FormDateFrom
		{
			get => _formDateFrom;
			set => SetProperty(ref _formDateFrom, value);
		}

		public DateTime FormDateTo
		{
			get => _formDateTo;
			set => SetProperty(ref _formDateTo, value);
		}

		public DateTime MaxStartDate
		{
			get => _maxStartDate;
			set => SetProperty(ref _maxStartDate, value);
		}

		public DateTime MinStartDate
		{
			get => _minStartDate;
			set => SetProperty(ref _minStartDate, value);
		}

		public DateTime MaxEndDate
		{
			get => _maxEndDate;
			set => SetProperty(ref _maxEndDate, value);
		}

		public DateTime MinEndDate
		{
			get => _minEndDate;
			set => SetProperty(ref _minEndDate, value);
		}

		/// <summary>
		/// Set to true by the matching picker command and not reset by any code in this class.
		/// </summary>
		public bool IsStartDateChanged { get; private set; }
		public bool IsEndDateChanged { get; private set; }

		public DelegateCommand OnRefreshing => _onRefresh ??
		                                       (_onRefresh = new DelegateCommand(OnOnRefreshingExecuted));

		private void OnOnRefreshingExecuted()
		{
			// Loads without a date filter until both dates have been picked, and filtered by the
			// form dates after that.
			LoadTranscReports(!IsEndDateChanged || !IsStartDateChanged);
		}

		public DelegateCommand<object> StartDateChanged => _startDateChanged ??
		                                                   (_startDateChanged =
			                                                   new DelegateCommand<object>(OnStartDateChangedExecuted));

		private void OnStartDateChangedExecuted(object oo)
		{
			// Casts the command parameter to DateTime; the value is only logged, since the form
			// dates come from the bound properties.
			var dt = (DateTime) oo;
			Console.WriteLine($"START DATE CHANGED: {dt} // {FormDateTo}---{FormDateFrom}");
			IsStartDateChanged = true;
			if (IsStartDateChanged && IsEndDateChanged)
			{
				// Only once both dates have changed; each later change restarts the timer, so the
				// filtered load runs from the restarted timer.
				_st.Stop();
				_st.Start(false);
			}
		}

		private DelegateCommand<object> _endDateChanged;

		public DelegateCommand<object> EndDateChanged => _endDateChanged ??
														 (_endDateChanged = new DelegateCommand<object>(OnEndDateChangedExecuted));

		private void OnEndDateChangedExecuted(object oo)
		{
			var dt = (DateTime)oo;
			Console.WriteLine($"END DATE CHANGED: {dt} // {FormDateTo}---{FormDateFrom}");
			IsEndDateChanged = true;
			if (IsStartDateChanged && IsEndDateChanged)
			{
				_st.Stop();
				_st.Start(false);
			}
		}

		public void OnNavigatedFrom(INavigationParameters parameters)
		{
		}

		public void OnNavigatedTo(INavigationParameters parameters)
		{
			// A missing key yields false for force and null for rof.
			var force = parameters.GetValue<bool>(FORCE_REFRESH);
			var rof = parameters.GetValue<string>(REFUND_OR_REBOOK);
			if (force)
			{
				// Uses the mode held before this navigation, since RefundOrRebook is updated only
				// below.
				LoadTranscReports(!IsEndDateChanged || !IsStartDateChanged);
			}
			if (rof != null)
			{
				RefundOrRebook = rof;
				Title = RefundOrRebook.Equals("refund") ? "Laporan Refund" : "Laporan Rebook";
			}
			else
			{
				// Without a mode parameter no unfiltered load is queued; only the forced reload
				// above can have run.
				return;
			}
			// Queued on the main thread; when it runs it cancels any forced reload still pending
			// through _ct and loads the full list for the new mode.
			Device.BeginInvokeOnMainThread(() =>
			{
				LoadTranscReports(true);

			});
		}
	}
}
