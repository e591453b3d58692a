using TordaVia.Models.APIModels.Product;
using Xamarin.Forms;

namespace TordaVia.Views.Product
{
    /// <summary>
    /// The postage-subsidy editor for one stockist product, opened from the stockist product list.
    /// </summary>
    public class ProductSubsidiEditor : ContentPage
    {
        public ProductSubsidiEditor(ProductItem item)
        {
            Title = "Set Subsidi Ongkir";
        }
    }
}
