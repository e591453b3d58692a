/*
 * Backs the dashboard's slide-out menu: it copies the left menu and the service menu from
 * DummyData, adds role- and config-dependent entries to the left menu, and turns taps into page
 * pushes on the INavigation handed in by the view. Every tap first hides the SlideMenuView, then
 * dispatches on the item's Id for the left menu or its position for the service menu. Logout
 * unsubscribes the push topics, calls the logout API, clears the stored login, pushes LoginPage
 * and removes the dashboard page. CurrentUser starts from Constants.Me and is replaced whenever an
 * "updatename" message arrives.
 */
using TordaVia.Models.APIModels.Login;
using TordaVia.Models.Dashboard;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Views;
using TordaVia.Views.Dashboard;
using TordaVia.Views.Flight;
using TordaVia.Views.Hotel;
using TordaVia.Views.Train;
using DeepCopy;
using Plugin.FirebasePushNotification;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services;
using Refit;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using TordaVia.Utils;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using Xamarin.Essentials;
using Stormlion.PhotoBrowser;
using SlideOverKit;
using Rg.Plugins.Popup.Extensions;
using TordaVia.Views.Associate;
using TordaVia.Views.Help;
using TordaVia.Views.Product;
using TordaVia.Views.PPOB;
using TordaVia.Views.SubAgent;

namespace TordaVia.ViewModels.Dashboard
{
    public class HomeSlideMenuViewModel : BindableBase
    {
        private User _currentUser;
        private ObservableCollection<MenuCircle> _leftMenus;
        private INavigation _navigationPage;
        /// <summary>
        /// The menu view this model drives; it is hidden without animation before every navigation
        /// or logout prompt.
        /// </summary>
        private readonly SlideMenuView _sliding;
        private ObservableCollection<MenuCircle> _menuServices;
        private bool _serviceExpanded;
        private DelegateCommand _menuServiceExpanded;
        private DelegateCommand<MenuCircle> _tapCommand;
        private DelegateCommand<MenuCircle> _itemServiceClicked;
        private MenuContainerPage _containerPage;
        private IGrassAPI _api;

        public HomeSlideMenuViewModel(INavigation navigation, SlideMenuView sliding)
        {
            _navigationPage = navigation;
            _sliding = sliding;
            // Both lists are copied into new collections, so the inserts below leave DummyData's
            // own lists unchanged.
            LeftMenus = new ObservableCollection<MenuCircle>(DummyData.SlideLeftMenus);
            MenuServices = new ObservableCollection<MenuCircle>(DummyData.DashboardMenus);
            CurrentUser = Constants.Me;

            if (DesignMode.IsDesignModeEnabled)
            {
                CurrentUser = new User
                {
                    Name = "Demo User",
                    Deposit = "Rp 123.456"
                };
            }


            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);

            // In design mode the role check is skipped. Users whose Role is not "sub" get a Sub
            // Reseller entry at position 1, but only when a user config exists and its Limit is
            // not "0".
            if (!DesignMode.IsDesignModeEnabled && !Constants.Me.Role.Equals("sub"))
            {
                if (Constants.UserCfg != null && Constants.UserCfg.Limit != "0")
                    LeftMenus.Insert(1, new MenuCircle
                    {
                        Id = 12,
                        Title = "Sub Reseller",
                        Icon = "ic_leftmenu_users.png"
                    });
            }

            // These inserts use fixed positions, so the final order depends on the earlier insert,
            // and the base list needs at least two items or Insert throws
            // ArgumentOutOfRangeException. Example with base [A, B, C]: with Sub Reseller the list
            // becomes A, Sub Reseller, Data Penumpang, Data Alamat, B, C; without it, A, B, Data
            // Penumpang, Data Alamat, C.
            LeftMenus.Insert(2, new MenuCircle
            {
                Id = 129,
                Title = "Data Penumpang",
                Icon = "ic_leftmenu_users.png"
            });
            LeftMenus.Insert(3, new MenuCircle
            {
                Id = 130,
                Title = "Data Alamat",
                Icon = "ic_leftmenu_users.png"
            });
            // Any User sent from Application with the "updatename" message replaces CurrentUser,
            // keeping the menu header in step with profile changes.
            MessagingCenter.Subscribe<Application, User>(this, "updatename", (ss, ee) =>
            {
                CurrentUser = ee;
            });


