/*
 * The Prism application for the shared project: Prism calls RegisterTypes before OnInitialized, so
 * every page is known to the container before the first navigation. OnInitialized then opens the
 * login page or the dashboard, depending on whether Constants.Me holds a user. A page name used in
 * a navigation path can only be resolved if it is registered here. The static fields hold app-wide
 * values that any page or service can read and write directly, with no locking around them.
 */
using System;
using System.Collections.Generic;
using Prism;
using Prism.Ioc;
using Prism.Unity;
using TordaVia.Models.APIModels.Login;
using TordaVia.Services;
using TordaVia.ViewModels;
using TordaVia.ViewModels.Help;
using TordaVia.ViewModels.Associate;
using TordaVia.ViewModels.PPOB;
using TordaVia.ViewModels.Ship;
using TordaVia.ViewModels.SubAgent;
using TordaVia.Views;
using TordaVia.Views.Academy;
using TordaVia.Views.Associate;
using TordaVia.Views.Dashboard;
using TordaVia.Views.Deposite;
using TordaVia.Views.Flight;
using TordaVia.Views.Help;
using TordaVia.Views.Hotel;
using TordaVia.Views.Ship;
using TordaVia.Views.PPOB;
using TordaVia.Views.Product;
using TordaVia.Views.Train;
using TordaVia.Views.SubAgent;
using Xamarin.Forms;

