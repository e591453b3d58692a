/*
 * Backs a modal form for one ship passenger. SetCurrentTraveler loads the result of
 * FlightSearchPageViewModel.Clone, sets the heading and builds the salutation choices. The select
 * command can swap in a stored passenger instead. The save command validates the edited traveler,
 * closes the modal and hands it to ShipTravelerFiller.ThisContext. Validation failures go out as
 * MessagingCenter "formalert" messages carrying codes 0, 1 or 2, or as an alert dialog for an
 * infant's age.
 */
using TordaVia.Models.Flight;
using TordaVia.Views.Flight;
using TordaVia.Resources;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using TordaVia.Services;
using TordaVia.ViewModels.Flight;
using TordaVia.Views.Ship;
using TordaVia.Views.Help;
using Newtonsoft.Json;
using Plugin.Multilingual;

namespace TordaVia.ViewModels.Ship
{
    public class ShipTravelerFillerViewModel : BindableBase
    {
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        #region Title
        private int _currentTitleIndex;
        private DelegateCommand _onSelectPassenger;

        public ShipTravelerFillerViewModel(IPageDialogService dialogService, INavigationService navigationService)
        {
            this._dialogService = dialogService;
            this._navigationService = navigationService;
          }
        /// <summary>
        /// Placeholder traveler shown until SetCurrentTraveler replaces it.
        /// </summary>
        FlightTraveler _currentTraveler = new FlightTraveler()
        {
     
            Name = "JANE DOE",
               
        };

        public FlightTraveler CurrentTraveler
        {
            get { return _currentTraveler; }

            set
            {
                SetProperty(ref _currentTraveler, value);
            }
        }
        /// <summary>
        /// Expects a zero-based index; the heading shows it plus one, so index 0 for an adult gives
        /// "Penumpang Dewasa 1".
        /// </summary>
        public void SetCurrentTraveler(FlightTraveler flightTraveler, int index)
        {
            CurrentTraveler = FlightSearchPageViewModel.Clone(flightTraveler);

            var _type = flightTraveler.Age == FlightTraveler.Ages.Adult
                    ?  "Dewasa" : flightTraveler.Age == FlightTraveler.Ages.Child
                    ? "Anak" : "Bayi";

            Title = $"Penumpang {_type} {index + 1}";

            Console.WriteLine("penumpang: " + JsonConvert.SerializeObject(flightTraveler));
            Console.WriteLine("penumpangc: " + JsonConvert.SerializeObject(CurrentTraveler));

            // Adult men get one salutation and adult women get two. Children and infants get two
            // whatever IsFemale is, and the saved Title index is read against whichever list is
            // built here.
            if (CurrentTraveler.Age == FlightTraveler.Ages.Adult)
            {
                if (!flightTraveler.IsFemale)
                {
                    TitleList = new List<string>
                    {
                         AppResource.TravelerMr
                    };
                }
                else
                {
                    TitleList = new List<string>
                    {
                        AppResource.TravelerMs, AppResource.TravelerMrs
                    };
                }
            }
            else
            {
                TitleList = new List<string>
                {
                        AppResource.TravelerMr, AppResource.TravelerMs
                };
            }

            // Set after TitleList is replaced so the index refers to the new entries rather than
            // the old ones.
            CurrentTitleIndex = CurrentTraveler.Title;
        }

        public int CurrentTitleIndex
        {
            get { return _currentTitleIndex; }

            set
            {
                SetProperty(ref _currentTitleIndex, value);
            }
        }
        string _title = "...";

        public string Title
        {
            get { return _title; }

            set
            {
                SetProperty(ref _title, value);
            }
        }

        /// <summary>
        /// Created on first access and reused on later reads; the same pattern is used for the
        /// other commands.
        /// </summary>
        public DelegateCommand OnSelectPassenger => _onSelectPassenger ?? (_onSelectPassenger = new DelegateCommand(OnOnSelectPassengerExecuted));

