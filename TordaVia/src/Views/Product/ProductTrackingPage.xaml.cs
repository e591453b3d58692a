/*
 * On navigation to the page, reads the order under "data", reverses its manifests so the latest
 * comes first, flags that one with IsTop, and binds the order as the page context and the
 * manifests to the manifests layout. An order without tracking leaves the page unbound.
 */
using System.Linq;
using TordaVia.Models.APIModels.Product;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Product
{
    /// <summary>
    /// The parcel of an order (navigation key "data", an OrderProductDetails): its waybill and its manifests, the
    /// latest on top.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProductTrackingPage : ContentPage, INavigatedAware
    {
        public ProductTrackingPage()
        {
            InitializeComponent();
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var order = parameters.GetValue<OrderProductDetails>("data");
            if (order?.Tracking == null)
            {
                return;
            }
            // Enumerable.Reverse builds a new list and leaves the order's own list unchanged; null
            // manifests give an empty list. A, B, C become C, B, A, and C is flagged, on the same
            // item object the order holds.
            var steps = Enumerable.Reverse(order.Tracking.Manifests ?? new System.Collections.Generic.List<TrackingManifest>()).ToList();
            if (steps.Count > 0)
            {
                steps[0].IsTop = true;
            }
            BindingContext = order;
            BindableLayout.SetItemsSource(manifests, steps);
        }
    }
}
