/*
 * Backs a modal form that edits one flight passenger: SetCurrentTraveler receives a traveler slot
 * and clones it into CurrentTraveler. It also builds the page title and title list and seeds the
 * date and nationality fields. The user can type into the form, pick a phone contact, pick a
 * stored passenger, or choose countries and dates; these either replace CurrentTraveler with a
 * fresh clone or update its fields directly or through wrapper properties. SaveFormActionCommand
 * validates the edited copy, reporting failures through MessagingCenter "formalert" codes or
 * dialogs, then hands a clone to FlightTravelerFiller.ThisContext.UpdateTravelerView and pops the
 * modal. SetDatePicker must run before the iOS branch of the date command, which focuses the
 * stored pickers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TordaVia.Models.Flight;
using TordaVia.Services;
using static TordaVia.Services.Constants;
using TordaVia.Resources;
using TordaVia.Views.Help;
using TordaVia.Views.Flight;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services;
using Xamarin.Forms;
using static TordaVia.Models.Flight.FlightTraveler;

using Prism.Navigation;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System.Text.RegularExpressions;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Models.APIModels;
using TordaVia.Views;

namespace TordaVia.ViewModels.Flight
{
    public class FlightTravelerFillerViewModel : BindableBase
    {
        /// <summary>
        /// Backing fields for commands created lazily by the ??-assignment getters below, so each
        /// of those properties returns the same instance on every read.
        /// </summary>
        private DelegateCommand _closePageAction;
        private DelegateCommand _contactChooserAction;
        private DelegateCommand _onSelectPassenger;

        /// <summary>
        /// Pickers handed in by the view through SetDatePicker; only the iOS branch of
        /// OnDateExpSelectCommand uses them, focusing them instead of calling the platform date
        /// chooser.
        /// </summary>
        private DatePicker DatePickerBirthday;
        private DatePicker DatePickerPasExp;
        /// <summary>
        /// Kept apart from CurrentTraveler so the date chooser has a starting value; the
        /// TravelerPasExp and TravelerPasBirth setters copy into CurrentTraveler whenever one is
        /// set.
        /// </summary>
        private DateTime _travelerPasExp;
        private DateTime _travelerPasBirth;
        /// <summary>
        /// Nationality and issuing country start as Indonesia (code ID). SetCurrentTraveler
        /// replaces them with the traveler's own codes only when IsWnaIds is set, and then copies
        /// them into CurrentTraveler.
        /// </summary>
        private Nationality _travelerPasNat = new Nationality { Code = "ID",Name="Indonesia"};
        private Nationality _travelerPasIss = new Nationality { Code = "ID", Name = "Indonesia" };

        /// <summary>
        /// Kept as complements by SetCurrentTraveler; setting one does not update the other.
        /// </summary>
        private bool _travelerIsAsing;
        private bool _travelerIsNonAsing = true;
        private DelegateCommand _saveFormAction;
        private IPageDialogService _dialogService;


        /// <summary>
        /// Stored passengers listed on the page, seeded from DummyData.FlightTravelers in the
        /// constructor.
        /// </summary>
        private ObservableCollection<FlightTraveler> _savedTravelers;
        private DelegateCommand<FlightTraveler> _savedTravelerSelected;

        public ObservableCollection<FlightTraveler> SavedTravelers
        {
            get => _savedTravelers;
            set => SetProperty(ref _savedTravelers, value);
        }


        private FlightTraveler _currentTraveler;
        /// <summary>
        /// -1 means no title chosen, which SaveFormActionCommand rejects with formalert 0; any
        /// other value is saved into CurrentTraveler.Title.
        /// </summary>
        private int _currentTitleIndex = -1;
        private string _title = "...";
        private bool _isNikRequired;
        private List<string> _userNationality;
        private List<string> _userPassNationality;
        /// <summary>
        /// Lower bound for passport expiry, one day after the view model was constructed; nothing
        /// here refreshes it later.
        /// </summary>
        private DateTime _minPassValidity = DateTime.Now.AddDays(1);
        private bool _intlMode;
        private bool _isgffCodeShow;

        public FlightTraveler CurrentTraveler
        {
            get => _currentTraveler;
            set => SetProperty(ref _currentTraveler, value);
        }

        public int CurrentTitleIndex
        {
            get => _currentTitleIndex;
            set => SetProperty(ref _currentTitleIndex, value);
        }

        // Page title
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }


        /// <summary>
        /// Dismisses the modal without calling UpdateTravelerView, so no edits are sent back to the
        /// filler page; any exception from the pop is caught.
        /// </summary>
        public DelegateCommand ClosePageAction => _closePageAction ?? (_closePageAction = new DelegateCommand(ClosePageActionCommand));

        async void ClosePageActionCommand()
        {
            try
            {
                await Application.Current.MainPage.Navigation.PopModalAsync(true);
            }
            catch (Exception ex)
            {

            }
        }

        public DelegateCommand ContactChooserAction => _contactChooserAction ?? (_contactChooserAction = new DelegateCommand(OnContactChooserActionExecuted));

        async void OnContactChooserActionExecuted()
        {
            // ANDROID 6.0 Marshmallow Permission Request
            // From Microsoft App Center https://docs.microsoft.com/en-us/appcenter/sdk/crashes/xamarin/troubleshooting#fatal-exception-java-lang-securityexception-operation-requires-permission-android-permission-access_fine_location
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Contacts);
            // When not yet granted, shows a rationale dialog if the platform asks for one, then
            // requests the permission and takes the returned status only if the result has the
            // Contacts key; otherwise the earlier status stays.
            if (status != PermissionStatus.Granted)
            {
                if (await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(Permission.Contacts))
                {
                    await _dialogService.DisplayAlertAsync("Akses Kontak", "Aplikasi Membutuhkan Izin dari Anda untuk mengakses kontak", "OK");
                }

                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Contacts);
                //Best practice to always check that the key exists
                if (results.ContainsKey(Permission.Contacts))
                {
                    status = results[Permission.Contacts];
                }
            }

            if (status == PermissionStatus.Granted)
            {
                // IChooseContact is a platform service; a null or empty result means the chosen
                // contact has no number.
                var phone = await DependencyService.Get<IChooseContact>().ChooseContact();
                if(string.IsNullOrEmpty(phone))
                {
                    await _dialogService.DisplayAlertAsync("Kontak", "Kontak yang dipilih tidak mempunyai nomor", "OK");
                    return;
                }

                // Strips dashes and spaces, then rewrites a leading 62 or +62 prefix to 0: "+62
                // 812-3456" becomes "+628123456" and then "08123456".
                phone = phone.Replace("-", "").Replace(" ", "");
                phone = Regex.Replace(phone, @"^(62|\+62)", "0");

                // Phone is set on a clone and CurrentTraveler is reassigned, so the property
                // setter runs instead of one field changing inside the current object.
                var d = FlightSearchPageViewModel.Clone<FlightTraveler>(CurrentTraveler);
                d.Phone = phone;

                CurrentTraveler = d;
            }
            else if (status != PermissionStatus.Unknown)
            {
                await _dialogService.DisplayAlertAsync("Akses Kontak", "Gagal membuka kontak. Aplikasi Membutuhkan Izin dari Anda untuk mengakses kontak", "OK");
            }

        }

        public DelegateCommand OnSelectPassenger => _onSelectPassenger ?? (_onSelectPassenger = new DelegateCommand(OnOnSelectPassengerExecuted));
        async void OnOnSelectPassengerExecuted()
        {
            // Tells the selector which document type to offer: ktp when IsNikRequired, otherwise
            // pas.
            var signatureTypeId = IsNikRequired ? "ktp" : "pas";
            // Ask returns null when nothing is chosen, leaving the form untouched.
            var r = await new PassengerSelectorPage().Ask(signatureTypeId);
            if (r != null)
            {
                System.Console.WriteLine("LOAD PENUMPANG: " + r.Name);
                // The clone takes the chosen passenger's data but keeps Ids and Age from the slot
                // being filled, so the slot's identity and passenger category do not change.
                var z = FlightSearchPageViewModel.Clone<FlightTraveler>(r);
                z.Ids = CurrentTraveler.Ids;
                z.Age = CurrentTraveler.Age;
                // A negative stored title leaves the current selection alone; a nonnegative one is
                // used unless the passenger has no name, which resets it to -1.
                if (r.Title>=0)
                {
                    CurrentTitleIndex = string.IsNullOrEmpty(r.Name) ? -1 : r.Title;
                }
                
                // Nationality and issuing country are set from the form's current choices, not
                // taken from the stored passenger.
                CurrentTraveler = z;
                CurrentTraveler.SelectedNatCode = TravelerPasNat;
                CurrentTraveler.SelectedPassNatCode = TravelerPasIss;
            }
            
        }

        /// <summary>
        /// Names of every entry in Nationlities, filled by the constructor outside design mode.
        /// </summary>
        public List<string> UserNationality
        {
            get => _userNationality;
            set => SetProperty(ref _userNationality, value);
        }

        public List<string> UserPassNationality
        {
            get => _userPassNationality;
            set => SetProperty(ref _userPassNationality, value);
        }

        // Communicate between ViewModel with View or Other ViewModel
        public DateTime MinPassValidity
        {
            get => _minPassValidity;
            set => SetProperty(ref _minPassValidity, value);
        }

        public bool IntlMode
        {
            get => _intlMode;
            set => SetProperty(ref _intlMode, value);
        }

        /// <summary>
        /// Set by SetCurrentTraveler; false for infants even when the caller enables it.
        /// </summary>
        public bool IsgffCodeShow
        {
            get => _isgffCodeShow;
            set => SetProperty(ref _isgffCodeShow, value);
        }

        private ObservableCollection<string> _titleList = new ObservableCollection<string>();
        /// <summary>
        /// Appended to by SetCurrentTraveler: two titles for children and infants, three for
        /// adults.
        /// </summary>
        public ObservableCollection<string> TitleList
        {
            get => _titleList;
            set => SetProperty(ref _titleList, value);
        }



        /// <summary>
        /// A new Command is built on every read of this property. Parameter "1" sets nationality;
        /// any other value, including null, sets the passport issuing country. A cancelled
        /// selection (null) changes nothing.
        /// </summary>
        public ICommand OnCountrySelectorCommand => new Command(async (object x) => {
            var sel = await new CountrySelector().Select();
            if (sel == null) return;
            if (x?.ToString() == "1")
            {
                TravelerPasNat = sel;
                CurrentTraveler.SelectedNatCode = sel;
                System.Console.WriteLine("SELs: " + CurrentTraveler.SelectedNat.ToString());
            }
            else
            {
                TravelerPasIss = sel;
                CurrentTraveler.SelectedPassNatCode = sel;
                System.Console.WriteLine("SEL: " + CurrentTraveler.SelectedPassNat.ToString());
            }

        });

        /// <summary>
        /// Parameter "1" edits passport expiry and anything else edits the birthday. On iOS, "1"
        /// and "2" focus the matching picker from SetDatePicker and return before the platform
        /// chooser is called.
        /// </summary>
        public ICommand OnDateExpSelectCommand => new Command(async (object x) => {
            //FIXED: Framework9 XF Issue 2.5.0.148281-pre2  IOS automatically open date picker form 
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (x?.ToString() == "1")
                {
                    DatePickerPasExp.Focus();
                    return;
                }
                        
            }
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (x?.ToString() == "2")
                {
                    DatePickerBirthday.Focus();
                    return;
                }

            }

            // Expiry may range from now to ten years ahead; birthday from 120 years back to now.
            // Each starts from the field's current value.
            var strdate = await DependencyService.Get<IChooseContact>().ChooseDate(
                (x?.ToString() == "1")? TravelerPasExp : TravelerPasBirth, 
                (x?.ToString() == "1")? DateTime.Now : DateTime.Now.AddYears(-120), 
                (x?.ToString() == "1")? DateTime.Now.AddYears(10) : DateTime.Now,
                "Pilih Tanggal");

            // DateTime.MinValue from ChooseDate means cancel, so the field keeps its value.
            if (strdate != DateTime.MinValue)
            {
                if (x?.ToString() == "1")
                    TravelerPasExp = strdate;
                else
                    TravelerPasBirth = strdate;
            }

            System.Console.WriteLine("date---- " + strdate.ToString());
        });

        /// <summary>
        /// Writes through to CurrentTraveler.PassValidity when a traveler is set, then notifies;
        /// unlike SetProperty, it raises the notification even when the value is unchanged.
        /// </summary>
        public DateTime TravelerPasExp
        {
            get => _travelerPasExp;
            set
            {
                _travelerPasExp = value;
                if (CurrentTraveler!=null)
                {
                    CurrentTraveler.PassValidity = value;
                }
                
                OnPropertyChanged();
            } 
        }

        /// <summary>
        /// Same write-through as TravelerPasExp, targeting CurrentTraveler.Birthday.
        /// </summary>
        public DateTime TravelerPasBirth
        {
            get => _travelerPasBirth;
            set
            {
                _travelerPasBirth = value;
                if (CurrentTraveler != null)
                {
                    CurrentTraveler.Birthday = value;
                }

                OnPropertyChanged();
            }
        }

        public bool TravelerIsAsing { 
            get => _travelerIsAsing;
            set
            {
                _travelerIsAsing = value;
                OnPropertyChanged();
            }
        }
        
        public bool TravelerIsNonAsing { 
            get => _travelerIsNonAsing;
            set
            {
                _travelerIsNonAsing = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The setter only stores and notifies; callers copy the value into
        /// CurrentTraveler.SelectedNatCode themselves.
        /// </summary>
        public Nationality TravelerPasNat
        {
            get => _travelerPasNat;
            set
            {
                _travelerPasNat = value;
                OnPropertyChanged();
            }
        }

        public Nationality TravelerPasIss
        {
            get => _travelerPasIss;
            set
            {
                _travelerPasIss = value;
                OnPropertyChanged();
            }
        }




        public DelegateCommand SaveFormAction => _saveFormAction ?? (_saveFormAction = new DelegateCommand(SaveFormActionCommand));

        async void SaveFormActionCommand()
        {
            // Simpan data viewmodel ke objek

            int titleind = Convert.ToInt32(CurrentTitleIndex);
            

            // Validation stops at the first failure. The checks send formalert codes to
            // subscribers: 0 title, 1 name, 2 phone, 3 nationality, 4 ID, 5 issuing country, 7
            // NIK. The title, name and phone checks also send code 6.
            if (CurrentTitleIndex == -1)
            {
                MessagingCenter.Send(this, "formalert", 0);
                MessagingCenter.Send(this, "formalert", 6);
                return;
            }

            // A name needs at least two characters and, below, only ASCII letters and whitespace:
            // "ab c" passes, while "a" and "a-b" fail.
            if (string.IsNullOrEmpty(CurrentTraveler.Name) || CurrentTraveler.Name.Length<2)
            {
                MessagingCenter.Send(this, "formalert", 1);
                MessagingCenter.Send(this, "formalert", 6);
                return;
            }


            // https://webdevetc.com/blog/c-regex-letters-spaces/
            var regexItem = new Regex("^[a-zA-Z\\s]+$");

            if (!regexItem.IsMatch(CurrentTraveler.Name))
            {
                MessagingCenter.Send(this, "formalert", 1);
                MessagingCenter.Send(this, "formalert", 6);
                return;
            }

            // Only adults need a phone number, and it must have at least five characters.
            if (CurrentTraveler.Age == Ages.Adult)
            {
                if (string.IsNullOrEmpty(CurrentTraveler.Phone) || CurrentTraveler.Phone.Length < 5)
                {
                    MessagingCenter.Send(this, "formalert", 2);
                    MessagingCenter.Send(this, "formalert", 6);
                    return;
                }
            }

            // With IsNikRequired, Uid must be 4 to 16 characters long, whether or not the traveler
            // is foreign.
            if (IsNikRequired)
            {
                if (string.IsNullOrEmpty(CurrentTraveler.Uid) || CurrentTraveler.Uid.Length < 4 || CurrentTraveler.Uid.Length>16)
                {
                    await Application.Current.MainPage.DisplayAlert("Input Salah", "Mohon masukan NIK atau Nomor Paspor dengan benar", "OK");

                    MessagingCenter.Send(this, "formalert", 7);
                    return;
                }
            }

            // Second pass: a non-foreign traveler needs exactly 16 digits, while a foreign one
            // (TravelerIsAsing) only has to meet the 4-to-16 rule above. For example, "12345"
            // fails for a local traveler but passes for a foreign one.
            if (IsNikRequired)
            {
                if (string.IsNullOrEmpty(CurrentTraveler.Uid) || CurrentTraveler.Uid.Length!=16 || !Regex.IsMatch(CurrentTraveler.Uid,@"^\d+$"))
                {
                    if (!TravelerIsAsing)
                    {
                        await Application.Current.MainPage.DisplayAlert("Input Salah", "Mohon masukan NIK dengan benar. NIK berjumlah 16 digit", "OK");

                        MessagingCenter.Send(this, "formalert", 7);
                        return;
                    }
                    
                }
            }

            // Age limits use whole months from birthday to now: children must be under 144 months
            // (12 years) and infants under 24. An infant born exactly 24 months ago gives diff 24
            // and is rejected. This check shows a dialog and sends no formalert.
            if (CurrentTraveler.Age == Ages.Child || CurrentTraveler.Age == Ages.Infant)
            {
                int diff = GetMonthsBetween(CurrentTraveler.Birthday,DateTime.Now);
                System.Console.WriteLine($"=== BEDA {diff} BULAN");
                var maxinf = (CurrentTraveler.Age == Ages.Child) ? ((12).ToString() + " tahun") : ((24).ToString() + " bulan");


                if ((CurrentTraveler.Age == Ages.Child && diff >= (12 * 12))
                    || (CurrentTraveler.Age == Ages.Infant && diff >= (24)))
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", $"{((CurrentTraveler.Age == Ages.Child) ? "Anak-Anak":"Bayi")} harus dibawah {maxinf}", "OK");
                    return;
                }
            }

            // International trips also need an ID of at least four characters and a chosen
            // nationality and issuing country; -1 in SelectedNat or SelectedPassNat means none is
            // chosen.
            if (IntlMode)
            {
                if (CurrentTraveler.Uid == null || CurrentTraveler.Uid.Length < 4)
                {
                    MessagingCenter.Send(this, "formalert", 4);
                    return;
                }
                if (CurrentTraveler.SelectedNat == (-1))
                {
                    MessagingCenter.Send(this, "formalert", 3);
                    return;
                }

                if (CurrentTraveler.SelectedPassNat == (-1))
                {
                    MessagingCenter.Send(this, "formalert", 5);
                    return;
                }
            }

            CurrentTraveler.Title = titleind;


            Console.WriteLine("SAVED FORMS: " + JsonConvert.SerializeObject(CurrentTraveler));

            // SetCurrentTraveler reads IsWnaIds to restore the foreign flags and nationality
            // codes, so it is taken from the form's flag at save time.
            CurrentTraveler.IsWnaIds = TravelerIsAsing;


            // Sends a clone, not CurrentTraveler itself, to the filler page through its static
            // ThisContext, then closes the modal.
            FlightTravelerFiller.ThisContext.UpdateTravelerView(FlightSearchPageViewModel.Clone<FlightTraveler>(CurrentTraveler));

            try
            {
                await Application.Current.MainPage.Navigation.PopModalAsync(true);
            }
            catch (Exception ex)
            {
            }
        }







        public bool NikProtectionEnable
        {
            get;set;
        }


        public ICommand ToggleNikProtection =>  new Command(() =>
        {
        });
        

        private MyTraveler _travelerData;
        public MyTraveler TravelerData
        {
            get => _travelerData;
            set => SetProperty(ref _travelerData, value);
        }


        public DelegateCommand<FlightTraveler> SavedTravelerSelected => _savedTravelerSelected ?? (_savedTravelerSelected = new DelegateCommand<FlightTraveler>(SavedTravelerSelectedCommand));

        /// <summary>
        /// Like OnSelectPassenger, this keeps Age from the slot being filled, but it writes Ids
        /// onto the passed object itself before cloning it.
        /// </summary>
        void SavedTravelerSelectedCommand(FlightTraveler flightTraveler)
        {
            flightTraveler.Ids = CurrentTraveler.Ids;
            // Unlike OnSelectPassenger, the title index is taken as it is, including negative
            // values and unnamed travelers.
            CurrentTitleIndex = flightTraveler.Title;
            var z = FlightSearchPageViewModel.Clone<FlightTraveler>(flightTraveler);
            z.Age = CurrentTraveler.Age;
            CurrentTraveler = z;
        }

        /// <summary>
        /// Set by SetCurrentTraveler; switches both the selector's document type and the Uid rules
        /// in SaveFormActionCommand.
        /// </summary>
        public bool IsNikRequired
        {
            get => _isNikRequired;
            set
            {
                _isNikRequired = value;
                OnPropertyChanged();
            }
        }




        /// <summary>
        /// The dialog service is injected. Outside design mode, nationality name lists are built
        /// from Nationlities. In design mode the embedded sample JSON is parsed instead, and its
        /// first passenger becomes TravelerData.
        /// </summary>
        public FlightTravelerFillerViewModel(IPageDialogService dialogService)
        {
            _dialogService = dialogService;

            SavedTravelers = new ObservableCollection<FlightTraveler>(TordaVia.Services.DummyData.FlightTravelers);

            if (!DesignMode.IsDesignModeEnabled)
            {
                UserNationality = new List<string>();
                foreach (var nat in Nationlities)
                {
                    UserNationality.Add(nat.Name);
                }


                // Built with Clone from the nationality list instead of assigning the same
                // reference.
                UserPassNationality = FlightSearchPageViewModel.Clone<List<string>>(UserNationality);
            }
            else
            {
                // SIMULATE Dependency Service
                var jodata = JsonConvert.DeserializeObject<TravelerDataModel>(travelerdata_2);

                TravelerData = jodata.Details.Passengers[0];
            }
            
        }

        /// <summary>
        /// Sample passenger payload in the shape of TravelerDataModel, parsed only in design mode.
        /// </summary>
        const string travelerdata_2 = @"{
    ""status"": {
        ""code"": 200,
        ""confirm"": ""success"",
        ""message"": [
            ""Berhasil mendapatkan Passengers""
        ]
    },
    ""details"": {
        ""passengers"": [
            {
                ""id"": 1,
                ""user_id"": 2,
                ""title"": ""MR"",
                ""name"": ""Andi Pratama"",
                ""birth_date"": ""1990-01-01"",
                ""nationality_id"": ""ID"",
                ""phone_number"": ""081200000001"",
                ""email"": ""andi.pratama@mail.example"",
                ""details"": [
                    {
                        ""id"": 1,
                        ""user_passenger_id"": 1,
                        ""type_user_passenger_detail_id"": ""ktp"",
                        ""number"": ""3200000000000001"",
                        ""country_issued"": null,
                        ""date_issued"": null,
                        ""date_expired"": null
                    },
                    {
                        ""id"": 2,
                        ""user_passenger_id"": 1,
                        ""type_user_passenger_detail_id"": ""sim"",
                        ""number"": ""900000000001"",
                        ""country_issued"": null,
                        ""date_issued"": null,
                        ""date_expired"": ""2022-01-01""
                    },
                    {
                        ""id"": 3,
                        ""user_passenger_id"": 1,
                        ""type_user_passenger_detail_id"": ""pas"",
                        ""number"": ""A000001"",
                        ""country_issued"": null,
                        ""date_issued"": null,
                        ""date_expired"": null
                    }
                ]
            },
            {
                ""id"": 2,
                ""user_id"": 2,
                ""title"": ""MR"",
                ""name"": ""Dimas Saputra"",
                ""birth_date"": ""1996-11-01"",
                ""nationality_id"": ""ID"",
                ""phone_number"": ""081200000002"",
                ""email"": ""dimas.saputra@mail.example"",
                ""details"": [
                    {
                        ""id"": 4,
                        ""user_passenger_id"": 2,
                        ""type_user_passenger_detail_id"": ""ktp"",
                        ""number"": ""32000000000002"",
                        ""country_issued"": null,
                        ""date_issued"": null,
                        ""date_expired"": null
                    }
                ]
            },
            {
                ""id"": 3,
                ""user_id"": 2,
                ""title"": ""MS"",
                ""name"": ""Sari Lestari"",
                ""birth_date"": ""1997-05-01"",
                ""nationality_id"": ""ID"",
                ""phone_number"": ""081200000003"",
                ""email"": ""sari.lestari@mail.example"",
                ""details"": []
            },
            {
                ""id"": 4,
                ""user_id"": 2,
                ""title"": ""MS"",
                ""name"": ""Rina Wulandari"",
                ""birth_date"": ""1991-03-01"",
                ""nationality_id"": ""ID"",
                ""phone_number"": ""081200000003"",
                ""email"": ""rina.wulandari@mail.example"",
                ""details"": []
            },
            {
                ""id"": 5,
                ""user_id"": 2,
                ""title"": ""MS"",
                ""name"": ""Tono Wijaya"",
                ""birth_date"": ""1999-03-11"",
                ""nationality_id"": ""ID"",
                ""phone_number"": ""081200000005"",
                ""email"": ""tono.wijaya@mail.example"",
                ""details"": []
            },
            {
                ""id"": 6,
                ""user_id"": 2,
                ""title"": ""MS"",
                ""name"": ""Tono  Wijaya"",
                ""birth_date"": ""1999-07-11"",
                ""nationality_id"": ""ID"",
                ""phone_number"": ""081200000005"",
                ""email"": ""tono.wijaya@mail.example"",
                ""details"": []
            }
        ]
    }
}";


        /// <summary>
        /// Called by the view to hand over its pickers; it must run before the iOS branch of
        /// OnDateExpSelectCommand is used.
        /// </summary>
        internal void SetDatePicker(DatePicker datepickr_birth, DatePicker datepickr_pasexp)
        {
            DatePickerBirthday = datepickr_birth;
            DatePickerPasExp = datepickr_pasexp;
        }

        /// <summary>
        /// Order matters here. CurrentTraveler must be set before TravelerPasExp and
        /// TravelerPasBirth, because their setters write into it. The nationality fields must be
        /// settled before they are copied into the clone at the end.
        /// </summary>
        public void SetCurrentTraveler(FlightTraveler flightTraveler, bool intlmode, bool requirednik = false, bool gffcodeshow = false)
        {

            var age = "";
            if (flightTraveler.Age==Ages.Adult)
            {
                age = "Dewasa";
                
            }else if (flightTraveler.Age == Ages.Child)
            {
                age = "Anak";
                
            }else
            {
                age = "Bayi";
            }

            // Index is zero-based, so the first adult slot becomes "Data Dewasa 1".
            Title = string.Format("Data {0} {1}", age, flightTraveler.Index+1);
            
            // https://stackoverflow.com/questions/11308482/how-to-deep-clone-an-object-in-c/11308879#11308879
            CurrentTraveler = FlightSearchPageViewModel.Clone<FlightTraveler>(flightTraveler);


            

            Console.WriteLine("INPUT TRAVELER PAR MASUK: " + JsonConvert.SerializeObject(flightTraveler));
            
            IntlMode = intlmode;
            // False for infants whatever the caller passes.
            IsgffCodeShow = gffcodeshow && flightTraveler.Age != Ages.Infant;
            

            // An unnamed slot gets a default birthday: 4 years ago for a child, 1 year for an
            // infant and 17 for an adult. A named slot keeps its own birthday.
            if (flightTraveler.Age == Ages.Child)
            {
                if (string.IsNullOrEmpty(flightTraveler.Name))
                    CurrentTraveler.Birthday = DateTime.Now.AddYears(-4);
            }

            if (flightTraveler.Age == Ages.Infant)
            {
                if (string.IsNullOrEmpty(flightTraveler.Name))
                    CurrentTraveler.Birthday = DateTime.Now.AddYears(-1);
            }

            if (flightTraveler.Age == Ages.Adult)
            {
                if (string.IsNullOrEmpty(flightTraveler.Name))
                    CurrentTraveler.Birthday = DateTime.Now.AddYears(-17);
            }

            // Order decides what each index means: index 1 is the Ms title for children and
            // infants but the Mrs title for adults, and the saved Title number follows this order.
            if (flightTraveler.Age != Ages.Adult)
            {
                TitleList.Add(AppResource.TravelerMr);
                TitleList.Add(AppResource.TravelerMs);
            }else
            {
                TitleList.Add(AppResource.TravelerMr);
                TitleList.Add(AppResource.TravelerMrs);
                TitleList.Add(AppResource.TravelerMs);
            }
            
            // An unnamed traveler starts with no title selected (-1), so a title must be chosen
            // before saving.
            CurrentTitleIndex = (string.IsNullOrEmpty(CurrentTraveler.Name) ? -1 : CurrentTraveler.Title);

            
            IsNikRequired = requirednik;


            // The birthday comes from CurrentTraveler, so the default birthdays set above are
            // kept.
            TravelerPasExp = flightTraveler.PassValidity;
            
            TravelerPasBirth = CurrentTraveler.Birthday;

            // Kept complementary here; only a foreign traveler's own codes replace the form's
            // nationality fields.
            TravelerIsNonAsing = !flightTraveler.IsWnaIds;
            TravelerIsAsing = flightTraveler.IsWnaIds;

            if (flightTraveler.IsWnaIds)
            {
                TravelerPasNat = flightTraveler.SelectedNatCode;
                TravelerPasIss = flightTraveler.SelectedPassNatCode;
            }

            // Both codes are copied into the clone, so a non-foreign traveler gets the form's
            // current values, which are Indonesia on a fresh instance.
            CurrentTraveler.SelectedNatCode = TravelerPasNat;
            CurrentTraveler.SelectedPassNatCode = TravelerPasIss;

        }


        /// <summary>
        /// Counts whole calendar months, whatever the argument order. From 15 Jan to 14 Mar,
        /// monthDiff is 2, but AddMonths gives 15 Mar, which is past 14 Mar, so the result is 1;
        /// from 15 Jan to 15 Mar it is 2.
        /// </summary>
        public int GetMonthsBetween(DateTime from, DateTime to)
        {
            if (from > to) return GetMonthsBetween(to, from);

            var monthDiff = Math.Abs((to.Year * 12 + (to.Month - 1)) - (from.Year * 12 + (from.Month - 1)));

            // The day test also covers month ends: from 31 Jan to 28 Feb, monthDiff is 1 and
            // AddMonths clamps to 28 Feb, which is not past the end date. But 28 is less than 31,
            // so the result is 0.
            if (from.AddMonths(monthDiff) > to || to.Day < from.Day)
            {
                return monthDiff - 1;
            }
            else
            {
                return monthDiff;
            }
        }

    }
}
