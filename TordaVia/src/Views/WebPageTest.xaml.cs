/*
 * Declares a Xamarin.Forms content page whose parameterless constructor runs no setup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views
{
    public partial class WebPageTest : ContentPage
    {
        public WebPageTest()
        {
        }
    }
}
