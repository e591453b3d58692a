/*
 * Builds a travel menu from the shared dashboard menu list plus one extra entry, and exposes it
 * with three cached commands for the view to bind. Tapping an item first checks for a logged-in
 * user, then picks a search page by the item's position in the collection. Web check-in pushes its
 * page straight onto the main page's navigation stack instead of using the Prism navigation
 * service.
 */
using TordaVia.Models.Dashboard;
using TordaVia.Services;
using TordaVia.Views.Flight;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Travel
{
    public class TravelMenuPageViewModel : BindableBase
    {
        readonly INavigationService _navigationService;
        readonly IPageDialogService _dialogService;

        public TravelMenuPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;


            var newMenus = DummyData.DashboardMenus;

            // Copying into a new collection means the Add below changes only this view model's
            // list, not DummyData.DashboardMenus.
            TravelMenu = new ObservableCollection<MenuCircle>(newMenus);
            TravelMenu.Add(new Models.Dashboard.MenuCircle { Id = 8, Title = "Pelni", Color = Color.FromHex("#F44336"), Icon = "ic_anchor.png" });
        }
        #region === PROPERTIES ===

        #region === TravelMenu ===
        ObservableCollection<MenuCircle> _travelMenu;
        public ObservableCollection<MenuCircle> TravelMenu
        {
            get => _travelMenu;
            set => SetProperty(ref _travelMenu, value);
        }
        #endregion

        #endregion

        #region === COMMANDS ===

        #region === GoToHelpPage ===
        DelegateCommand _gotoHelpPage;
        /// <summary>
        /// Each command is created on first read and then reused from its field.
        /// </summary>
        public DelegateCommand GoToHelpPage =>
            _gotoHelpPage ?? (_gotoHelpPage = new DelegateCommand(OnGoToHelpPageExecuted));
        async void OnGoToHelpPageExecuted()
        {
            await _navigationService.NavigateAsync("ContactUsPage");
        }
        #endregion

        #region === GoToHelpWebCheckin ===
        DelegateCommand _goToHelpWebCheckin;
        public DelegateCommand GoToHelpWebCheckin =>
            _goToHelpWebCheckin ?? (_goToHelpWebCheckin = new DelegateCommand(OnGoToHelpWebCheckinExecuted));
        async void OnGoToHelpWebCheckinExecuted()
        {
            await App.Current.MainPage.Navigation.PushAsync(new FlightOnlineCheckinPage());
        }
        #endregion

        #region === TravelItemClicked ===
        DelegateCommand<MenuCircle> _travelItemClicked;
        public DelegateCommand<MenuCircle> TravelItemClicked =>
            _travelItemClicked ?? (_travelItemClicked = new DelegateCommand<MenuCircle>(OnTravelItemClickedExecuted));

        async void OnTravelItemClickedExecuted(MenuCircle menu)
        {
            // Routing goes by position, so reordering DashboardMenus changes which page each tap
            // opens; an item not in the collection gives -1 and matches no case.
            var index = TravelMenu.IndexOf(menu);

            // With no logged-in user, every item only shows this alert and nothing is navigated.
            if (Constants.Me == null)
            {
                await _dialogService.DisplayAlertAsync("Login Diperlukan", "Login diperlukan untuk mengakses menu ini. Silahkan login terlebih dahulu", "Tutup");
                return;
            }
            // Positions outside 0 to 3 match no case and do nothing.
            switch (index)
            {
                case 0:
                    await _navigationService.NavigateAsync("FlightSearchPage");
                    break;
                case 1:
                    await _navigationService.NavigateAsync("HotelSearchPage");
                    break;
                case 3:
                    await _navigationService.NavigateAsync("PelniSearchPage");
                    break;
                case 2:
                    await _navigationService.NavigateAsync("TrainSearchPage");
                    break;
            }

        }

        #endregion
        #endregion
    }
}
