/*
 * Shows the user's saved travelers and either opens the edit popup for one or, when
 * TravelerManagerPage._ts is set, acts as a picker that completes that pending result and closes
 * the modal. The constructor builds a REST client, fills sample travelers from inline JSON only in
 * the designer, and queues LoadData on the main thread. LoadData posts the client id with the
 * authorization value and replaces MyTravelers when the status is 200. A navigation back with
 * "refresh" set reloads the list and clears TravelerManagerPage.IsLoading.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Views.Flight;
using TordaVia.Views.Help;
using Newtonsoft.Json;
using Refit;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using TordaVia.ViewModels;
using Prism.Mvvm;

namespace TordaVia.ViewModels.Help
{
    public class TravelerManagerPageViewModel : BindableBase, INavigatedAware
    {

        INavigationService _navigationService;
        IPageDialogService _dialogService;
        private readonly IGrassAPI _api;

        #region -- Public properties --

        ObservableCollection<MyTraveler> _myTraveles;
        /// <summary>
        /// Replaced as a whole collection on each successful load, so bindings see one property
        /// change instead of per-item updates.
        /// </summary>
        public ObservableCollection<MyTraveler> MyTravelers
        {
            get => _myTraveles;
            set => SetProperty(ref _myTraveles, value);
        }

        #endregion

        #region -- Private properties --

        private DelegateCommand<MyTraveler> _onSelectedPassenger;
        #endregion

        public TravelerManagerPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(TordaVia.Services.Constants.API_ENDPOINT);

            #region mock data for preview
            //this will be used for preview layout on Xamarin Designer
            if (Xamarin.Forms.DesignMode.IsDesignModeEnabled)
            {
                // Sample passengers are deserialized into the same TravelerDataModel shape the API
                // returns, so the designer preview renders real list rows. This branch runs only
                // when design mode is enabled.
                var mock = JsonConvert.DeserializeObject<TravelerDataModel>(@"{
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
                ""title"": ""MR"",
                ""name"": ""Andi Pratama"",
                ""birth_date"": ""1990-01-01"",
                ""nationality_id"": ""ID"",
                ""phone_number"": ""080000000001"",
                ""email"": ""traveler1@mail.example"",
                ""details"": [
                    {
                        ""id"": 1,
                        ""number"": ""0000000000000001"",
                        ""country_issued"": null,
                        ""date_issued"": null,
                        ""date_expired"": null,
                        ""type"": ""ktp""
                    },
                    {
                        ""id"": 2,
                        ""number"": ""000000000001"",
                        ""country_issued"": null,
                        ""date_issued"": null,
                        ""date_expired"": ""2022-01-01"",
                        ""type"": ""sim""
                    },
                    {
                        ""id"": 3,
                        ""number"": ""X000001"",
                        ""country_issued"": null,
                        ""date_issued"": null,
                        ""date_expired"": null,
                        ""type"": ""pas""
                    }
                ]
            },
            {
                ""id"": 2,
                ""title"": ""MR"",
                ""name"": ""Rudi Setiawan"",
                ""birth_date"": ""1996-11-01"",
                ""nationality_id"": ""ID"",
                ""phone_number"": ""080000000002"",
                ""email"": ""traveler2@mail.example"",
                ""details"": [
                    {
                        ""id"": 4,
                        ""number"": ""00000000000002"",
                        ""country_issued"": null,
                        ""date_issued"": null,
                        ""date_expired"": null,
                        ""type"": ""ktp""
                    }
                ]
            },
            {
                ""id"": 3,
                ""title"": ""MS"",
                ""name"": ""Sari Putri"",
                ""birth_date"": ""1997-05-01"",
                ""nationality_id"": ""ID"",
                ""phone_number"": ""080000000003"",
                ""email"": ""traveler3@mail.example"",
                ""details"": []
            },
            {
                ""id"": 4,
                ""title"": ""MS"",
                ""name"": ""Rina Kusuma"",
                ""birth_date"": ""1991-03-01"",
                ""nationality_id"": ""ID"",
                ""phone_number"": ""080000000003"",
                ""email"": ""traveler4@mail.example"",
                ""details"": []
            },
            {
                ""id"": 5,
                ""title"": ""MS"",
                ""name"": ""Dewi Lestari"",
                ""birth_date"": ""1999-03-11"",
                ""nationality_id"": ""ID"",
                ""phone_number"": ""080000000005"",
                ""email"": ""traveler5@mail.example"",
                ""details"": []
            },
            {
                ""id"": 6,
                ""title"": ""MS"",
                ""name"": ""Dewi  Lestari"",
                ""birth_date"": ""1999-07-11"",
                ""nationality_id"": ""ID"",
                ""phone_number"": ""080000000005"",
                ""email"": ""traveler5@mail.example"",
                ""details"": []
            }
        ]
    }
}");
                MyTravelers = new ObservableCollection<MyTraveler>(mock.Details.Passengers);
            }
            #endregion
            System.Console.WriteLine("DATA PENUMPANG init");
            // LoadData is queued rather than awaited because a constructor cannot await. It runs
            // afterwards on the UI thread.
            Device.BeginInvokeOnMainThread(LoadData);
        }

        public DelegateCommand<MyTraveler> OnSelectedPassenger => _onSelectedPassenger ?? (_onSelectedPassenger = new DelegateCommand<MyTraveler>(OnOnSelectedPassengerExecuted));
        /// <summary>
        /// In picker mode the tapped traveler becomes the result of the pending task, and the modal
        /// is popped from the application's main page. Otherwise the traveler is passed under
        /// TRAVELER_ID to the edit popup.
        /// </summary>
        async void OnOnSelectedPassengerExecuted(MyTraveler traveler)
        {
            var parameters = new NavigationParameters();
            parameters.Add(TravelerEditPagePopViewModel.TRAVELER_ID, traveler);
            if (TravelerManagerPage._ts != null) {
                // The IsCompleted check means only the first tap sets a result; a later tap still
                // pops the modal.
                if (!TravelerManagerPage._ts.Task.IsCompleted)
                {
                    TravelerManagerPage._ts.SetResult(traveler);
                }
                await Prism.PrismApplicationBase.Current.MainPage.Navigation.PopModalAsync();
            } else {
                await _navigationService.NavigateAsync("TravelerEditPagePop", parameters);
            }
        }

        private DelegateCommand _addDataAction;

        public DelegateCommand AddDataAction => _addDataAction ?? (_addDataAction = new DelegateCommand(OnAddDataActionExecuted));

        /// <summary>
        /// Mirrors passenger selection, but a null result tells the waiting caller that no existing
        /// traveler was chosen. Outside picker mode the edit popup opens without a TRAVELER_ID
        /// parameter.
        /// </summary>
        async void OnAddDataActionExecuted()
        {
            if (TravelerManagerPage._ts != null) {
                if (!TravelerManagerPage._ts.Task.IsCompleted)
                {
                    TravelerManagerPage._ts.SetResult(null);
                }
                await Prism.PrismApplicationBase.Current.MainPage.Navigation.PopModalAsync();
            } else {
                await _navigationService.NavigateAsync("TravelerEditPagePop");
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Reloads only when the returning page passed refresh as true. LoadData is async void
            // and returns at its first await, so IsLoading is cleared before the new list arrives.
            if (parameters.GetValue<Boolean>("refresh"))
            {
                LoadData();
                TravelerManagerPage.IsLoading = false;
            }
        }

        /// <summary>
        /// Set while a traveler request is outstanding. LoadData clears it on success, on a non-200
        /// status and on any exception.
        /// </summary>
        private bool _isBusy = false;

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        /// <summary>
        /// The busy flag drops before the status is checked, so it is already false while an error
        /// alert is shown.
        /// </summary>
        private async void LoadData()
        {
            IsBusy = true;
            try
            {
                // The body wraps Constants.ClientId, and Constants.Authorization is passed as a
                // separate argument to GetTravelers.
                var auth = new ClientIdBody<string>(Constants.ClientId);
                TravelerDataModel getTraveler = await _api.GetTravelers(auth, Constants.Authorization);
                IsBusy = false;

                // A non-200 status leaves the current list untouched and shows the first server
                // message. An empty message list throws here and ends in the catch below.
                if (getTraveler.Status.Code == 200)
                {
                    MyTravelers = new ObservableCollection<MyTraveler>(getTraveler.Details.Passengers);
                }
                else
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", getTraveler.Status.Message[0] ?? "", "OK");
                }
            }
            catch (Exception e)
            {
                // Any failure, including a failed request, a deserialization error or a missing
                // Details, shows an alert and navigates back off this page.
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat menyimpan data penumpang. " + e.Message, "OK");
                await _navigationService.GoBackAsync();
            }
        }

    }
}
