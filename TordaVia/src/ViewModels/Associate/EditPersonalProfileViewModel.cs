/*
 * Loads the bound fields from Constants.Me when the view model is made. An area pick travels to
 * LocationSelectorPage and comes back through OnNavigatedTo into _location and the shown address.
 * SaveProfile posts the fields with Constants.Authorization. Only a 200 status replaces the held
 * user and notifies other screens; an error status or an exception leaves Constants.Me unchanged.
 */
using System;
using TordaVia.Models.APIModels.Product;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.ViewModels.Flight;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Associate
{
    /// <summary>
    /// The signed-in user's personal data: name, birth date and address (the area chosen in LocationSelectorPage,
    /// then the detail). SIMPAN sends them to /profiles/update_user; once saved they are the user's own
    /// (Constants.Me, and "updatename" for the screens that show the user).
    /// </summary>
    public class EditPersonalProfileViewModel : BindableBase, INavigatedAware
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        private string _personalName;
        private DateTime _personalBorn;
        private string _personalAddr;
        private Color _fieldAddrColor;
        private string _personalAddrDetail;
        /// <summary>
        /// Null until a subdistrict comes back from LocationSelectorPage. While it is null, saving
        /// keeps the user's current subdistrict and address.
        /// </summary>
        private LocationObj _location;
        private DelegateCommand _selectAddressAction;
        private DelegateCommand _saveProfileAction;

        public EditPersonalProfileViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            // Reads Constants.Me directly, so the page needs a signed-in user; with Me null the
            // next line throws.
            var me = Constants.Me;
            PersonalName = me.Name;
            // A user with no birth date starts at today's date, and that date is sent on save
            // unless it is changed.
            PersonalBorn = me.BirthDate ?? DateTime.Today;
            PersonalAddrDetail = me.AddressDetail;
            ShowAddress(me.Address?.Subdistrict, me.Address?.City, me.Address?.Province);
        }

        public string PersonalName
        {
            get => _personalName;
            set => SetProperty(ref _personalName, value);
        }

        public DateTime PersonalBorn
        {
            get => _personalBorn;
            set => SetProperty(ref _personalBorn, value);
        }

        public string PersonalAddr
        {
            get => _personalAddr;
            set => SetProperty(ref _personalAddr, value);
        }

        public Color FieldAddrColor
        {
            get => _fieldAddrColor;
            set => SetProperty(ref _fieldAddrColor, value);
        }

        public string PersonalAddrDetail
        {
            get => _personalAddrDetail;
            set => SetProperty(ref _personalAddrDetail, value);
        }

        /// <summary>
        /// Asks the selector to start at the province list; the pick comes back through
        /// OnNavigatedTo.
        /// </summary>
        public DelegateCommand SelectAddressAction => _selectAddressAction ?? (_selectAddressAction = new DelegateCommand(async () =>
            await _navigationService.NavigateAsync("LocationSelectorPage", new NavigationParameters { { LocationSelectorPageViewModel.LOAD_PROVINCE, true } })));

        public DelegateCommand SaveProfileAction => _saveProfileAction ?? (_saveProfileAction = new DelegateCommand(SaveProfile));

        /// <summary>
        /// "Subdistrict, City, Province", or a grey prompt while there is none.
        /// </summary>
        private void ShowAddress(string subdistrict, string city, string province)
        {
            // Only the subdistrict decides whether the address counts as known. When it is set, a
            // missing city or province still shows as an empty part between commas.
            var known = !string.IsNullOrEmpty(subdistrict);
            PersonalAddr = known ? subdistrict + ", " + city + ", " + province : "Pilih Kecamatan, Kota, Provinsi";
            FieldAddrColor = known ? Color.FromHex("#333333") : Color.FromHex("#CCCCCC");
        }

        /// <summary>
        /// Because this is async void, failures must be caught here. The catch also hides the
        /// loading dialog that was shown before the call.
        /// </summary>
        private async void SaveProfile()
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Menyimpan...");
            try
            {
                var me = Constants.Me;
                // subdistrict_id is the newly picked one, else the stored one, else null when the
                // user has no address. The birth date goes as year-month-day text.
                var r = await _api.EditPersonalProfile(new
                {
                    client_id = Constants.ClientId,
                    name = PersonalName,
                    birth_date = PersonalBorn.ToString("yyyy-MM-dd"),
                    subdistrict_id = _location?.Id ?? me.Address?.SubdistrictId,
                    address_detail = PersonalAddrDetail
                }, Constants.Authorization);
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                // Any status other than 200 shows the server's first message and stops, leaving
                // Constants.Me and the page as they were.
                if (r.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", r.Status.Message[0], "OK");
                    return;
                }
                // Builds the updated user from FlightSearchPageViewModel.Clone(me) and hands it to
                // UpdateUser, which replaces Me and writes the session to Preferences.
                var user = FlightSearchPageViewModel.Clone(me);
                // The stored user gets the trimmed name and detail, while the request above sent
                // them untrimmed.
                user.Name = PersonalName.Trim();
                user.BirthDate = PersonalBorn.Date;
                user.AddressDetail = PersonalAddrDetail?.Trim() ?? "";
                // Without a new pick, the user keeps the address it already had.
                if (_location != null)
                {
                    user.Address = new AddressAddressSub { SubdistrictId = _location.Id, Subdistrict = _location.SubDistric, City = _location.City, Province = _location.Province };
                }
                Constants.UpdateUser(user);
                // Sent with Application.Current as the sender, so subscribers match on Application
                // as the sender type and the user's type as the argument.
                MessagingCenter.Send(Application.Current, "updatename", user);
                await _dialogService.DisplayAlertAsync("BERHASIL", r.Status.Message[0], "OK");
                await _navigationService.GoBackAsync();
            }
            catch (Exception e)
            {
                // Hidden here as well, because an exception from the call skips the HideLoading
                // after it.
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                Utils.Utils.SendErrReport(e);
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga. " + e.Message, "OK");
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// LocationSelectorPage comes back with the chosen subdistrict under LOCATION_RETURN.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // GetValue gives null when the key is absent, as on first arrival, so the address
            // shown from Constants.Me stays.
            var location = parameters.GetValue<LocationObj>(LocationSelectorPageViewModel.LOCATION_RETURN);
            if (location != null)
            {
                _location = location;
                ShowAddress(location.SubDistric, location.City, location.Province);
            }
        }
    }
}
