/*
 * Prepares and submits a flight booking from a chosen fare. OnNavigatedTo reads the query, tickets
 * and fare once, splits the fare IDs into departure and return IDs stored on the query, builds the
 * leg labels, and creates one empty traveler row per passenger. Rows are replaced as
 * FlightTravelerFiller completes them and as medical kits are chosen. BookingAction checks the
 * rows and contact, asks for confirmation, and posts a form built from the query, the fare and
 * each row mapped by Passenger. Fare.Details.BookStat selects the issued or regular endpoint, and
 * a status of 200 opens FlightDetailReportPage for the new transaction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Models.Flight;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Views.Flight;

namespace TordaVia.ViewModels.Flight
{
    /// <summary>
    /// The summary's work: its passengers, the contact and the booking.
    /// </summary>
    public partial class FlightSummaryPageViewModel : INavigatedAware
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;

        public FlightSummaryPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            // The contact fields start from the signed-in user's data and are null when
            // Constants.Me is null.
            ContactName = Constants.Me?.Name;
            ContactPhone = Constants.Me?.PhoneNumber;
            ContactEmail = Constants.Me?.Email;
        }

        public SearchDomestic Query { get; private set; }
        public FlightTicket Departure { get; private set; }
        public FlightTicket Return { get; private set; }
        public FareUpdated Fare { get; private set; }

        private ObservableCollection<FlightTraveler> _travelers = new ObservableCollection<FlightTraveler>();
        public ObservableCollection<FlightTraveler> Travelers { get => _travelers; set => SetProperty(ref _travelers, value); }

        private string _departureLabel;
        public string DepartureLabel { get => _departureLabel; set => SetProperty(ref _departureLabel, value); }

        private string _returnLabel;
        public string ReturnLabel { get => _returnLabel; set => SetProperty(ref _returnLabel, value); }

        private bool _isRoundTrip;
        public bool IsRoundTrip { get => _isRoundTrip; set => SetProperty(ref _isRoundTrip, value); }

        private long _totalPrice;
        public long TotalPrice { get => _totalPrice; set => SetProperty(ref _totalPrice, value); }

        private string _contactName;
        public string ContactName { get => _contactName; set => SetProperty(ref _contactName, value); }

        private string _contactPhone;
        public string ContactPhone { get => _contactPhone; set => SetProperty(ref _contactPhone, value); }

        private string _contactEmail;
        public string ContactEmail { get => _contactEmail; set => SetProperty(ref _contactEmail, value); }

        public DelegateCommand<FlightTraveler> OnTravelerSelected => new DelegateCommand<FlightTraveler>(async traveler =>
        {
            // The filler is told whether the flight is international, whether a NIK is required,
            // and whether GFFForm is "1". A null result leaves the row unchanged. Replacing the
            // item by index makes the collection report the change.
            var filled = await FlightTravelerFiller.Fill(traveler, !Departure.IsDomestic, Fare.Details.IsNikRequired, Fare.Details.GFFForm == "1");
            var i = Travelers.IndexOf(traveler);
            if (filled != null && i >= 0)
                Travelers[i] = filled;
        });

        public DelegateCommand<FlightTraveler> OnMedicalSelectCommand => new DelegateCommand<FlightTraveler>(t => SelectMedical(t, false));
        public DelegateCommand<FlightTraveler> OnMedicalSelectRetCommand => new DelegateCommand<FlightTraveler>(t => SelectMedical(t, true));

        /// <summary>
        /// A medical kit of the leg's additions for the traveler, or none.
        /// </summary>
        private async void SelectMedical(FlightTraveler traveler, bool ret)
        {
            // Kits come from the first schedule object of the chosen leg. Its nested Medical lists
            // are flattened into one list, which is empty when any part is missing.
            var obj = (ret ? Fare.Details.Schedule.Return : Fare.Details.Schedule.Departure)?.FirstOrDefault();
            var kits = obj?.Additions?.Medical?.SelectMany(x => x).ToList() ?? new List<BaggageClz>();
            var pick = await _dialogService.DisplayActionSheetAsync("Medical Kit", "Batal", "Tanpa Medical Kit", kits.Select(k => k.Name).ToArray());
            // A dismissed sheet or "Batal" changes nothing. Any other text not among the kit
            // names, such as "Tanpa Medical Kit", finds no kit, so the leg's kit is set to null.
            if (pick == null || pick == "Batal")
                return;
            var kit = kits.FirstOrDefault(k => k.Name == pick);
            if (ret)
                traveler.MedicalKitRet = kit;
            else
                traveler.MedicalKitDep = kit;
            // The row is mutated in place, so a clone replaces it to make the collection raise a
            // change for the list.
            Travelers[Travelers.IndexOf(traveler)] = FlightSearchPageViewModel.Clone(traveler);
        }

        public DelegateCommand BookingAction => new DelegateCommand(async () =>
        {
            // Rows start without a name, so this check fails until every passenger has been
            // filled.
            if (Travelers.Any(t => string.IsNullOrEmpty(t.Name)))
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Lengkapi data semua penumpang terlebih dahulu", "OK");
                return;
            }
            if (string.IsNullOrWhiteSpace(ContactName) || string.IsNullOrWhiteSpace(ContactPhone))
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Lengkapi nama dan nomor telepon pemesan", "OK");
                return;
            }
            // A BookStat of "issued" selects the issued endpoint and the warning about paying from
            // the deposit balance.
            var issued = Fare.Details.BookStat == "issued";
            if (!await _dialogService.DisplayAlertAsync("Konfirmasi", issued ? "Tiket maskapai ini langsung issued dan dibayar dari saldo deposit. Lanjutkan?" : "Lanjutkan pemesanan?", "Ya", "Tidak"))
                return;
            // The form takes the departure and return IDs set in OnNavigatedTo. A one-way trip
            // sends an empty selectedIDret.
            var body = new Dictionary<string, string>
            {
                { "client_id", Constants.ClientId },
                { "fare_id", Fare.Details.FareID },
                { "selectedIDdep", Query.SelectedIDdep },
                { "selectedIDret", Query.SelectedIDret ?? "" },
                { "adt", Query.Adult.ToString() },
                { "chd", Query.Child.ToString() },
                { "inf", Query.Infant.ToString() },
                { "contact_name", ContactName },
                { "contact_phone", ContactPhone },
                { "contact_email", ContactEmail ?? "" },
                { "passengers", JsonConvert.SerializeObject(Travelers.Select(Passenger)) },
            };
            UserDialogs.Instance.ShowLoading("Memproses Pemesanan...");
            try
            {
                // The request uses CancellationToken.None, so it does not depend on any page
                // token.
                var resp = issued ? await _api.FlightBookingIssued(body, Constants.Authorization, CancellationToken.None) : await _api.FlightBooking(body, Constants.Authorization, CancellationToken.None);
                var res = JsonConvert.DeserializeObject<FlightBookingModel>(await resp.Content.ReadAsStringAsync());
                UserDialogs.Instance.HideLoading();
                // A null parse result or a status other than 200 shows the first message and keeps
                // the user on this page.
                if (res?.Status?.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("GAGAL BOOKING", res?.Status?.Message?.FirstOrDefault() ?? "", "OK");
                    return;
                }
                await _navigationService.NavigateAsync("FlightDetailReportPage", new NavigationParameters
                {
                    { FlightDetailReportPageViewModel.REPORT_TRANSACTION_ID, res.Details.Transaction.Id.ToString() },
                });
            }
            catch (Exception e)
            {
                // The loading overlay is hidden on the failure path as well, or it would stay on
                // screen.
                UserDialogs.Instance.HideLoading();
                Utils.Utils.SendErrReport(e);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Gagal melakukan pemesanan. " + e.Message, "OK");
            }
        });

        /// <summary>
        /// A passenger as the booking sends it: the title index read as the airline's title for the age.
        /// </summary>
        private static object Passenger(FlightTraveler t)
        {
            // The name splits at the first space: "word1 word2 word3" gives first name "word1" and
            // last name "word2 word3". A one-word name is sent as both first and last name.
            var names = (t.Name ?? "").Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var adult = t.Age == FlightTraveler.Ages.Adult;
            return new
            {
                type = adult ? "adt" : t.Age == FlightTraveler.Ages.Child ? "chd" : "inf",
                title = adult ? new[] { "MR", "MRS", "MS" }[Math.Max(0, Math.Min(2, t.Title))] : (t.Title == 0 ? "MSTR" : "MISS"),
                first_name = names.FirstOrDefault(),
                last_name = names.Length > 1 ? names[1] : names.FirstOrDefault(),
                birth_date = t.Birthday.ToString("yyyy-MM-dd"),
                national = t.SelectedNatCode?.Code ?? "ID",
                phone = t.Phone ?? "",
                id_number = t.Uid ?? "",
            };
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Only the first arrival that carries a fare fills the page, so coming back from the
            // traveler filler keeps the filled rows.
            if (!parameters.ContainsKey(FLIGHT_FARE) || Fare != null)
                return;
            Query = parameters.GetValue<SearchDomestic>(FLIGHT_QUERY_DOM);
            Departure = parameters.GetValue<FlightTicket>(FLIGHT_DEP);
            Return = parameters.GetValue<FlightTicket>(FLIGHT_RET);
            Fare = parameters.GetValue<FareUpdated>(FLIGHT_FARE);
            // FareID is a comma list. The departure takes as many IDs as it has domestic segments,
            // and the return takes the rest. Example: "a,b,c" with a 2-segment departure gives
            // "a,b" and "c".
            var ids = Fare.Details.FareID?.Split(',') ?? new string[0];
            Query.SelectedIDdep = string.Join(",", ids.Take(Departure.FlightsDom.Count));
            Query.SelectedIDret = Return != null ? string.Join(",", ids.Skip(Departure.FlightsDom.Count)) : null;
            string Label(FlightTicket t) => $"{t.BoardingAirport} → {t.DepartureAirport} · {t.FlightNo} · {t.BoardingTime.ToString("ddd, dd MMM yyyy HH:mm", CultureInfo.GetCultureInfo("id-ID"))}";
            DepartureLabel = Label(Departure);
            IsRoundTrip = Return != null;
            ReturnLabel = Return != null ? Label(Return) : "";
            TotalPrice = Fare.Details.RealPrice;
            var list = new List<FlightTraveler>();
            // Index counts within an age group, while Ids counts across all rows. Example: 2
            // adults and 1 child give Ids 0, 1, 2 and Index 0, 1, 0. Title −1 marks a title not
            // yet chosen.
            void Add(long count, FlightTraveler.Ages age)
            {
                for (var i = 0; i < count; i++)
                    list.Add(new FlightTraveler { Age = age, Index = i, Ids = list.Count, Title = -1 });
            }
            Add(Query.Adult, FlightTraveler.Ages.Adult);
            Add(Query.Child, FlightTraveler.Ages.Child);
            Add(Query.Infant, FlightTraveler.Ages.Infant);
            Travelers = new ObservableCollection<FlightTraveler>(list);
        }
    }
}
