/*
 * Backs the deposit tab: it shows the current user's balance, a BNI virtual account number and a
 * list of bank cards, and navigates to the DepositeBukuSaldoPage, DepositeTopupPage and
 * DepositeDataTopupPage routes. User data comes from Constants.Me at construction, from
 * updateUserInfo, or from "updatename" messages. Refreshing calls the deposit API, writes the new
 * total into a copy of the user, stores it through Constants.UpdateUser and stops the page's
 * static spinner flag.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using System.Windows.Input;
using System;
using System.Linq;
using Refit;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Models.APIModels.Login;
using TordaVia.Utils;
using TordaVia.Views.Dashboard;
using Acr.UserDialogs;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using TordaVia.ViewModels.Flight;

namespace TordaVia.ViewModels.Dashboard
{
    public class TabDepositPageViewModel : BindableBase
    {
        private INavigationService _navigationService;
        private string _title;
        private bool _isVAShow;
        private readonly IGrassAPI _api;
        private User _curUser;
        /// <summary>
        /// Placeholder card shown before real banks arrive; initializing the field bypasses the
        /// setter, so isVAShow stays false until VirtualAccounts is assigned.
        /// </summary>
        ObservableCollection<UserBank> _virtualAccounts = new ObservableCollection<UserBank> { new UserBank { CardColor = Color.LightGray, BankName = "-", OwnerName = "...", Number = "xxx xxx xxx xxx" } };
        private DelegateCommand _refreshDepositeAction;

        public TabDepositPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
            Title = "Deposit";
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);

            if (DesignMode.IsDesignModeEnabled)
            {
                CurrentUser = new User
                {
                    Name = "Demo User",
                    Deposit = "4781771.00"
                };
                VaNumber = "123456000XX";
            }
            else
            {
                CurrentUser = Constants.Me;
                // With no banks, VaNumber keeps its "-" default. Otherwise the first entry whose
                // Type is "VA" and BankName is "BNI" supplies the number, with null fields treated
                // as empty strings; no match also gives "-".
                if (CurrentUser.Banks != null && CurrentUser.Banks.Count > 0)
                {
                    var vaNumber = CurrentUser.Banks.FirstOrDefault(x => (x.Type ?? "").Equals("VA") && (x.BankName ?? "").Equals("BNI"));
                    VaNumber = vaNumber != null ? vaNumber.Number : "-";
                }
            }

            MessagingCenter.Subscribe<Application, User>(this, "updatename", (ss, ee) =>
            {
                CurrentUser = ee;
            });
        }

        internal void updateUserInfo(User me)
        {
            CurrentUser = me;
            // With null or empty Banks the previous cards, possibly the placeholder, stay in
            // place.
            if (me.Banks != null && me.Banks.Count > 0)
            {
                var colors = new List<string> { "#ffbe0b", "#0ead69", "#3a86ff", "#8338ec" };
                this.VirtualAccounts = new ObservableCollection<UserBank>(me.Banks.Select(x =>
                {
                    // The color index is the absolute hash of the bank name modulo Count - 1,
                    // which is 3: a hash of -7 gives 7 % 3 = 1 and picks the second color. The
                    // UserBank objects themselves are colored and reused, so the entries in
                    // me.Banks change too.
                    x.CardColor = Color.FromHex(colors[Math.Abs((x.BankName ?? "").GetHashCode()) % (colors.Count - 1)]);
                    return x;
                }));
            }
        }

        public ObservableCollection<UserBank> VirtualAccounts
        {
            get { return _virtualAccounts; }
            // Raises the change by hand instead of using SetProperty, so a notification goes out
            // even when the same collection is assigned again, and isVAShow follows the new item
            // count.
            set
            {
                this._virtualAccounts = value;
                this.isVAShow = value.Count > 0;

                OnPropertyChanged("VirtualAccounts");
            }
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }


        string _vaNumber = "-";
        public string VaNumber
        {
            get => _vaNumber;
            set => SetProperty(ref _vaNumber, value);
        }

        public bool isVAShow
        {
            get => _isVAShow;
            set => SetProperty(ref _isVAShow, value);
        }

        public User CurrentUser
        {
            get => _curUser;
            set => SetProperty(ref _curUser, value);
        }

        /// <summary>
        /// A new Command is built on every read. Parameters that are not a UserBank are ignored;
        /// the clipboard write is not awaited, so the alert appears at once.
        /// </summary>
        public ICommand OnCardClickCommand
        {
            get
            {
                return new Command((x) =>
                {
                    if (x is UserBank)
                    {
                        Clipboard.SetTextAsync(((UserBank)x).Number);
                        UserDialogs.Instance.Alert("Nomor VA sudah dicopy!", "Virtual Account", "OK");
                    }
                });
            }
        }

        public DelegateCommand RefreshDepositeAction => _refreshDepositeAction ?? (_refreshDepositeAction = new DelegateCommand(OnRefreshDepositeActionExecuted));

        async void OnRefreshDepositeActionExecuted()
        {
            try
            {
                var cc = new ClientIdBody<string>(Constants.ClientId);
                var result = await _api.CheckDeposite(cc, Constants.Authorization);
                System.Console.WriteLine("NEW SALDO: " + result.Details.Deposit);
                // The new total is written into the value returned by
                // FlightSearchPageViewModel.Clone, which is then saved through
                // Constants.UpdateUser and assigned to CurrentUser. Only DepositTotal is taken
                // from the response; Deposit is only logged.
                var tUser = FlightSearchPageViewModel.Clone(CurrentUser);
                tUser.DepositTotal = result.Details.DepositTotal;
                Constants.UpdateUser(tUser);
                CurrentUser = tUser;
                // The refresh spinner stops on success, and on failure after the error is logged
                // and reported.
                TabDepositPage.IsRotateAnimationRunning = false;
            }
            catch (Exception ERR)
            {
                System.Console.WriteLine("Error refresh deposit: " + ERR.Message);
                Utils.Utils.SendErrReport(ERR);
                TabDepositPage.IsRotateAnimationRunning = false;
            }
        }

        DelegateCommand _bukuSaldoClicked;

        public DelegateCommand BukuSaldoClicked => _bukuSaldoClicked ?? (_bukuSaldoClicked = new DelegateCommand(OnBuExecuted));

        async void OnBuExecuted()
        {
            // Route names must match pages registered with Prism's navigation service; this
            // command and the two below only navigate.
            await _navigationService.NavigateAsync("DepositeBukuSaldoPage");
        }

        DelegateCommand _topupSaldoClicked;

        public DelegateCommand TopupSaldoClicked => _topupSaldoClicked ?? (_topupSaldoClicked = new DelegateCommand(OnTSExecuted));

        async void OnTSExecuted()
        {
            await _navigationService.NavigateAsync("DepositeTopupPage");
        }

        DelegateCommand _dataTopupClicked;

        public DelegateCommand DataTopupClicked => _dataTopupClicked ?? (_dataTopupClicked = new DelegateCommand(OnDTExecuted));


        async void OnDTExecuted()
        {
            await _navigationService.NavigateAsync("DepositeDataTopupPage");
        }
    }
}