            if (Constants.Me.Point == 1000002)
            {
                // Inserting at position 3 pushes Data Alamat down one place, so Upgrade Member
                // sits directly after Data Penumpang.
                LeftMenus.Insert(3, new MenuCircle
                {
                    Id = 131,
                    Title = "Upgrade Member",
                    Icon = "ic_leftmenu_users.png"
                });
            }

            System.Console.WriteLine("PANGKAT: " + Constants.Me.Role);
        }


        public User CurrentUser
        {
            get { return _currentUser; }
            set { SetProperty(ref _currentUser, value); }
        }
        public ObservableCollection<MenuCircle> LeftMenus
        {
            get { return _leftMenus; }
            set { SetProperty(ref _leftMenus, value); }
        }

        public ObservableCollection<MenuCircle> MenuServices
        {
            get { return _menuServices; }
            set { SetProperty(ref _menuServices, value); }
        }
        public bool IsServiceExpanded
        {
            get { return _serviceExpanded; }
            set { SetProperty(ref _serviceExpanded, value); }
        }

        /// <summary>
        /// Topic unsubscription runs first and does not depend on the server call; the local login
        /// is cleared and LoginPage shown whether the API call succeeds or throws.
        /// </summary>
        private async void DoLogout()
        {
            if (Debugger.IsAttached)
            {
                if (DateTime.Now.Second < 30)
                {
                    Preferences.Set("reff_user", "01000001");
                    Preferences.Set("force_reg", true);
                }
            }


            // Drops the shared topic, the per-user topic and a group topic: "subres" for "sub"
            // users and "master" otherwise, plus a topic named after the role itself for users who
            // are not "sub".
            CrossFirebasePushNotification.Current.Unsubscribe("member");
            CrossFirebasePushNotification.Current.Unsubscribe("id" + Constants.Me.Id);
            CrossFirebasePushNotification.Current.Unsubscribe(Constants.Me.Role.Equals("sub") ? "subres" : "master");
            if (!Constants.Me.Role.Equals("sub"))
            {
                CrossFirebasePushNotification.Current.Unsubscribe(Constants.Me.Role);
            }

            try
            {
                ClientIdBody<string> cc = new ClientIdBody<string>(Constants.ClientId);
                await this._api.Logout(cc, Constants.Authorization);

                Constants.ClearLogin();
                // LoginPage is pushed before the dashboard page is removed, so the stack never
                // becomes empty; removing the global tabbed page stops back navigation from
                // returning to it, and any failure in that removal is ignored.
                await Application.Current.MainPage.Navigation.PushAsync(new LoginPage());
                if (DashboardTabbed.GlobalTabbedPage != null)
                {
                    try
                    {
                        Application.Current.MainPage.Navigation.RemovePage(DashboardTabbed.GlobalTabbedPage);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception err)
            {
                // Same cleanup as the success path, so a failed or unreachable logout call still
                // signs the user out locally.
                Constants.ClearLogin();
                await Application.Current.MainPage.Navigation.PushAsync(new LoginPage());
                if (DashboardTabbed.GlobalTabbedPage != null)
                {
                    try
                    {
                        Application.Current.MainPage.Navigation.RemovePage(DashboardTabbed.GlobalTabbedPage);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }


        /// <summary>
        /// Each command is created on first access and then reused, so bindings always see the same
        /// instance.
        /// </summary>
        public DelegateCommand SetServiceMenuExpanded => _menuServiceExpanded ?? (_menuServiceExpanded = new DelegateCommand(SetServiceMenuExpandedCommand));
        internal void setContainerPage(MenuContainerPage containerPage)
        {
            _containerPage = containerPage;
        }
        public DelegateCommand<MenuCircle> TapCommand => _tapCommand ?? (_tapCommand = new DelegateCommand<MenuCircle>(OnTapCommandExecuted));

        /// <summary>
        /// Dispatch is on MenuCircle.Id rather than position, so reordering the left menu does not
        /// change targets. An Id with no branch shows a coming-soon alert instead of navigating.
        /// </summary>
        async void OnTapCommandExecuted(MenuCircle menu)
        {
            _sliding.HideWithoutAnimations();

            // Id 17 does nothing until the user confirms the alert; DoLogout is started without
            // being awaited.
            if (menu.Id == 17)
            {
                if (await Application.Current.MainPage
                    .DisplayAlert("KONFIRMASI KELUAR", "Lanjutkan logout?", "Ya", "Tidak"))
                {
                    DoLogout();
                }
            }
            else if (menu.Id == 12)
            {
                await _navigationPage.PushAsync(new SubAgentListPage());
            }
            else if (menu.Id == 13)
            {
                await _navigationPage.PushAsync(new NewsMainPage());
            }
            else if (menu.Id == 14)
            {
                // iOS gets the PDF address directly; other platforms load a web PDF viewer that
                // receives the same file address URL-encoded as its file parameter.
                var url1 = Device.RuntimePlatform == "iOS" ? "https://files.example/assets/award.pdf" : "https://mozilla.github.io/pdf.js/web/viewer.html?file=https%3A%2F%2Ffiles.example%2Fassets%2Faward.pdf";
                await _navigationPage.PushAsync(new AssociateEtikPage(url1, "Sertifikat & Penghargaan"));
            }
            else if (menu.Id == 11)
            {
                await _navigationPage.PushAsync(new MyProfilePage());
            }
            else if (menu.Id == 16)
            {
                // Id 16 opens the feedback form as a popup over the current page instead of
                // pushing a page onto the stack.
                await _navigationPage.PushPopupAsync(new FeedbackFormPop(), true);
            }
            else if (menu.Id == 15)
            {
                await _navigationPage.PushAsync(new TermsPage());
            }
            else if (menu.Id == 129)
            {
                await _navigationPage.PushAsync(new TravelerManagerPage("refresh", true));
            }
            else if (menu.Id == 130)
            {
                await _navigationPage.PushAsync(new AddressManagementListPage());
            }
            else if (menu.Id == 131)
            {
                await _navigationPage.PushAsync(new UpgradeLevelPage());
            }
            else if (menu.Id == 32)
            {
                await _navigationPage.PushAsync(new SettingsPage());
            }
            else if (menu.Id == 132)
            {
                await _navigationPage.PushAsync(new StockistProductList());
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("BRABEVIO Product", "Segera Hadir :)", "OK");
            }
        }

        /// <summary>
        /// Flips the service list open or closed; ItemServiceActionCommand always resets it to
        /// closed.
        /// </summary>
        private void SetServiceMenuExpandedCommand()
        {
            IsServiceExpanded = !IsServiceExpanded;
        }

        public DelegateCommand<MenuCircle> ItemServiceAction => _itemServiceClicked ?? (_itemServiceClicked = new DelegateCommand<MenuCircle>(ItemServiceActionCommand));

        /// <summary>
        /// Service items are dispatched by their index in MenuServices: 0 flight, 1 hotel, 2 train,
        /// 3 PPOB. Any other index, including -1 for an item not in the collection, only hides the
        /// menu and collapses the service list.
        /// </summary>
        async void ItemServiceActionCommand(MenuCircle menu)
        {
            var menuIndex = MenuServices.IndexOf(menu);
            _sliding.HideWithoutAnimations();
            IsServiceExpanded = false;

            switch (menuIndex)
            {
                case 0: await _navigationPage.PushAsync(new FlightSearchPage()); break;
                case 2: await _navigationPage.PushAsync(new TrainSearchPage()); break;
                case 1: await _navigationPage.PushAsync(new HotelSearchPage()); break;
                case 3: await _navigationPage.PushAsync(new PPOBMainPage()); break;
                default: break;
            }
        }
    }
}
