using Prism.Navigation;
using TordaVia.Views.Travel;
using Xamarin.Forms;

namespace TordaVia.Views
{
    /// <summary>
    /// Home for a guest (no login): the travel menu, whose items ask for a login first.
    /// </summary>
    public class GuestHome : TabbedPage
    {
        public GuestHome(INavigationService navigationService)
        {
            Title = "Tamu";
            Children.Add(new TravelMenuPage());
        }
    }
}
