// Stand-in for Prism.Forms' application start (Prism.PrismApplicationBase, Prism.IPlatformInitializer,
// Prism.Unity.PrismApplication) and its container registry (Prism.Ioc). The container is the real Unity
// container; it makes the view models with their constructor arguments, each with an INavigationService
// bound to its own page.
using System;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Unity;
using Unity.Resolution;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    public abstract class PrismApplicationBase : Application
    {
        protected INavigationService NavigationService { get; set; }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}

namespace Prism.Unity
{
    public abstract class PrismApplication : PrismApplicationBase
    {
        /// <summary>
        /// Makes the container, lets the platform and the app register their types, sets the view-model
        /// factory, then calls OnInitialized (where the app loads its XAML and navigates to its first page).
        /// </summary>
        protected PrismApplication(IPlatformInitializer initializer = null)
        {
            var container = new UnityContainer();
            Navigator.Container = container;
            NavigationService = new PageNavigationService(null);
            container.RegisterInstance<INavigationService>(NavigationService);
            container.RegisterSingleton<IPageDialogService, PageDialogService>();
            var registry = new UnityContainerRegistry(container);
            initializer?.RegisterTypes(registry);
            RegisterTypes(registry);
            ViewModelLocationProvider.SetDefaultViewModelFactory((view, type) =>
            {
                var navigationService = new PageNavigationService(view as Element);
                return container.Resolve(type, new DependencyOverride(typeof(INavigationService), navigationService));
            });
            OnInitialized();
        }
    }
}

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance(Type type, object instance);

        IContainerRegistry Register(Type from, Type to);

        IContainerRegistry RegisterSingleton(Type from, Type to);
    }

    public static class IContainerRegistryExtensions
    {
        public static IContainerRegistry RegisterInstance<T>(this IContainerRegistry containerRegistry, T instance)
        {
            return containerRegistry.RegisterInstance(typeof(T), instance);
        }

        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry containerRegistry) where TTo : TFrom
        {
            return containerRegistry.Register(typeof(TFrom), typeof(TTo));
        }

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry containerRegistry) where TTo : TFrom
        {
            return containerRegistry.RegisterSingleton(typeof(TFrom), typeof(TTo));
        }

        /// <summary>
        /// Makes the page TView reachable by NavigateAsync under name (default: its class name).
        /// </summary>
        public static void RegisterForNavigation<TView>(this IContainerRegistry containerRegistry, string name = null) where TView : Page
        {
            Navigator.Pages[name ?? typeof(TView).Name] = typeof(TView);
        }

        /// <summary>
        /// As RegisterForNavigation&lt;TView&gt;, and autowiring TView gives it a TViewModel.
        /// </summary>
        public static void RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry, string name = null) where TView : Page
        {
            containerRegistry.RegisterForNavigation<TView>(name);
            ViewModelLocationProvider.Register<TView, TViewModel>();
        }
    }

    internal class UnityContainerRegistry : IContainerRegistry
    {
        private readonly IUnityContainer _container;

        internal UnityContainerRegistry(IUnityContainer container)
        {
            _container = container;
        }

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            _container.RegisterInstance(type, instance);
            return this;
        }

        public IContainerRegistry Register(Type from, Type to)
        {
            _container.RegisterType(from, to);
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            _container.RegisterSingleton(from, to);
            return this;
        }
    }
}
