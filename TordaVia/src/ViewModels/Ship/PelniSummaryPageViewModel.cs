/*
 * Shows the picked Pelni fare, builds one passenger row per traveler and issues the booking.
 * OnNavigatedTo runs once: it reads the query and the fare, sums the price and creates the rows.
 * OnTravelerSelectedExecuted lets ShipTravelerFiller fill a row and puts the result back at that
 * row's position. OnIssueExecuted checks the names and flattens the rows into numbered form
 * fields. It then posts them and, on success, opens the report detail with the new transaction id.
 * The row order and the Ids numbering must stay in step, because both the row replacement and the
 * field suffixes rely on them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TordaVia.Models.Flight;
using TordaVia.Resources;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Views.Ship;
using static TordaVia.Models.APIModels.Ship.ShipModel;

namespace TordaVia.ViewModels.Ship
{
    /// <summary>
    /// The picked Pelni fare (PelniSearchResultViewModel.SELECTED_FARE) for the query (SEARCH_QUERY): the trip, one row
    /// per passenger (the men, the women, then the infants) filled through ShipTravelerFiller, and the price. Issuing
    /// sends the booking to /pelni/booking_issued, paid from the deposit, and opens the report detail.
    /// </summary>
    public class PelniSummaryPageViewModel : BindableBase, INavigatedAware
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
        private ShipScheduleSearch _query;
        private ShipScheduleFare _fare;
        private string _route;
        /// <summary>
        /// This is the fare total plus the admin fee, set once when the page opens.
        /// </summary>
        private long _totalPrice;
        private ObservableCollection<FlightTraveler> _travelers;
        private DelegateCommand<FlightTraveler> _onTravelerSelected;
        private DelegateCommand _issueCommand;

        public PelniSummaryPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
        }

        public ShipScheduleFare Fare { get => _fare; set => SetProperty(ref _fare, value); }
        public string Route { get => _route; set => SetProperty(ref _route, value); }
        public long TotalPrice { get => _totalPrice; set => SetProperty(ref _totalPrice, value); }
        public ObservableCollection<FlightTraveler> Travelers { get => _travelers; set => SetProperty(ref _travelers, value); }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // The setup runs only on the first arrival; a later visit keeps the passenger data
            // already filled in.
            if (_query != null || !parameters.ContainsKey(PelniSearchResultViewModel.SELECTED_FARE))
                return;
            _query = parameters.GetValue<ShipScheduleSearch>(PelniSearchResultViewModel.SEARCH_QUERY);
            Fare = parameters.GetValue<ShipScheduleFare>(PelniSearchResultViewModel.SELECTED_FARE);
            Route = _query.Origin.Name + " → " + _query.Destination.Name;
            // For example, a TotalFare of 350000 and an Admin of 5000 give 355000.
            TotalPrice = Fare.TotalFare + Fare.Admin;
            // Ids is the row of the traveler, Index its number among those of its age.
            var travelers = new List<FlightTraveler>();
            // With AdtM 2, AdtF 1 and Inf 2, this gives adults with Ids 0 to 2, of whom only Ids 2
            // is female. The infants then get Ids 3 and 4, with Index 0 and 1.
            for (int i = 0; i < _query.AdtM + _query.AdtF; i++)
                travelers.Add(new FlightTraveler { Ids = i, Index = i, Age = FlightTraveler.Ages.Adult, IsFemale = i >= _query.AdtM });
            for (int i = 0; i < _query.Inf; i++)
                travelers.Add(new FlightTraveler { Ids = travelers.Count, Index = i, Age = FlightTraveler.Ages.Infant, Birthday = DateTime.Today });
            Travelers = new ObservableCollection<FlightTraveler>(travelers);
        }

        public DelegateCommand<FlightTraveler> OnTravelerSelected =>
            _onTravelerSelected ?? (_onTravelerSelected = new DelegateCommand<FlightTraveler>(OnTravelerSelectedExecuted));

        private async void OnTravelerSelectedExecuted(FlightTraveler traveler)
        {
            // Replacing the item at filled.Ids works because Ids equals the row's position as set
            // in OnNavigatedTo. Replacing it in the ObservableCollection also refreshes that row.
            await ShipTravelerFiller.Fill(traveler, traveler.Index, filled => Travelers[filled.Ids] = filled);
        }

        /// <summary>
        /// The title as the traveler form lists it: Tn. for a man, Nn. or Ny. for a woman, Tn. or Nn. for an infant.
        /// </summary>
        private static string TitleOf(FlightTraveler t)
        {
            if (t.Age != FlightTraveler.Ages.Adult)
                return t.Title == 1 ? AppResource.TravelerMs : AppResource.TravelerMr;
            if (!t.IsFemale)
                return AppResource.TravelerMr;
            return t.Title == 1 ? AppResource.TravelerMrs : AppResource.TravelerMs;
        }

        public DelegateCommand IssueCommand =>
            _issueCommand ?? (_issueCommand = new DelegateCommand(OnIssueExecuted));

        private async void OnIssueExecuted()
        {
            // Only the name is checked; an empty Uid still goes out as identity_number_i.
            if (Travelers.Any(t => string.IsNullOrEmpty(t.Name)))
            {
                await _dialogService.DisplayAlertAsync("PERINGATAN", "Lengkapi data semua penumpang", "OK");
                return;
            }
            var data = new Dictionary<string, string>
            {
                { "client_id", Constants.ClientId },
                { "fare_id", Fare.FareId },
                { "adt_m", _query.AdtM.ToString() },
                { "adt_f", _query.AdtF.ToString() },
                { "inf", _query.Inf.ToString() },
            };
            // Fields are suffixed by row index, so the backend gets the men first, then the women,
            // then the infants. This matches the adt_m, adt_f and inf counts above.
            for (int i = 0; i < Travelers.Count; i++)
            {
                var t = Travelers[i];
                data.Add("title_" + i, TitleOf(t));
                data.Add("name_" + i, t.Name);
                data.Add("identity_number_" + i, t.Uid);
                // Only infants send a birth date.
                if (t.Age == FlightTraveler.Ages.Infant)
                    data.Add("birth_date_" + i, t.Birthday.ToString("yyyy-MM-dd"));
            }
            UserDialogs.Instance.ShowLoading("Memproses tiket...");
            try
            {
                var res = await _api.PelniBookingIssued(data, Constants.Authorization, CancellationToken.None);
                // The loading overlay is hidden on each handled path before any alert is shown.
                UserDialogs.Instance.HideLoading();
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message?.FirstOrDefault() ?? "", "OK");
                    return;
                }
                // The new transaction id comes back as a string and is parsed to a long before it
                // is passed on.
                await _navigationService.NavigateAsync("PelniReportDetail", new NavigationParameters
                {
                    { PelniReportDetailPageViewModel.TRANSACTION, long.Parse(res.Details.Transaction.Id) }
                });
            }
            catch (ApiException e)
            {
                Utils.Utils.SendErrReport(e);
                UserDialogs.Instance.HideLoading();
                await _dialogService.DisplayAlertAsync("KESALAHAN", e.Content ?? "", "OK");
            }
            catch (HttpRequestException e)
            {
                Utils.Utils.SendErrReport(e);
                UserDialogs.Instance.HideLoading();
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + e.Message, "OK");
            }
        }
    }
}
