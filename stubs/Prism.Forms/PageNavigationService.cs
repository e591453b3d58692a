// Stand-in for Prism.Forms' page navigation (Prism.Navigation.PageNavigationService) together with the popup
// part of Prism.Plugin.Popups. Pages are made by their registered name. A service bound to a page pushes onto
// the NavigationPage that holds that page (modally when there is none); a PopupPage target goes onto the popup
// stack. The application's own service (no page), or a name starting with "/", replaces Application.MainPage
// with the chain "A/B" (B pushed into A when A is a NavigationPage). OnNavigatedFrom / OnNavigatedTo go to the
// pages and view models that implement INavigatedAware; a page left by going back is destroyed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Unity;
using Xamarin.Forms;

namespace Prism.Navigation
{
    /// <summary>
    /// Unlike Prism's own service, this one never asks a page or view model that implements
    /// IConfirmNavigation whether it may be left, so it never cancels a navigation for it. The only
    /// callbacks it makes are INavigatedAware's OnNavigatedFrom and OnNavigatedTo, and
    /// IDestructible's Destroy.
    /// </summary>
    public class PageNavigationService : INavigationService
    {
        private readonly Element _view;

        /// <param name="view">The page (or a view in it) this service navigates from; null for the application.</param>
        public PageNavigationService(Element view)
        {
            _view = view;
        }

