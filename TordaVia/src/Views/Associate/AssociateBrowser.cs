using TordaVia.Views.Dashboard;
using Xamarin.Forms;

namespace TordaVia.Views.Associate
{
    /// <summary>
    /// The associate area's browser, opened modally from the Associate tab. Its web view is the one the tab
    /// keeps in TabAssociatePage.globalweb. No address for the associate area is named anywhere in the app or
    /// its settings, so it opens empty.
    /// </summary>
    public class AssociateBrowser : ContentPage
    {
        public AssociateBrowser()
        {
            Title = "Associate";
            TabAssociatePage.globalweb = new WebView();
            Content = TabAssociatePage.globalweb;
        }
    }
}
