/*
 * Passes the navigation service to ViewModelBase and sets a fixed page title.
 */
using Prism.Commands;
using Prism.Navigation;

namespace TordaVia.ViewModels
{
    public class MainPageViewModel : ViewModelBase
    {
        public MainPageViewModel(INavigationService navigationService)
            : base(navigationService)
        {
            Title = "Main Page";
        }
    }
}
