/*
 * Xamarin.Forms page code-behind whose content comes entirely from its compiled XAML markup.
 */
using Prism.Plugin.Popups;
using TordaVia.ViewModels.Train;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Train
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrainReportPage : ContentPage
    {
        public TrainReportPage()
        {
            // Must run before any element named in the XAML is accessed.
            InitializeComponent();
        }
    }
}
