/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Travel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TravelMenuPage : ContentPage
    {
        public TravelMenuPage()
        {
            // Builds the XAML-declared controls before any of them can be used.
            InitializeComponent();
        }
    }
}