        private Page Page
        {
            get
            {
                var element = _view;
                while (element != null && !(element is Page))
                {
                    element = element.Parent;
                }
                return (Page)element;
            }
        }

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null)
        {
            return Navigator.Run(name, () => Navigate(name, parameters ?? new NavigationParameters()));
        }

        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null)
        {
            return Navigator.Run("back", () => GoBack(parameters ?? new NavigationParameters()));
        }

        private async Task<bool> Navigate(string name, INavigationParameters parameters)
        {
            var page = Page;
            var segments = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            var created = new List<Page>();
            if (name.StartsWith("/", StringComparison.Ordinal) || _view == null)
            {
                NavigationPage container = null;
                foreach (var segment in segments)
                {
                    var next = Navigator.CreatePage(segment);
                    if (created.Count > 0)
                    {
                        if (container == null)
                        {
                            throw new NotSupportedException($"'{segment}' in '{name}' must follow a NavigationPage.");
                        }
                        await container.PushAsync(next, false);
                    }
                    container = next as NavigationPage ?? container;
                    created.Add(next);
                }
                var old = Application.Current.MainPage;
                Navigator.OnNavigatedFrom(Navigator.CurrentPage(), parameters);
                Application.Current.MainPage = created[0];
                var oldPages = old is NavigationPage oldNavigation ? oldNavigation.Navigation.NavigationStack.ToList() : new List<Page> { old };
                foreach (var oldPage in oldPages)
                {
                    Navigator.Destroy(oldPage);
                }
            }
            else
            {
                var from = page is PopupPage ? page : Navigator.CurrentPage();
                var anchor = page is PopupPage ? Navigator.CurrentPage() : page;
                foreach (var segment in segments)
                {
                    var next = Navigator.CreatePage(segment);
                    if (next is PopupPage popup)
                    {
                        await PopupNavigation.Instance.PushAsync(popup);
                    }
                    else
                    {
                        var navigationPage = Navigator.FindNavigationPage(anchor);
                        if (navigationPage != null)
                        {
                            await navigationPage.PushAsync(next);
                        }
                        else
                        {
                            await Application.Current.MainPage.Navigation.PushModalAsync(next);
                        }
                        anchor = next;
                    }
                    created.Add(next);
                }
                Navigator.OnNavigatedFrom(from, parameters);
            }
            var told = new HashSet<object>();
            foreach (var shown in created)
            {
                Navigator.OnNavigatedTo(shown, parameters, told);
            }
            return true;
        }

        private async Task<bool> GoBack(INavigationParameters parameters)
        {
            var page = Page;
            Page leaving;
            if (page is PopupPage popup && PopupNavigation.Instance.PopupStack.Contains(popup))
            {
                leaving = popup;
                await PopupNavigation.Instance.RemovePageAsync(popup);
            }
            else
            {
                var navigationPage = Navigator.FindNavigationPage(page);
                var navigation = Application.Current.MainPage.Navigation;
                if (navigationPage != null && navigationPage.Navigation.NavigationStack.Count > 1)
                {
                    leaving = navigationPage.CurrentPage;
                    await navigationPage.PopAsync();
                }
                else if (navigation.ModalStack.Count > 0)
                {
                    leaving = navigation.ModalStack[navigation.ModalStack.Count - 1];
                    await navigation.PopModalAsync();
                }
                else
                {
                    return false;
                }
            }
            Navigator.OnNavigatedFrom(leaving, parameters);
            Navigator.Destroy(leaving);
            Navigator.OnNavigatedTo(Navigator.TopPage(), parameters);
            return true;
        }
    }

    public static class PopupNavigationExtensions
    {
        /// <summary>
        /// Closes every open popup, then tells the page underneath it was navigated to with the parameters.
        /// </summary>
        public static Task<INavigationResult> ClearPopupStackAsync(this INavigationService navigationService, INavigationParameters parameters = null, bool animated = true)
        {
            return Navigator.Run("clear popups", async () =>
            {
                parameters = parameters ?? new NavigationParameters();
                var stack = PopupNavigation.Instance.PopupStack;
                while (stack.Count > 0)
                {
                    var top = stack[stack.Count - 1];
                    await PopupNavigation.Instance.RemovePageAsync(top, animated);
                    Navigator.OnNavigatedFrom(top, parameters);
                    Navigator.Destroy(top);
                }
                Navigator.OnNavigatedTo(Navigator.CurrentPage(), parameters);
                return true;
            });
        }
    }

    /// <summary>
    /// What the navigation services share: the container, the pages registered by name and the page helpers.
    /// </summary>
    internal static class Navigator
    {
        internal static IUnityContainer Container;

        internal static readonly Dictionary<string, Type> Pages = new Dictionary<string, Type>();

        private static readonly object Sender = new object();

        internal static async Task<INavigationResult> Run(string what, Func<Task<bool>> navigation)
        {
            try
            {
                return new NavigationResult { Success = await navigation() };
            }
            catch (Exception e)
            {
                // As in Prism, a failed navigation comes back as a result that carries the
                // exception. This stub also sends the failure as a "DeviceScreen" message through
                // MessagingCenter, which Prism does not do.
                MessagingCenter.Send<object, string>(Sender, "DeviceScreen", $"[navigation] {what} failed: {e.Message}");
                return new NavigationResult { Exception = e };
            }
        }

        /// <summary>
        /// The page registered under name; one that doesn't set AutowireViewModel itself gets its view model, as
        /// Prism autowires the pages it navigates to unless they opt out.
        /// </summary>
        internal static Page CreatePage(string name)
        {
            var page = NewPage(name);
            if (!page.IsSet(Prism.Mvvm.ViewModelLocator.AutowireViewModelProperty))
            {
                Prism.Mvvm.ViewModelLocator.SetAutowireViewModel(page, true);
            }
            return page;
        }

        private static Page NewPage(string name)
        {
            if (!Pages.TryGetValue(name, out var type))
            {
                throw new KeyNotFoundException($"No page is registered for navigation as '{name}'.");
            }
            if (type.GetConstructor(Type.EmptyTypes) == null)
            {
                return (Page)Container.Resolve(type);
            }
            try
            {
                return (Page)Activator.CreateInstance(type);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// The page the user sees under any popup: the top modal page or MainPage, inside its NavigationPages.
        /// </summary>
        internal static Page CurrentPage()
        {
            var main = Application.Current?.MainPage;
            var modal = main?.Navigation.ModalStack;
            var page = modal != null && modal.Count > 0 ? modal[modal.Count - 1] : main;
            while (page is NavigationPage navigationPage && navigationPage.CurrentPage != null)
            {
                page = navigationPage.CurrentPage;
            }
            return page;
        }

        internal static Page TopPage()
        {
            var popups = PopupNavigation.Instance.PopupStack;
            return popups.Count > 0 ? popups[popups.Count - 1] : CurrentPage();
        }

        internal static NavigationPage FindNavigationPage(Element element)
        {
            while (element != null && !(element is NavigationPage))
            {
                element = element.Parent;
            }
            return (NavigationPage)element;
        }

        internal static void OnNavigatedFrom(Page page, INavigationParameters parameters)
        {
            ForPageAndViewModels(page, target => (target as INavigatedAware)?.OnNavigatedFrom(parameters));
        }

        internal static void OnNavigatedTo(Page page, INavigationParameters parameters, HashSet<object> told = null)
        {
            ForPageAndViewModels(page, target => (target as INavigatedAware)?.OnNavigatedTo(parameters), told);
        }

        internal static void Destroy(Page page)
        {
            ForPageAndViewModels(page, target => (target as IDestructible)?.Destroy());
        }

        // The page, its view model, and the shown child of a NavigationPage or TabbedPage; each object once.
        private static void ForPageAndViewModels(Page page, Action<object> action, HashSet<object> done = null)
        {
            done = done ?? new HashSet<object>();
            while (page != null)
            {
                foreach (var target in new object[] { page, page.BindingContext })
                {
                    if (target != null && done.Add(target))
                    {
                        action(target);
                    }
                }
                page = (page as NavigationPage)?.CurrentPage ?? (page as TabbedPage)?.CurrentPage;
            }
        }
    }
}
