// What the phone shows over the pages, reached by reflection so that the phone needs no Forms-side stand-in:
// the Rg.Plugins.Popup stack (its top popup) and an open SlideOverKit menu of the visible page.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace DeviceStandIn
{
    internal static class Overlay
    {
        static object _popupNavigation;

        static object PopupNavigation()
        {
            if (_popupNavigation != null)
                return _popupNavigation;
            var type = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetName().Name == "Rg.Plugins.Popup")
                .Select(a => a.GetType("Rg.Plugins.Popup.Services.PopupNavigation"))
                .FirstOrDefault(t => t != null);
            _popupNavigation = type?.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
            return _popupNavigation;
        }

        /// <summary>The popup on top of the Rg popup stack, or null.</summary>
        public static Page TopPopup()
        {
            var nav = PopupNavigation();
            var stack = nav?.GetType().GetProperty("PopupStack")?.GetValue(nav) as IEnumerable;
            return stack?.Cast<Page>().LastOrDefault();
        }

        /// <summary>Closes a popup as Rg does when Back is not kept by the popup.</summary>
        public static void RemovePopup(Page popup)
        {
            var nav = PopupNavigation();
            var remove = nav.GetType().GetMethods().FirstOrDefault(m => m.Name == "RemovePageAsync" && m.GetParameters().Length >= 1);
            var args = remove.GetParameters().Select((p, i) => i == 0 ? popup : p.HasDefaultValue ? p.DefaultValue : (object)true).ToArray();
            remove.Invoke(nav, args);
        }

        /// <summary>
        /// Back on a popup: Rg's PopupPage keeps it (returns true) only where the popup's own class overrides
        /// OnBackButtonPressed; else the popup closes.
        /// </summary>
        public static bool KeepsBack(Page popup)
        {
            var method = popup.GetType().GetMethod("OnBackButtonPressed", BindingFlags.Instance | BindingFlags.NonPublic);
            if (method == null || method.DeclaringType == typeof(Page) || method.DeclaringType.Assembly.GetName().Name == "Rg.Plugins.Popup")
                return false;
            return popup.SendBackButtonPressed();
        }

        /// <summary>The slide menu (SlideOverKit MenuContainerPage.SlideMenu) of the visible page when it is shown.</summary>
        public static View OpenMenu()
        {
            var page = FormsPlatform.VisiblePages().LastOrDefault();
            var menu = page?.GetType().GetProperty("SlideMenu")?.GetValue(page) as View;
            var shown = menu?.GetType().GetProperty("IsShown")?.GetValue(menu) as bool?;
            return shown == true ? menu : null;
        }
    }
}
