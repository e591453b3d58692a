using System;
using System.Collections.Generic;
using TordaVia.Models.APIModels.Product;
using TordaVia.Services;
using TordaVia.Services.API;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;

namespace TordaVia.ViewModels.Associate
{
    /// <summary>
    /// The member levels the user can upgrade to, loaded when the page opens. A level tapped opens the product
    /// checkout, which reads it under KEY_LEVELMEMBER_ID and orders the upgrade.
    /// </summary>
    public class UpgradeLevelPageVM : BindableBase
    {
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
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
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

        public DelegateCommand<UserLevelsMember> LevelSelected => _levelSelected ?? (_levelSelected = new DelegateCommand<UserLevelsMember>(OnLevelSelected));

        private async void OnLevelSelected(UserLevelsMember level)
        {
            await _navigationService.NavigateAsync("ProductCheckoutPage", new NavigationParameters { { KEY_LEVELMEMBER_ID, level } });
        }

        private async void LoadLevels()
        {
            try
            {
                IsBusy = true;
                var response = await _api.GetAvailableUpgradeLevel(new aa<string>(Constants.ClientId), Constants.Authorization);
                IsBusy = false;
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
