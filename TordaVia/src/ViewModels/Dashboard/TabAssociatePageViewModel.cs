/*
 * Drives the associate tab: it exposes the associate menu copied from DummyData, and when an item
 * is tapped it maps that item's position to a Prism route, records an App Center analytics event
 * and navigates there.
 */
using TordaVia.Models.Dashboard;
using TordaVia.Services;
using Microsoft.AppCenter.Analytics;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System.Collections.Generic;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Dashboard
{
    public class TabAssociatePageViewModel : BindableBase
    {
        private INavigationService _navigationService;
        /// <summary>
        /// Plain auto-property without change notification; it is set once, in the constructor.
        /// </summary>
        public string Title { get; set; }
        bool _isFadedTextRunning = false;

        /// <summary>
        /// Bindable flag for the view's fading-text animation; nothing in this model sets it.
        /// </summary>
        public bool IsFadedTextRunning
        {
            get { return _isFadedTextRunning; }
            set { SetProperty(ref _isFadedTextRunning, value); }
        }

        public TabAssociatePageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            Title = "Associate";

            AssociateMenus = new List<MenuCircle>(DummyData.AssociateMenus);
        }
        List<MenuCircle> _associateMenus = new List<MenuCircle>();
        public List<MenuCircle> AssociateMenus
        {
            get { return _associateMenus; }
            set { SetProperty(ref _associateMenus, value); }
        }
        DelegateCommand<MenuCircle> _menuClicked;
        public DelegateCommand<MenuCircle> MenuClicked => _menuClicked ?? (_menuClicked = new DelegateCommand<MenuCircle>(OnMenuClExecuted));

        /// <summary>
        /// Dispatch is by index, so the order of DummyData.AssociateMenus fixes each target, from
        /// AssociatePointPage at 0 to AssociateEtikPage at 5.
        /// </summary>
        async void OnMenuClExecuted(MenuCircle menu)
        {
            var i = this.AssociateMenus.IndexOf(menu);
            string pageRoute = "";
            switch (i)
            {
                case 0:
                    pageRoute = "AssociatePointPage";
                    Analytics.TrackEvent("ASSOCIATE MENU: POINT", null);
                    break;
                case 1:
                    pageRoute = "AssociateGenealogyPage";
                    Analytics.TrackEvent("ASSOCIATE MENU: GENEALOGY", null);
                    break;
                case 2:
                    pageRoute = "AssociateReferalPage";
                    Analytics.TrackEvent("ASSOCIATE MENU: REFERAL", null);
                    break;
                case 3:
                    pageRoute = "AssociateBonusPage";
                    Analytics.TrackEvent("ASSOCIATE MENU: BONUS", null);
                    break;
                case 4:
                    pageRoute = "AssociateRewardPage";
                    Analytics.TrackEvent("ASSOCIATE MENU: REWARD", null);
                    break;
                case 5:
                    Analytics.TrackEvent("ASSOCIATE MENU: KODE ETIK", null);
                    pageRoute = "AssociateEtikPage";
                    break;
            }
            // An index outside 0 to 5, including -1 for an item not in AssociateMenus, leaves the
            // route empty, so nothing is tracked and no navigation happens.
            if (!string.IsNullOrEmpty(pageRoute))
            {
                await _navigationService.NavigateAsync(pageRoute);
            }
        }
    }
}
