/*
 * Fetches the member levels open for upgrade as soon as the view model is built and binds them as
 * Levels. Choosing a level fetches the user's product cart, then navigates to ProductCheckoutPage
 * with three parameters: the chosen level under KEY_LEVELMEMBER_ID, the cart details, and the
 * carts as an ObservableCollection. Both requests raise IsBusy while they run. Both show an alert
 * on a non-200 status or on an exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using TordaVia.Models.APIModels.Product;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.ViewModels.Product;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;

namespace TordaVia.ViewModels.Associate
{
    /// <summary>
    /// The member levels the user can upgrade to, loaded when the page opens. A level tapped opens the product
    /// checkout with the user's cart; the checkout reads the level under KEY_LEVELMEMBER_ID and orders the upgrade.
    /// </summary>
    public class UpgradeLevelPageVM : BindableBase
    {
        /// <summary>
        /// Navigation parameter key for the chosen level; the checkout page has to read the same
        /// string to find it.
        /// </summary>
        public static string KEY_LEVELMEMBER_ID = "upgrade.level.member";

        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        private List<UserLevelsMember> _levels;
        private bool _isBusy;
        private DelegateCommand<UserLevelsMember> _levelSelected;

        public UpgradeLevelPageVM(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            // The Refit client is built here from the shared endpoint rather than injected; every
            // API call in this class goes through it.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            // LoadLevels is async void, so the constructor returns before the levels arrive;
            // Levels stays null until a response is handled, and SetProperty then updates the
            // bindings.
            LoadLevels();
        }

        public List<UserLevelsMember> Levels
        {
            get => _levels;
            set => SetProperty(ref _levels, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        /// <summary>
        /// Created lazily on first access and cached, so the binding keeps getting the same command
        /// instance.
        /// </summary>
        public DelegateCommand<UserLevelsMember> LevelSelected => _levelSelected ?? (_levelSelected = new DelegateCommand<UserLevelsMember>(OnLevelSelected));

        /// <summary>
        /// The checkout gets the level with the user's cart, as the cart page hands it on.
        /// </summary>
        private async void OnLevelSelected(UserLevelsMember level)
        {
            try
            {
                IsBusy = true;
                var res = await _api.GetProductCarts(new { client_id = Constants.ClientId }, Constants.Authorization, CancellationToken.None);
                // IsBusy is cleared as soon as the cart request returns, before the status check,
                // so the alert or the navigation runs with the busy indicator off.
                IsBusy = false;
                if (res.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    return;
                }
                // The carts are copied into a fresh ObservableCollection, so the checkout gets its
                // own collection object rather than the list inside res.Details.
                await _navigationService.NavigateAsync("ProductCheckoutPage", new NavigationParameters
                {
                    { KEY_LEVELMEMBER_ID, level },
                    { ProductCheckoutPageViewModel.CARTDETAIL, res.Details },
                    { ProductCheckoutPageViewModel.CARTS, new ObservableCollection<ProductCart>(res.Details.Carts) },
                });
            }
            catch (Exception e)
            {
                // IsBusy is reset here because the line after the await was never reached when the
                // request or the response handling threw.
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga. " + e.Message + ". Coba lagi", "OK");
            }
        }

        private async void LoadLevels()
        {
            try
            {
                IsBusy = true;
                var response = await _api.GetAvailableUpgradeLevel(new ClientIdBody<string>(Constants.ClientId), Constants.Authorization);
                IsBusy = false;
                // On a non-200 status Levels keeps its previous value, which is null on the first
                // load, so the list stays empty.
                if (response.Status.Code == 200)
                {
                    Levels = response.Details.Member;
                }
                else
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", response.Status.Message[0], "OK");
                }
            }
            catch (Exception e)
            {
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga. " + e.Message + ". Coba lagi", "OK");
            }
        }
    }
}
