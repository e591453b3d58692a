using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CourierSelectorPage : ContentPage
    {
        public CourierSelectorPage()
        {
            // Loading the XAML also applies AutowireViewModel, which attaches CourierSelectorPageViewModel.
            InitializeComponent();
        }
    }
}
