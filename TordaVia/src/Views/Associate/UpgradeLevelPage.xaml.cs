using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Associate
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpgradeLevelPage : ContentPage
    {
        public UpgradeLevelPage()
        {
            // Loading the XAML also applies AutowireViewModel, which attaches UpgradeLevelPageVM.
            InitializeComponent();
        }
    }
}
