using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockistProductList : ContentPage
    {
        public StockistProductList()
        {
            // Loading the XAML also applies AutowireViewModel, which attaches StockistProductListViewModel.
            InitializeComponent();
        }
    }
}
