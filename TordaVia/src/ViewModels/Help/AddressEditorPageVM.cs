/*
 * Drives the form for creating or editing one user address and sending it to the API.
 * OnNavigatedTo picks the mode: an incoming "addr" parameter switches to edit mode with that
 * address. A LocationSelectorPageViewModel.LOCATION_RETURN value replaces Address.Location after
 * the user returns from the picker that OnMapsClicked opens. SubmitCommand runs SaveAddress, which
 * checks the fields in order and asks for confirmation, and then SaveDetail posts a create or
 * update request. On a 200 status the page goes back with the saved address under
 * AddressManagementListPageVM.ADDRESS_KEY, which makes the list page reload.
 */
using System;
using System.Windows.Input;
using Acr.UserDialogs;
using TordaVia.Models.APIModels.Product;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.ViewModels.Flight;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Help
{
    public class AddressEditorPageVM : BindableBase, INavigatedAware
    {
        INavigationService _navigationService;
        IPageDialogService _dialogService;
        /// <summary>
        /// Refit client built in the constructor against Constants.API_ENDPOINT; each request made
        /// through it also passes Constants.Authorization.
        /// </summary>
        IGrassAPI _api;


        UserAddress _address;
        public UserAddress Address
        {
            get => _address;
            set
            {
                _address = value;
                OnPropertyChanged();
            }
        }

        LocationObj _currentLocation;
        public LocationObj CurrentLocation
        {
            get => _currentLocation;
            set
            {
                _currentLocation = value;
                // The setter reads the fields of value, so it expects a non-null location; the
                // display string takes the form "SubDistric, City, Province".
                CurrentLocationString = $"{value.SubDistric}, {value.City}, {value.Province}";
                OnPropertyChanged();
            }
        }

        string _title = "...";
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged();
            }
        }

        string _currentLocationString = "-";
        public string CurrentLocationString
        {
            get => _currentLocationString;
            set
            {
                _currentLocationString = value;
                OnPropertyChanged();
            }
        }

        System.Threading.Tasks.TaskCompletionSource<UserAddress> _source;

        public AddressEditorPageVM(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);

            // Starts with an empty LocationObj so Address.Location is non-null before a location
            // is picked; SaveAddress still rejects it until the location has a non-empty Id.
            Address = new UserAddress() { Location = new LocationObj() };

        }

        /// <summary>
        /// Set to true only in OnNavigatedTo when an "addr" parameter arrives, and never reset
        /// here; it makes SaveDetail call UpdateAddress instead of CreateAddress.
        /// </summary>
        bool IsEditMode;

        /// <summary>
        /// Each read of this property builds a new Command; the picker opens with LOAD_PROVINCE
        /// set, and the chosen location comes back through OnNavigatedTo.
        /// </summary>
        public ICommand OnMapsClicked => new Command(async () =>
        {
            var Param = new NavigationParameters { { LocationSelectorPageViewModel.LOAD_PROVINCE, true } };
            await _navigationService.NavigateAsync("LocationSelectorPage", Param);
        });


        public ICommand SubmitCommand => new Command(() =>
        {
            SaveAddress();
        });


        /// <summary>
        /// Checks run in a fixed order and only the first failing one shows an alert, so the user
        /// fixes one field at a time; nothing is sent unless every check passes and the
        /// confirmation dialog returns true.
        /// </summary>
        async void SaveAddress()
        {
            if (string.IsNullOrEmpty(Address.NamaPenerima))
            {
                await _dialogService.DisplayAlertAsync("DETAIL SALAH", "Mohon isi nama penerima dengan benar", "OK");
            }
            else if (string.IsNullOrEmpty(Address.Phone))
            {
                await _dialogService.DisplayAlertAsync("DETAIL SALAH", "Mohon isi no telepon dengan benar", "OK");
            }
            else if (string.IsNullOrEmpty(Address.DetailAlamat))
            {
                await _dialogService.DisplayAlertAsync("DETAIL SALAH", "Mohon isi detail alamat dengan lengkap", "OK");
            }
            else if (string.IsNullOrEmpty(Address.KodePos) || (Address.KodePos.Length < 4))
            {
                await _dialogService.DisplayAlertAsync("DETAIL SALAH", "Mohon isi kode pos dengan benar", "OK");
            }
            else if (string.IsNullOrEmpty(Address.Location.Id))
            {
                await _dialogService.DisplayAlertAsync("DETAIL SALAH", "Mohon isi lokasi dengan benar", "OK");
            }
            else if (await _dialogService.DisplayAlertAsync("SIMPAN ALAMAT", "Pastikan data yang kamu tulis benar, lanjut menyimpan?", "Ya", "Tidak"))
            {
                await SaveDetail(Address);
            }

        }

        async System.Threading.Tasks.Task SaveDetail(UserAddress address)
        {
            try
            {
                UserDialogs.Instance.ShowLoading("Menyimpan...");
                // The create payload always sends PrimaryFlag 0, and newlines in DetailAlamat
                // become spaces, so "Jl A\nNo 5" is sent as "Jl A No 5"; DetailAlamat is non-empty
                // here because SaveAddress checked it.
                var request = new { ClientId = Constants.ClientId, Name = address.NamaPenerima, Phone = address.Phone, AddressDescription = address.DetailAlamat.Replace("\n", " "), ZipCode = address.KodePos, Label = address.NamaAlamat, LocationId = address.Location.Id, PrimaryFlag = 0 }; 
                UserAddressResponseModel response;
                if (IsEditMode)
                {
                    // The edit payload adds Id and maps IsPrimary true to PrimaryFlag 1 and false
                    // to 0.
                    var requestEdit = new { Id = address.Id, ClientId = Constants.ClientId, Name = address.NamaPenerima, Phone = address.Phone, AddressDescription = address.DetailAlamat.Replace("\n", " "), ZipCode = address.KodePos, Label = address.NamaAlamat, LocationId = address.Location.Id, PrimaryFlag = address.IsPrimary? 1 : 0 };
                    response = await _api.UpdateAddress(requestEdit, Constants.Authorization);
                }
                else
                {
                    response = await _api.CreateAddress(request, Constants.Authorization);
                }

                // The loading overlay is hidden before either alert, so the alert is not covered
                // by it.
                UserDialogs.Instance.HideLoading();
                if (response.Status.Code == 200)
                {
                    await UserDialogs.Instance.AlertAsync(response.Status.Message[0] ?? "", "Simpan Alamat");
                    // Going back with ADDRESS_KEY set is what makes the list page's OnNavigatedTo
                    // call GetAddresses.
                    await _navigationService.GoBackAsync(new NavigationParameters { { AddressManagementListPageVM.ADDRESS_KEY, Address } });
                }
                else
                {
                    // A non-200 status only shows the server message; the form stays open with its
                    // values for another attempt.
                    await UserDialogs.Instance.AlertAsync(response.Status.Message[0] ?? "", "Simpan Alamat");
                }
            }
            catch (Exception e)
            {
                // Any exception thrown by the request lands here; the user sees a generic alert
                // and the message only goes to the console.
                UserDialogs.Instance.HideLoading();
                await UserDialogs.Instance.AlertAsync("Tidak dapat menyimpan alamat", "Terjadi Kesalahan");
                Console.WriteLine("err save: " + e.Message);
            }
        }


        public ICommand SelectLocationCommand => new Command(() =>
        {
        });

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
            
        }

        public virtual async void OnNavigatedTo(INavigationParameters parameters)
        {
            // Both values are read on every navigation into the page, so returning from the picker
            // also checks "addr" again.
            var result = parameters.GetValue<LocationObj>(LocationSelectorPageViewModel.LOCATION_RETURN);
            var A = parameters.GetValue<UserAddress>("addr");
            if (A != null)
            {
                IsEditMode = true;
                Console.WriteLine("addr edit: " + Newtonsoft.Json.JsonConvert.SerializeObject(A));
                // Address is set to the value that FlightSearchPageViewModel.Clone returns for the
                // incoming address.
                Address = FlightSearchPageViewModel.Clone(A);
                Title = "Edit Alamat";
            }
            else
            {
                Title = $"Tambah Baru";
            }
            // The picked location goes through the UserAddress.Location setter, which also
            // refreshes LocationString when the location has an Id.
            if (result != null )
            {
                Address.Location = result;
                Console.WriteLine("location_id=" + Newtonsoft.Json.JsonConvert.SerializeObject(result));
            }
                
        }

        public virtual async void OnNavigatingTo(NavigationParameters parameters)
        {
            
        }
    }
}
