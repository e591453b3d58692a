/*
 * Content page whose whole layout is defined in its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Ship
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PelniReportPage : ContentPage
    {
        public PelniReportPage()
        {
            // Builds the XAML-declared controls; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
