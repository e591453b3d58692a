/*
 * Backs the home tab. It shows the logged-in user taken from Constants.Me, loads the banners when
 * built, and loads the first five news items when GetLatestNews is called. The user is replaced
 * rather than changed in place: the "updatename" message and the deposit refresh both assign a new
 * User to CurrentUser. The refresh also hands that User to Constants.UpdateUser. The other
 * commands only navigate, in one of four ways: by page name through Prism, by pushing pages onto
 * Application.Current.MainPage, by switching the global tabbed page, or by opening an external URI
 * or browser.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using TordaVia.Models.APIModels.Login;
using TordaVia.Models.Dashboard;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.ViewModels.Academy;
using TordaVia.ViewModels.Flight;
using TordaVia.Views.Dashboard;
using TordaVia.Views.PPOB;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Dashboard
{
    /// <summary>
    /// View model for the home tab: the user with the balance, the banners and the latest news.
    /// </summary>
    public class TabHomePageViewModel : BindableBase
    {
        private readonly INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private readonly IGrassAPI _api;
        private User _currentUser;
        private ObservableCollection<SpecialOffer> _specialOffers;
        private ObservableCollection<NewsContent> _newsList;
        private bool _isNewsLoading;

        public TabHomePageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            CurrentUser = Constants.Me;
            // Not awaited: the constructor does not wait for the banners, and SpecialOffers stays
            // null until a 200 response arrives.
            LoadBanners();
            // Messages sent with an Application as sender and a User argument under "updatename"
            // replace CurrentUser with that User object.
            MessagingCenter.Subscribe<Application, User>(this, "updatename", (ss, ee) => CurrentUser = ee);
        }

        public User CurrentUser
        {
            get => _currentUser;
            set => SetProperty(ref _currentUser, value);
        }

        public ObservableCollection<SpecialOffer> SpecialOffers
        {
            get => _specialOffers;
            set => SetProperty(ref _specialOffers, value);
        }

        public ObservableCollection<NewsContent> NewsList
        {
            get => _newsList;
            set => SetProperty(ref _newsList, value);
        }

        public bool IsNewsLoading
        {
            get => _isNewsLoading;
            set => SetProperty(ref _isNewsLoading, value);
        }

        async void LoadBanners()
        {
            try
            {
                var res = await _api.GetAllBannerNew();
                // A non-200 status leaves the previous banners in place; exceptions are only
                // reported, never shown to the user.
                if (res.Status.Code == 200)
                    SpecialOffers = new ObservableCollection<SpecialOffer>(res.Details);
            }
            catch (Exception e)
            {
                Utils.Utils.SendErrReport(e);
            }
        }

        /// <summary>
        /// Loads the latest news; the dashboard calls it once the home settings are fetched.
        /// </summary>
        public async void GetLatestNews()
        {
            IsNewsLoading = true;
            try
            {
                // Always page 1 with a limit of 5, so a pull-to-refresh through NewsRefreshCommand
                // reloads the same first items rather than paging on.
                var res = await _api.GetLatestNews(new { page = 1, limit = 5 }, Constants.Authorization, CancellationToken.None);
                if (res.Status.Code == 200)
                    NewsList = new ObservableCollection<NewsContent>(res.Details.News);
            }
            catch (Exception e)
            {
                Utils.Utils.SendErrReport(e);
            }
            // Placed after the try/catch, and the catch takes every Exception, so the loading flag
            // drops after success, a non-200 status or a reported error.
            IsNewsLoading = false;
        }

        DelegateCommand _refreshDepositeAction;
        public DelegateCommand RefreshDepositeAction => _refreshDepositeAction ?? (_refreshDepositeAction = new DelegateCommand(OnRefreshDepositeActionExecuted));

        async void OnRefreshDepositeActionExecuted()
        {
            try
            {
                var result = await _api.CheckDeposite(new ClientIdBody<string>(Constants.ClientId), Constants.Authorization);
                // The user is deep-copied and only DepositTotal changes on the copy. Because
                // CurrentUser then gets a new reference, SetProperty sees a different value and
                // raises the change, so bindings to the user refresh.
                var tUser = FlightSearchPageViewModel.Clone(CurrentUser);
                tUser.DepositTotal = result.Details.DepositTotal;
                // The updated copy goes to Constants.UpdateUser as well as to CurrentUser, so both
                // hold the same new deposit total.
                Constants.UpdateUser(tUser);
                CurrentUser = tUser;
            }
            catch (Exception e)
            {
                Utils.Utils.SendErrReport(e);
            }
            // Runs after both success and a reported failure, so the page's refresh spin always
            // stops; the flag is a static on TabHomePage and is set directly rather than bound.
            TabHomePage.IsRotateAnimationRunning = false;
        }

        DelegateCommand _goToTopupAction;
        public DelegateCommand GoToTopupAction => _goToTopupAction ?? (_goToTopupAction = new DelegateCommand(async () =>
            await _navigationService.NavigateAsync("DepositeTopupPage")));

        /// <summary>
        /// The consumer-complaint line of Ditjen PKTN (0853-1111-1010) in WhatsApp.
        /// </summary>
        DelegateCommand _onPengaduanWAClicked;
        /// <summary>
        /// Device.OpenUri hands the URI to the platform, which picks the app that opens it.
        /// </summary>
        public DelegateCommand OnPengaduanWAClicked => _onPengaduanWAClicked ?? (_onPengaduanWAClicked = new DelegateCommand(() =>
            Device.OpenUri(new Uri("https://api.whatsapp.com/send?phone=6285311111010"))));

        DelegateCommand _newsRefreshCommand;
        public DelegateCommand NewsRefreshCommand => _newsRefreshCommand ?? (_newsRefreshCommand = new DelegateCommand(GetLatestNews));

        DelegateCommand<NewsContent> _newsClicked;
        /// <summary>
        /// Expects a non-null NewsContent as the command parameter, since news.Id is read directly
        /// and passed to NewsReadPage.Open.
        /// </summary>
        public DelegateCommand<NewsContent> NewsClicked => _newsClicked ?? (_newsClicked = new DelegateCommand<NewsContent>(news => NewsReadPage.Open(news.Id)));

        DelegateCommand _moreNewsClicked;
        /// <summary>
        /// Pushes a page created with new onto the MainPage navigation stack, bypassing Prism's
        /// page-name navigation used elsewhere in this class.
        /// </summary>
        public DelegateCommand MoreNewsClicked => _moreNewsClicked ?? (_moreNewsClicked = new DelegateCommand(async () => await Application.Current.MainPage.Navigation.PushAsync(new NewsMainPage())));

        DelegateCommand<SpecialOffer> _bannerClicked;
        public DelegateCommand<SpecialOffer> BannerClicked => _bannerClicked ?? (_bannerClicked = new DelegateCommand<SpecialOffer>(async offer =>
        {
            // The null-conditional makes a null offer, or one with a null or empty link, do
            // nothing instead of opening the browser.
            if (!string.IsNullOrEmpty(offer?.Link))
                await Browser.OpenAsync(offer.Link);
        }));

        /// <summary>
        /// The "Video Tutorial" and "Digital Marketing" tiles open the media library of their type; "Contact Us"
        /// opens the contacts, as the travel menu's help does.
        /// </summary>
        DelegateCommand _ekitClicked, _acadClicked, _contactUsClicked;
        public DelegateCommand EkitClicked => _ekitClicked ?? (_ekitClicked = new DelegateCommand(() => OpenMedia(BRABEVIOAcademyPageViewModel.TYPE_DIGITAL_TUTS)));
        public DelegateCommand AcadClicked => _acadClicked ?? (_acadClicked = new DelegateCommand(() => OpenMedia(BRABEVIOAcademyPageViewModel.TYPE_DIGITAL_EDU)));
        public DelegateCommand ContactUsClicked => _contactUsClicked ?? (_contactUsClicked = new DelegateCommand(async () =>
            await _navigationService.NavigateAsync("ContactUsPage")));

        /// <summary>
        /// Both media tiles open the same page and differ only in the int passed under
        /// CONTENT_TYPE.
        /// </summary>
        async void OpenMedia(int type)
        {
            await _navigationService.NavigateAsync("BRABEVIOAcademyPage", new NavigationParameters { { BRABEVIOAcademyPageViewModel.CONTENT_TYPE, type } });
        }

        DelegateCommand _travelMenuClick;
        /// <summary>
        /// Selects the second child of the static DashboardTabbed.GlobalTabbedPage, so it depends
        /// on that tab order and on GlobalTabbedPage being set before the command runs.
        /// </summary>
        public DelegateCommand TravelMenuClick => _travelMenuClick ?? (_travelMenuClick = new DelegateCommand(() =>
            DashboardTabbed.GlobalTabbedPage.CurrentPage = DashboardTabbed.GlobalTabbedPage.Children[1]));

        /// <summary>
        /// The "Produk" tile opens the shop's products.
        /// </summary>
        DelegateCommand _productClicked;
        public DelegateCommand ProductClicked => _productClicked ?? (_productClicked = new DelegateCommand(async () =>
            await Application.Current.MainPage.Navigation.PushAsync(new Views.Product.ProductListPage())));

        /// <summary>
        /// The "Pulsa &amp; PPOB" tile opens the services, as the side menu's PPOB entry does.
        /// </summary>
        DelegateCommand _comingSoon;
        public DelegateCommand ComingSoon => _comingSoon ?? (_comingSoon = new DelegateCommand(async () =>
            await Application.Current.MainPage.Navigation.PushAsync(new PPOBMainPage())));
    }
}
