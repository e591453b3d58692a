using SlideOverKit;
using TordaVia.ViewModels.Dashboard;
using Xamarin.Forms;

namespace TordaVia.Views.Dashboard
{
    /// <summary>
    /// The home tab's side menu: the user, the menu entries and the booking services.
    /// </summary>
    public class HomeSlideMenu : SlideMenuView
    {
        HomeSlideMenuViewModel _viewModel;

        public HomeSlideMenu()
        {
            BackgroundColor = Color.White;
            var name = new Label { FontSize = 18, FontAttributes = FontAttributes.Bold, TextColor = Color.FromHex("#333333") };
            name.SetBinding(Label.TextProperty, "CurrentUser.Name");

            var services = MenuList("MenuServices", "ItemServiceAction");
            services.SetBinding(IsVisibleProperty, "IsServiceExpanded");
            var servicesTitle = new Label { Text = "Layanan", FontAttributes = FontAttributes.Bold, TextColor = Color.FromHex("#333333") };
            var servicesTap = new TapGestureRecognizer();
            servicesTap.SetBinding(TapGestureRecognizer.CommandProperty, "SetServiceMenuExpanded");
            servicesTitle.GestureRecognizers.Add(servicesTap);

            var content = new StackLayout { Padding = new Thickness(20), Spacing = 15 };
            content.Children.Add(name);
            content.Children.Add(servicesTitle);
            content.Children.Add(services);
            content.Children.Add(MenuList("LeftMenus", "TapCommand"));
            Content = new ScrollView { Content = content };
        }

        // One tappable title per MenuCircle of the list; a tap runs the command with that item.
        StackLayout MenuList(string itemsPath, string commandPath)
        {
            var list = new StackLayout { Spacing = 15 };
            list.SetBinding(BindableLayout.ItemsSourceProperty, itemsPath);
            BindableLayout.SetItemTemplate(list, new DataTemplate(() =>
            {
                var item = new Label { TextColor = Color.FromHex("#444444") };
                item.SetBinding(Label.TextProperty, "Title");
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext." + commandPath, source: this));
                tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                item.GestureRecognizers.Add(tap);
                return item;
            }));
            return list;
        }

        /// <summary>
        /// The view model is made when the menu first shows on its page (the page's binding context reaches it
        /// then); the menu's pages are pushed on that page's navigation.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            Element page = Parent;
            while (page != null && !(page is MenuContainerPage))
                page = page.Parent;
            if (_viewModel == null && page != null)
            {
                _viewModel = new HomeSlideMenuViewModel(((Page)page).Navigation, this);
                _viewModel.setContainerPage((MenuContainerPage)page);
                BindingContext = _viewModel;
            }
        }
    }
}
