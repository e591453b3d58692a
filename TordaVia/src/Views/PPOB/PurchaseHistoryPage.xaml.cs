/*
 * Builds the page from its compiled XAML, then turns off row selection in its list.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.PPOB
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseHistoryPage : ContentPage
    {
        public PurchaseHistoryPage()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which creates LsHistory from the XAML.
            LsHistory.SelectionMode = ListViewSelectionMode.None;
        }
    }
}
