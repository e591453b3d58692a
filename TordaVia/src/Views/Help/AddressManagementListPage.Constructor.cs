/*
 * Constructs the address list page by loading its XAML-declared layout.
 */
using Xamarin.Forms;

namespace TordaVia.Views.Help
{
    public partial class AddressManagementListPage : ContentPage
    {
        public AddressManagementListPage()
        {
            InitializeComponent();
        }
    }
}
