/*
 * Builds a XAML page and widens its title view to the full screen width.
 */
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Ship
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PelniSearchResult : ContentPage
    {
        public PelniSearchResult()
        {
            InitializeComponent();

            // Pixels divided by density give device-independent units, e.g. 1080 / 3 = 360;
            // TitleViewO is set by InitializeComponent.
            TitleViewO.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
        }
    }
}
