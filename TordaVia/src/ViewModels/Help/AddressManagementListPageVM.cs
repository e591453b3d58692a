/*
 * Loads the user's saved addresses from the API and lets the user open, add, delete or mark one as
 * primary. GetAddresses is the one refresh path. It runs from the constructor, after a delete with
 * status 200, after SaveAddress, and when OnNavigatedTo receives an address under ADDRESS_KEY from
 * the editor. A tap either returns the chosen address to the caller when IsSelectorMode is on, or
 * opens AddressEditorPage with an "addr" parameter for editing. The navigation parameters "sel"
 * and "add" turn on selector mode and open the editor automatically.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using TordaVia.Helpers;
using TordaVia.Models.APIModels.Product;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.ViewModels.Flight;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Help
{
    public class AddressManagementListPageVM : BindableBase, INavigatedAware
    {
        INavigationService _navigationService;
        IPageDialogService _dialogService;
        IGrassAPI _api;

        /// <summary>
        /// Turned on by a "sel" navigation parameter and not turned off in this class; it decides
        /// what OnAddressClicked does.
        /// </summary>
        bool _isSelectorMode;
        public bool IsSelectorMode
        {
            get => _isSelectorMode;
            set
            {
                _isSelectorMode = value;
                OnPropertyChanged();
            }
        }

        bool _IsNoData;
        public bool IsNoData
        {
            get => _IsNoData;
            set
            {
                _IsNoData = value;
                OnPropertyChanged();
            }
        }

        bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Replaces Addresses with a new collection so the bound list gets one PropertyChanged, and
        /// IsNoData becomes true when the server returns zero addresses. On any exception only
        /// IsLoading is reset, which leaves the previous list and IsNoData as they were.
        /// </summary>
        async Task GetAddresses()
        {
            try
            {
                IsLoading = true;
                UserAddressResponseModel response = await _api.GetAddresses(new { ClientId = Constants.ClientId }, Constants.Authorization);
                // Each element of response.Details.Addresses wraps a UserAddress, which is what
                // the page binds to.
                Addresses = new ObservableCollection<UserAddress>(response.Details.Addresses.Select(x => x.UserAddress));
                IsNoData = (Addresses == null) || (Addresses.Count < 1);

                Console.WriteLine("ADDRESSES: " + Newtonsoft.Json.JsonConvert.SerializeObject(response.Details.Addresses));

                IsLoading = false;
            }
            catch (Exception)
            {
                IsLoading = false;
            }
        }

        ObservableCollection<UserAddress> _addresses;
        public ObservableCollection<UserAddress> Addresses
        {
            get => _addresses;
            set
            {
                _addresses = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Key the editor uses when it goes back after a save; a non-null value under it makes
        /// OnNavigatedTo reload the list.
        /// </summary>
        public static string ADDRESS_KEY = "user.address.key";
        public ICommand OnAddressClicked => new Command<UserAddress>((UserAddress addr) =>
        {
            if (IsSelectorMode)
            {
                // In selector mode the tapped address goes back to the previous page under
                // "address" instead of being opened.
                _ = _navigationService.GoBackAsync(new NavigationParameters { { "address", addr } });
            }
            else
            {
                // "addr" is the key AddressEditorPageVM reads to enter edit mode and fill the
                // form.
                var param = new NavigationParameters { { "addr", addr } };
                _ = _navigationService.NavigateAsync("AddressEditorPage", param);
            }
        });

        public ICommand OnAddressEdit => new Command((object c) =>
        {
            // The command parameter is passed through as an object under "addr", and the editor
            // reads it as a UserAddress.
            var param = new NavigationParameters { { "addr", c } };
            _ = _navigationService.NavigateAsync("AddressEditorPage", param);
        });

        public ICommand SetPrimaryCommand => new Command<UserAddress>((UserAddress addr) =>
        {
            Console.WriteLine("set primary ok: " + addr.NamaAlamat);
            // The change is made on the value returned by FlightSearchPageViewModel.Clone; the
            // list shows the server's state only after SaveAddress reloads it.
            var newAddr = FlightSearchPageViewModel.Clone(addr);
            // With IsPrimary false, SaveAddress sends PrimaryFlag 1, because it maps IsPrimary
            // with IsPrimary ? 0 : 1.
            newAddr.IsPrimary = false;
            SaveAddress(newAddr, true);
        });

        public ICommand DeleteCommand => new Command<UserAddress>(async (UserAddress addr) =>
        {
            Console.WriteLine("delete ok: " + addr.NamaAlamat);
            // Nothing is sent unless the confirmation returns true; the alert that follows shows
            // whatever text DeleteAddress returns.
            if (await _dialogService.DisplayAlertAsync("KONFIRMASI HAPUS", $"Yakin ingin menghapus {addr.NamaAlamat} dari daftar alamat?", "Ya", "Tidak"))
            {
                string result = await DeleteAddress(addr);
                await _dialogService.DisplayAlertAsync("HAPUS ALAMAT", result ?? "", "OK");
            }
        });


        /// <summary>
        /// Returns the first server status message, or the exception message if the call throws;
        /// the list is reloaded before returning only when the status code is 200.
        /// </summary>
        async Task<string> DeleteAddress(UserAddress addr)
        {
            try
            {
                UserDialogs.Instance.ShowLoading("Menghapus...");

                UserAddressResponseModel res = await _api.DeleteAddress(new { Id = addr.Id, ClientId = Constants.ClientId }, Constants.Authorization);

                UserDialogs.Instance.HideLoading();
                if (res.Status.Code == 200)
                {
                    await GetAddresses();
                }
                return res.Status.Message[0] ?? "";

            }
            catch (Exception e)
            {
                UserDialogs.Instance.HideLoading();
                return e.Message ?? "";
            }
        }

        public ICommand AddItemCommand => new Command(async () =>
        {
            await _navigationService.NavigateAsync("AddressEditorPage");
        });

        /// <summary>
        /// Unlike the editor's save, this sends DetailAlamat unchanged, shows no result message and
        /// ignores the response status; the list reloads whenever the call finishes without
        /// throwing.
        /// </summary>
        async void SaveAddress(UserAddress Address, bool IsEditMode = false)
        {
            try
            {
                UserDialogs.Instance.ShowLoading("Mohon tunggu...");
                var request = new { ClientId = Constants.ClientId, Name = Address.NamaPenerima, Phone = Address.Phone, AddressDescription = Address.DetailAlamat, ZipCode = Address.KodePos, Label = Address.NamaAlamat, LocationId = Address.Location.Id, PrimaryFlag = Address.IsPrimary? 0 : 1 }; // 0 = true;
                if (IsEditMode)
                {
                    var requestEdit = new { Id = Address.Id, ClientId = Constants.ClientId, Name = Address.NamaPenerima, Phone = Address.Phone, AddressDescription = Address.DetailAlamat, ZipCode = Address.KodePos, Label = Address.NamaAlamat, LocationId = Address.Location.Id, PrimaryFlag = Address.IsPrimary? 0 : 1 }; // 0 = true;
                    _ = await _api.UpdateAddress(requestEdit, Constants.Authorization);
                }
                else
                {
                    _ = await _api.CreateAddress(request, Constants.Authorization);
                }
                UserDialogs.Instance.HideLoading();
                await GetAddresses();
            }
            catch (Exception e)
            {
                // On failure the overlay is hidden and the error only goes to the console; the
                // list is not reloaded.
                UserDialogs.Instance.HideLoading();
                Console.WriteLine("err save: " + e.Message);
            }
        }

        public AddressManagementListPageVM(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);

            // Loading starts in the constructor without being awaited, so IsLoading and Addresses
            // fill in after the page is built.
            _ = GetAddresses();

        }

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
            
        }

        public virtual async void OnNavigatedTo(INavigationParameters parameters)
        {
            var return_val = parameters.GetValue<UserAddress>(ADDRESS_KEY);
            var IsSelector = parameters.GetValue<bool>("sel");
            var add = parameters.GetValue<bool>("add");
            
            // "add" opens the editor once after one second; returning false from the timer
            // callback stops it from repeating.
            if (add)
            {
                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    _ = _navigationService.NavigateAsync("AddressEditorPage");
                    return false;
                });
            }

            if (IsSelector)
            {
                IsSelectorMode = true;
            }

            // Any non-null address under ADDRESS_KEY triggers a reload; the returned address
            // itself is only logged.
            if (return_val != null)
            {
                _ = GetAddresses();
                Console.WriteLine("balikan: " + Newtonsoft.Json.JsonConvert.SerializeObject(return_val));
            }

        }

        public virtual async void OnNavigatingTo(NavigationParameters parameters)
        {
        }

    }
}
