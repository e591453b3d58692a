/*
 * Edits one saved traveler. SetTraveler spreads a MyTraveler into a title index, three identity
 * documents and two country codes. It runs once in the constructor with a blank traveler and again
 * when navigation hands one in. The two country commands change the codes and their shown names on
 * their own. Saving checks the form with FormError, builds the request from the bound fields and
 * the filled document numbers, and passes it to Send. Delete also goes through Send, which goes
 * back on success or shows the server's message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Resources;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Views.Help;

namespace TordaVia.ViewModels.Help
{
    /// <summary>
    /// The saved-traveler editor; TravelerManagerPage opens it with the tapped MyTraveler under
    /// TRAVELER_ID, or with nothing for a new one. Saving goes through /passengers/store, deleting through
    /// /passengers/destroy; either goes back with refresh = true so the list reloads.
    /// </summary>
    public class TravelerEditPagePopViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Navigation key; OnNavigatedTo reads a whole MyTraveler object under it, not an id.
        /// </summary>
        public static string TRAVELER_ID = "traveler.id";

        /// <summary>
        /// Server title codes, in the same order as TitleList, so one index serves both lists:
        /// IdxTitle 1 is shown as AppResource.TravelerMrs and sent as "MRS". The index is -1 while
        /// no title is chosen.
        /// </summary>
        private static readonly string[] TitleCodes = { "MR", "MRS", "MS" };

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        private MyTraveler _curTraveler;
        /// <summary>
        /// One entry per document type, never null after SetTraveler: either the traveler's own
        /// detail object, edited in place, or a new one holding only TipeId.
        /// </summary>
        private TravelersDetail _dataKtp, _dataSim, _dataPassport;
        /// <summary>
        /// Starts true for the constructor's blank traveler; only OnNavigatedTo turns it false, and
        /// only when it gets a traveler.
        /// </summary>
        private bool _isnew = true;
        private int _idxTitle = -1;
        private string _selectedNat, _selectedPassNat;
        /// <summary>
        /// These codes are what the server receives; SelectedNat and SelectedPassNat only hold
        /// display names. A new traveler starts with "ID".
        /// </summary>
        private string _natCode = "ID", _passNatCode = "ID";
        private DelegateCommand _saveFormAction, _delDataAction, _nationalitySelectAction, _passIssuerSelectAction;

        public TravelerEditPagePopViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            // A new traveler's birth date defaults to 17 years before today. The empty Details
            // list makes SetTraveler create three blank documents.
            SetTraveler(new MyTraveler { BirthDate = DateTime.Today.AddYears(-17), Details = new List<TravelersDetail>() });
        }

        /// <summary>
        /// The picker index is sent as TitleCodes[IdxTitle], so this display order must stay
        /// aligned with TitleCodes.
        /// </summary>
        public ObservableCollection<string> TitleList { get; } = new ObservableCollection<string> { AppResource.TravelerMr, AppResource.TravelerMrs, AppResource.TravelerMs };

        /// <summary>
        /// Lower bound for the passport expiry picker; SetTraveler also moves older expiries
        /// forward from it.
        /// </summary>
        public DateTime MinPassValidity { get; } = DateTime.Today;

        public bool Isnew
        {
            get => _isnew;
            set => SetProperty(ref _isnew, value);
        }

        public int IdxTitle
        {
            get => _idxTitle;
            set => SetProperty(ref _idxTitle, value);
        }

        public MyTraveler CurTraveler
        {
            get => _curTraveler;
            set => SetProperty(ref _curTraveler, value);
        }

        public TravelersDetail DataKtp
        {
            get => _dataKtp;
            set => SetProperty(ref _dataKtp, value);
        }

        public TravelersDetail DataSim
        {
            get => _dataSim;
            set => SetProperty(ref _dataSim, value);
        }

        public TravelersDetail DataPassport
        {
            get => _dataPassport;
            set => SetProperty(ref _dataPassport, value);
        }

        public string SelectedNat
        {
            get => _selectedNat;
            set => SetProperty(ref _selectedNat, value);
        }

        public string SelectedPassNat
        {
            get => _selectedPassNat;
            set => SetProperty(ref _selectedPassNat, value);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // ContainsKey handles a missing key, and the type pattern rejects null or another
            // type. In both cases the blank new traveler stays.
            if (parameters.ContainsKey(TRAVELER_ID) && parameters.GetValue<MyTraveler>(TRAVELER_ID) is MyTraveler traveler)
            {
                Isnew = false;
                SetTraveler(traveler);
            }
        }

        private void SetTraveler(MyTraveler traveler)
        {
            // Detail takes the first entry of each type and ignores later duplicates. A missing
            // type gets a fresh detail, so FormError and SaveFormAction can read DataKtp and the
            // others without null checks.
            var details = traveler.Details ?? new List<TravelersDetail>();
            TravelersDetail Detail(string type) => details.FirstOrDefault(x => x.TipeId == type) ?? new TravelersDetail { TipeId = type };
            var passport = Detail("pas");
            // An expiry before today, including an unset DateTime.MinValue, becomes one year from
            // today; a passport that expired yesterday shows today plus one year. This also
            // changes the loaded traveler's own detail object.
            if (passport.DateExpired < MinPassValidity)
                passport.DateExpired = MinPassValidity.AddYears(1);
            DataKtp = Detail("ktp");
            DataSim = Detail("sim");
            DataPassport = passport;
            // A null or unknown title code gives -1, and FormError then rejects the form until a
            // title is picked.
            IdxTitle = Array.IndexOf(TitleCodes, traveler.Title ?? "");
            _natCode = string.IsNullOrEmpty(traveler.NationalityId) ? "ID" : traveler.NationalityId;
            // _natCode must be set first: a passport without an issuing country takes the
            // nationality code as its issuer.
            _passNatCode = string.IsNullOrEmpty(passport.CountryIssued) ? _natCode : passport.CountryIssued;
            SelectedNat = NationName(_natCode);
            SelectedPassNat = NationName(_passNatCode);
            CurTraveler = traveler;
        }

        private static string NationName(string code)
        {
            // A code missing from Constants.Nationlities is shown as the raw code, so the label is
            // never null for a non-null code.
            return Constants.Nationlities.FirstOrDefault(x => x.Code == code)?.Name ?? code;
        }

        public DelegateCommand NationalitySelectAction => _nationalitySelectAction ?? (_nationalitySelectAction = new DelegateCommand(async () =>
        {
            // A null result leaves both the code and the shown name unchanged.
            var sel = await new CountrySelector().Select();
            if (sel != null)
            {
                _natCode = sel.Code;
                SelectedNat = sel.Name;
            }
        }));

        public DelegateCommand PassIssuerSelectAction => _passIssuerSelectAction ?? (_passIssuerSelectAction = new DelegateCommand(async () =>
        {
            var sel = await new CountrySelector().Select();
            if (sel != null)
            {
                _passNatCode = sel.Code;
                SelectedPassNat = sel.Name;
            }
        }));

        /// <summary>
        /// The form's checks, in order; the first that fails is shown and nothing is sent.
        /// </summary>
        private string FormError()
        {
            // Checks run in order and only the first failure is returned.
            if (IdxTitle < 0)
                return "Pilih titel penumpang";
            var name = CurTraveler.Name ?? "";
            // Length counts after trimming, but the pattern sees the untrimmed text. "Al" passes,
            // " A " fails on length, and "Anne-Marie" fails on the hyphen.
            if (name.Trim().Length < 2 || !Regex.IsMatch(name, "^[a-zA-Z\\s]+$"))
                return "Nama hanya boleh berisi huruf, minimal 2 karakter";
            // The phone only needs 5 characters after trimming; its content isn't checked.
            if ((CurTraveler.PhoneNumber ?? "").Trim().Length < 5)
                return "Nomor telepon harus diisi";
            // KTP is optional; when filled it must be exactly 16 digits, so 15 digits fails. SIM
            // and passport numbers aren't checked.
            if (!string.IsNullOrEmpty(DataKtp.Number) && !Regex.IsMatch(DataKtp.Number, "^\\d{16}$"))
                return "Nomor KTP harus 16 digit angka";
            return null;
        }

        public DelegateCommand SaveFormAction => _saveFormAction ?? (_saveFormAction = new DelegateCommand(async () =>
        {
            var error = FormError();
            if (error != null)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", error, "OK");
                return;
            }
            var details = new List<object>();
            // Only documents with a non-blank number are sent. A stored document whose number was
            // cleared is left out of the request.
            foreach (var d in new[] { DataKtp, DataSim, DataPassport }.Where(x => !string.IsNullOrWhiteSpace(x.Number)))
            {
                // The passport sends its issuer code and its expiry as yyyy-MM-dd. KTP and SIM
                // send the nationality code and a null expiry.
                var pas = d.TipeId == "pas";
                details.Add(new
                {
                    id = d.Id,
                    type = d.TipeId,
                    number = d.Number.Trim(),
                    country_issued = pas ? _passNatCode : _natCode,
                    date_expired = pas ? d.DateExpired.ToString("yyyy-MM-dd") : null,
                });
            }
            // FormError has already made IdxTitle at least 0 and Name and PhoneNumber non-null, so
            // this indexing and both Trim calls can't throw.
            await Send("Tidak dapat menyimpan data penumpang. ", () => _api.SaveUpdateTraveler(new
            {
                client_id = Constants.ClientId,
                id = CurTraveler.Id,
                title = TitleCodes[IdxTitle],
                name = CurTraveler.Name.Trim(),
                birth_date = CurTraveler.BirthDate.ToString("yyyy-MM-dd"),
                nationality_id = _natCode,
                phone_number = CurTraveler.PhoneNumber.Trim(),
                email = CurTraveler.Email,
                details,
            }, Constants.Authorization));
        }));

        public DelegateCommand DelDataAction => _delDataAction ?? (_delDataAction = new DelegateCommand(async () =>
        {
            // Only the "Ya" button returns true; "Tidak" does nothing.
            if (await _dialogService.DisplayAlertAsync("HAPUS DATA", "Hapus data penumpang " + CurTraveler.Name + "?", "Ya", "Tidak"))
            {
                await Send("Tidak dapat menghapus data penumpang. ", () => _api.DelTraveler(new { client_id = Constants.ClientId, id = CurTraveler.Id }, Constants.Authorization));
            }
        }));

        /// <summary>
        /// Sends the call; on code 200 goes back to the list with refresh = true, else shows the server's message.
        /// </summary>
        private async System.Threading.Tasks.Task Send(string failure, Func<System.Threading.Tasks.Task<TravelerDataModel>> call)
        {
            // Exceptions thrown by the call are caught here and shown with the caller's failure
            // text before e.Message.
            try
            {
                var resp = await call();
                // The reply's Status is read without a null check.
                if (resp.Status.Code == 200)
                {
                    // The page stays open on any other code, so the user can correct the form and
                    // retry.
                    await _navigationService.GoBackAsync(new NavigationParameters { { "refresh", true } });
                }
                else
                {
                    // Only the first server message is shown; a null one becomes an empty string.
                    await _dialogService.DisplayAlertAsync("KESALAHAN", resp.Status.Message[0] ?? "", "OK");
                }
            }
            catch (Exception e)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", failure + e.Message, "OK");
            }
        }
    }
}
