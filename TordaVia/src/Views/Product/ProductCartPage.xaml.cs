using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductCartPage : ContentPage
    {
        public ProductCartPage()
        {
            // Loading the XAML also applies AutowireViewModel, which attaches ProductCartPageViewModel.
            InitializeComponent();
        }
    }
}
