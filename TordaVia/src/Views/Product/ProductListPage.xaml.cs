/*
 * Code-behind for a product list page compiled from XAML; its constructor only loads the
 * XAML-defined layout through InitializeComponent.
 */
using TordaVia.Controls;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductListPage : ContentPage
    {
        public ProductListPage()
        {
            InitializeComponent();
        }
    }
}
