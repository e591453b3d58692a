using Prism.Mvvm;
using TordaVia.Controls;
using TordaVia.Services;
using TordaVia.ViewModels.Dashboard;
using TordaVia.Views.Travel;
using Xamarin.Forms;

namespace TordaVia.Views.Dashboard
{
    /// <summary>
    /// The signed-in home, built in code: Home, Travel, Associate (associates only) and Deposit. Its Title is
    /// the one OtpInputPage keeps on the stack. Each tab change is sent as "tabchanged" with the tab's index.
    /// </summary>
    public class DashboardTabbed : BottomNavTabPage
    {
        public static TabbedPage GlobalTabbedPage;

        public DashboardTabbed()
        {
            Title = "SAP BRABEVIO";
            GlobalTabbedPage = this;
            ViewModelLocator.SetAutowireViewModel(this, true);
            var viewModel = (DashboardTabbedViewModel)BindingContext;

            var home = new TabHomePage();
            home.PassDashboardVm(viewModel);
            Children.Add(home);
            Children.Add(new TravelMenuPage());
            var associate = Constants.IsAssociate ? new TabAssociatePage() : null;
            if (associate != null)
                Children.Add(associate);
            Children.Add(new TabDepositPage());

            CurrentPageChanged += (sender, e) =>
            {
                MessagingCenter.Send(this, "tabchanged", Children.IndexOf(CurrentPage));
                if (CurrentPage == associate)
                    associate.TabSelected();
            };
            Disappearing += (sender, e) => viewModel.OnDisposed.Execute(null);
        }
    }
}