        async void OnOnSelectPassengerExecuted()
        {
            // A null result means nothing was picked, and the form stays as it was.
            var item = await new PassengerSelectorPage().Ask("all");
            if (item != null)
            {
                var newItem = FlightSearchPageViewModel.Clone(item);

                // The slot's Ids and Age are kept from the form's current traveler, so picking a
                // stored passenger does not change which entry or age category this form fills.
                newItem.Ids = CurrentTraveler.Ids;
                newItem.Age = CurrentTraveler.Age;

                // Birthdays in or before 1900 are treated as unset and replaced with the date 25
                // years before now.
                if (newItem.Birthday.Year <= 1900)
                {
                    newItem.Birthday = DateTime.Now.AddYears(-25);
                }

                Console.WriteLine("LOAD PENUMPANG: " + JsonConvert.SerializeObject(newItem));
                // Gender also comes from the slot, which keeps the salutation list built in
                // SetCurrentTraveler valid for the new traveler.
                newItem.IsFemale = CurrentTraveler.IsFemale;
                CurrentTraveler = newItem;
                var _t = newItem.Title;
                // Clamps the saved title index to the last entry of the current title list, so it
                // always falls inside that list.
                CurrentTitleIndex = _t > TitleList.Count - 1 ? TitleList.Count - 1 : _t;
           }
        }
        #endregion

        #region ClosePageAction
        DelegateCommand _closePageAction;
        public DelegateCommand ClosePageAction => _closePageAction ?? (_closePageAction = new DelegateCommand(ClosePageActionCommand));

        /// <summary>
        /// Any exception from popping the modal is caught and ignored.
        /// </summary>
        private async void ClosePageActionCommand()
        {
            try
            {
                await Application.Current.MainPage.Navigation.PopModalAsync(true);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region SaveFormAction
        private DelegateCommand _saveFormAction;
        public DelegateCommand SaveFormAction => _saveFormAction ?? (_saveFormAction = new DelegateCommand(SaveFormActionCommand));

        private async void SaveFormActionCommand()
        {
            // Captured before validation but written to the traveler only after every check
            // passes.
            var idx = Convert.ToInt32(CurrentTitleIndex);
            // The checks run in order and stop at the first failure. Code 0 means no salutation is
            // selected, code 1 means the name is empty, and code 2 means the ID is missing or
            // shorter than five characters.
            if (CurrentTitleIndex == -1)
            {
                MessagingCenter.Send(this, "formalert", 0);
                return;
            }

            if (string.IsNullOrEmpty(CurrentTraveler.Name))
            {
                MessagingCenter.Send(this, "formalert", 1);
                return;
            }

            if (string.IsNullOrEmpty(CurrentTraveler.Uid) || CurrentTraveler.Uid.Length < 5)
            { 
                  MessagingCenter.Send(this, "formalert", 2);
                return;
            }

              // Children pass without a date check. Infants aged 24 full months or more are
              // rejected, so a birthday exactly two years ago already fails.
              if (CurrentTraveler.Age != FlightTraveler.Ages.Adult)
            {
                var myMonth = GetMonthsBetween(CurrentTraveler.Birthday, DateTime.Now);
                Console.WriteLine($"=== BEDA {myMonth} BULAN");
                if (CurrentTraveler.Age  == FlightTraveler.Ages.Infant && myMonth >= 24)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Usia bayi harus dibawah 24 bulan, selain itu termasuk penumpang dewasa", "OK");
                    return;
                }
            }

            // Errors while closing are swallowed so the save still reaches UpdateTravelerView.
            try
            {
                await Application.Current.MainPage.Navigation.PopModalAsync(true);
            }
            catch (Exception)
            {
            }

            CurrentTraveler.Title = idx;

            ShipTravelerFiller.ThisContext.UpdateTravelerView(CurrentTraveler);
        }
        #endregion

        private List<string> _titleList = new List<string>
        {
            AppResource.TravelerMr, AppResource.TravelerMs, AppResource.TravelerMrs
        };

        /// <summary>
        /// The setter raises the change notification itself because the list is replaced as a whole
        /// rather than edited in place.
        /// </summary>
        public List<string> TitleList
        {
            get { return _titleList; }

            set
            {
                _titleList = value;
                OnPropertyChanged(nameof(TitleList));
            }
        }

        /// <summary>
        /// Counts whole calendar months between two dates given in either order; a partial final
        /// month is not counted.
        /// </summary>
        public int GetMonthsBetween(DateTime from, DateTime to)
        {
            if (from > to) return GetMonthsBetween(to, from);

            // Month difference from year and month alone; for 2020-01-31 to 2020-03-15 it is 2.
            var monthDiff = Math.Abs((to.Year * 12 + (to.Month - 1)) - (from.Year * 12 + (from.Month - 1)));

            // Drops the last month when it is incomplete; in that example 15 is less than 31, so
            // the result is 1.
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
