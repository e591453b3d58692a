/*
 * Code-behind that only loads the address list page's XAML.
 */
using TordaVia.ViewModels.Help;
using Prism.Navigation;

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
