/*
 * Empty bindable view model for the booking tab, with no state or commands.
 */
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace TordaVia.ViewModels.Dashboard
{
    public class TabBookingPageViewModel : BindableBase
    {
        public TabBookingPageViewModel()
        {
        }
    }
}
