using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Help
{
    /// <summary>
    /// Province, then city, then subdistrict, each list searchable; LocationSelectorPageViewModel
    /// goes back with the chosen location.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationSelectorPage : ContentPage
    {
        public LocationSelectorPage()
        {
            InitializeComponent();
        }
    }
}
