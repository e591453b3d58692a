using Prism.Mvvm;
using TordaVia.Controls;
using TordaVia.Views.Travel;
using Xamarin.Forms;

namespace TordaVia.Views.Dashboard
{
    /// <summary>
    /// The signed-in home, built in code. Its Title is the one OtpInputPage keeps on the stack, and
    /// each tab change is sent as "tabchanged" with the tab's index.
    /// </summary>
    public class DashboardTabbed : BottomNavTabPage
    {
        public static TabbedPage GlobalTabbedPage;

        public DashboardTabbed()
        {
            Title = "SAP BRABEVIO";
            GlobalTabbedPage = this;
            ViewModelLocator.SetAutowireViewModel(this, true);

            Children.Add(new TravelMenuPage());

            CurrentPageChanged += (sender, e) => MessagingCenter.Send(this, "tabchanged", Children.IndexOf(CurrentPage));
        }
    }
}
