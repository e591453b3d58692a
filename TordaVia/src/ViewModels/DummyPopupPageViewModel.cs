/*
 * Exposes a single bindable text property, Judul, set to a fixed string when the view model is
 * constructed.
 */
using Prism.Mvvm;
using Prism.Navigation;

namespace TordaVia.ViewModels
{
    public class DummyPopupPageViewModel : BindableBase
    {
        
        private string _judul;
        public string Judul
        {
            get => _judul;
            set => SetProperty(ref _judul, value);
        }
        
        public DummyPopupPageViewModel(INavigationService navigationService)
        {
            Judul = "From ViewModel";
        }
        
        
    }
}