namespace TordaVia
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Plain static fields that live for the whole process. They start at their type defaults
        /// (false, null, DateTime.MinValue, TimeSpan.Zero) until some code assigns them.
        /// </summary>
        public static bool IsFirstLogin;
        public static bool AllowConnectInternet;
        public static bool IsRefreshTokenRunning;
        public static string NikRequiredForThisAirline;
        public static ShareChannerHome ShareChannelBanner;
        public static string IndosatComBanner;
        public static IDictionary<string, object> PendingNotifData;
        public static DateTime lefttime;
        public static TimeSpan HotelWaitingTs;
        public static bool TestimoniShareUsingTemp;

        /// <summary>
        /// A platform head can pass an initializer to register its own types into the container;
        /// null leaves only what RegisterTypes adds.
        /// </summary>
        public App(IPlatformInitializer initializer = null) : base(initializer)
        {
        }

        /// <summary>
        /// Opens the login page, or the dashboard when a login is stored.
        /// </summary>
        protected override async void OnInitialized()
        {
            // Loads the resources declared in App.xaml, so they are available before the first
            // page is built.
            InitializeComponent();
            // The "NavigationPage/" prefix makes Prism build a NavigationPage with the named page
            // as its root, so later pages are pushed onto that stack. For example, with
            // Constants.Me null the path is "NavigationPage/LoginPage".
            await NavigationService.NavigateAsync(Constants.Me == null ? "NavigationPage/LoginPage" : "NavigationPage/DashboardTabbed");
        }

        /// <summary>
        /// Each page is registered under its class name as its navigation key, so "LoginPage" in a
        /// path resolves to LoginPage. With a second type argument, that view model is bound to the
        /// page explicitly; with one argument, Prism falls back to its naming convention to find
        /// one.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // Needed so the "NavigationPage/" segment used in OnInitialized can be resolved.
            containerRegistry.RegisterForNavigation<NavigationPage>();
            containerRegistry.RegisterForNavigation<LoginPage, LoginPageViewModel>();
            containerRegistry.RegisterForNavigation<DashboardTabbed>();
            containerRegistry.RegisterForNavigation<FlightSearchPage>();
            containerRegistry.RegisterForNavigation<AirportSelectionPage>();
            containerRegistry.RegisterForNavigation<FlightSearchResult>();
            containerRegistry.RegisterForNavigation<FlightsDetailPage>();
            containerRegistry.RegisterForNavigation<ClassSelectorPage>();
            containerRegistry.RegisterForNavigation<FlightSummaryPage>();
            containerRegistry.RegisterForNavigation<FlightDetailReportPage>();
            containerRegistry.RegisterForNavigation<AddressManagementListPage, AddressManagementListPageVM>();
            containerRegistry.RegisterForNavigation<FeedbackFormPop>();
            containerRegistry.RegisterForNavigation<AssociateEtikPage>();
            containerRegistry.RegisterForNavigation<UpgradeLevelPage, UpgradeLevelPageVM>();
            containerRegistry.RegisterForNavigation<TrainSearchPage, TrainSearchPageViewModel>();
            containerRegistry.RegisterForNavigation<StationSelectionPage>();
            containerRegistry.RegisterForNavigation<TrainSearchResult, TrainSearchResultViewModel>();
            containerRegistry.RegisterForNavigation<TrainSummaryPage>();
            containerRegistry.RegisterForNavigation<TrainReportPage>();
            containerRegistry.RegisterForNavigation<TrainTicketDetailPage>();
            containerRegistry.RegisterForNavigation<HotelSearchPage>();
            containerRegistry.RegisterForNavigation<HotelSearchResultPage>();
            containerRegistry.RegisterForNavigation<HotelDetailPage>();
            containerRegistry.RegisterForNavigation<HotelReportPage>();
            containerRegistry.RegisterForNavigation<HotelReportDetailPage>();
            // This popup is not registered for navigation; only its view model mapping is set.
            // When the popup is created with view model autowiring, it gets a
            // HotelSearchPageViewModel instead of a convention lookup.
            Prism.Mvvm.ViewModelLocationProvider.Register<HotelSearchPagePopup, TordaVia.ViewModels.Hotel.HotelSearchPageViewModel>();
            containerRegistry.RegisterForNavigation<FreeUserRegPage, FreeUserRegPageViewModel>();
            containerRegistry.RegisterForNavigation<CalendarSelectorPage>();
            containerRegistry.RegisterForNavigation<DepositeTopupPage>();
            containerRegistry.RegisterForNavigation<TopupDetailPage>();
            containerRegistry.RegisterForNavigation<DepositeDataTopupPage>();
            containerRegistry.RegisterForNavigation<DepositeBukuSaldoPage>();
            containerRegistry.RegisterForNavigation<PulsaInquiryPage>();
            containerRegistry.RegisterForNavigation<PPOBInquiryPage, PPOBInquiryPageViewModel>();
            containerRegistry.RegisterForNavigation<PPOBInquiryPop>();
            containerRegistry.RegisterForNavigation<PurcaseConfirmationPage>();
            containerRegistry.RegisterForNavigation<PPOBTransDetailPage>();
            containerRegistry.RegisterForNavigation<PPOBTransDetail>();
            containerRegistry.RegisterForNavigation<PurchaseHistoryPage>();
            containerRegistry.RegisterForNavigation<PelniSearchPage>();
            containerRegistry.RegisterForNavigation<PelniSearchResult>();
            containerRegistry.RegisterForNavigation<PelniSummaryPage>();
            containerRegistry.RegisterForNavigation<PelniReportPage>();
            containerRegistry.RegisterForNavigation<PelniReportDetail, PelniReportDetailPageViewModel>();
            containerRegistry.RegisterForNavigation<LocationSelectorPage, LocationSelectorPageViewModel>();
            containerRegistry.RegisterForNavigation<BRABEVIOAcademyPage>();
            containerRegistry.RegisterForNavigation<ContactUsPage>();
            containerRegistry.RegisterForNavigation<PhotoViewSlider>();
            containerRegistry.RegisterForNavigation<TravelerEditPagePop>();
            containerRegistry.RegisterForNavigation<FlightReportRefundPage>();
            containerRegistry.RegisterForNavigation<FlightRefundDetailpage>();
            containerRegistry.RegisterForNavigation<ProductOrderManagementPage>();
            containerRegistry.RegisterForNavigation<ProductTrackingPage>();
            containerRegistry.RegisterForNavigation<AddressEditorPage, AddressEditorPageVM>();
            containerRegistry.RegisterForNavigation<ProductCartPage>();
            containerRegistry.RegisterForNavigation<ProductCheckoutPage>();
            containerRegistry.RegisterForNavigation<CourierSelectorPage>();
            containerRegistry.RegisterForNavigation<ProductReportDetailPage>();
        }
    }
}
