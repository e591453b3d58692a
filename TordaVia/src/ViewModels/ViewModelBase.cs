/*
 * Base view model that keeps the navigation service for subclasses and a bindable Title; its
 * navigation and destroy hooks are empty virtuals for subclasses to override.
 */
using Prism.Mvvm;
using Prism.Navigation;

namespace TordaVia.ViewModels
{
    public class ViewModelBase : BindableBase, INavigatedAware, IDestructible
    {
        private string _title;

        protected INavigationService NavigationService { get; private set; }

        public string Title
        {
            get { return _title; }
            set
            {
                SetProperty(ref _title, value);
            }
        }

        public ViewModelBase(INavigationService navigationService)
        {
            this.NavigationService = navigationService;
        }

        public virtual void OnNavigatedFrom(INavigationParameters parameters) { }

        public virtual void OnNavigatedTo(INavigationParameters parameters) { }

        /// <summary>
        /// Takes NavigationParameters rather than INavigationParameters and belongs to neither
        /// interface declared on this class.
        /// </summary>
        public virtual void OnNavigatingTo(NavigationParameters parameters) { }

        public virtual void Destroy() { }

    }
}
