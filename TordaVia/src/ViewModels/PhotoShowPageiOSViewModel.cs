/*
 * Keeps the injected navigation and dialog services for the iOS photo-show page. It exposes no
 * bindable state and no commands.
 */
using TordaVia.Utils;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;

namespace TordaVia.ViewModels
{
    public class PhotoShowPageiOSViewModel : Prism.Mvvm.BindableBase
    {
        INavigationService _navigationService;
        IPageDialogService _dialogService;


        public PhotoShowPageiOSViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
        }
    }
}
