// Stand-in for SlideOverKit (MenuContainerPage, SlideMenuView). There is no sliding here: ShowMenu lays the
// menu over the page's own content (both in one Grid, the menu on top) so it is on screen and tappable;
// hiding puts the page's content back alone.
using Xamarin.Forms;

namespace SlideOverKit
{
    public class SlideMenuView : ContentView
    {
        internal MenuContainerPage Container { get; set; }

        public bool IsShown { get; internal set; }

        public void HideWithoutAnimations()
        {
            Container?.HideMenu();
        }
    }

    public class MenuContainerPage : ContentPage
    {
        private SlideMenuView _slideMenu;
        private View _pageContent;

        public SlideMenuView SlideMenu
        {
            get { return _slideMenu; }
            set
            {
                HideMenu();
                _slideMenu = value;
                if (value != null)
                {
                    value.Container = this;
                }
            }
        }

        public void ShowMenu()
        {
            if (_slideMenu == null || _slideMenu.IsShown)
            {
                return;
            }
            _pageContent = Content;
            Content = null;
            var overlay = new Grid();
            if (_pageContent != null)
            {
                overlay.Children.Add(_pageContent);
            }
            overlay.Children.Add(_slideMenu);
            Content = overlay;
            _slideMenu.IsShown = true;
        }

        public void HideMenu()
        {
            if (_slideMenu == null || !_slideMenu.IsShown)
            {
                return;
            }
            var overlay = (Grid)Content;
            Content = null;
            overlay.Children.Clear();
            Content = _pageContent;
            _slideMenu.IsShown = false;
        }
    }
}
