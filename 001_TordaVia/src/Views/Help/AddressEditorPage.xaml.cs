using TordaVia.ViewModels.Help;
using Prism.Navigation;

using Xamarin.Forms;

namespace TordaVia.Views.Help
{
    public partial class AddressEditorPage : ContentPage
    {
        /// <summary>
        /// Holds no logic beyond loading the XAML defined for this page.
        /// </summary>
        public AddressEditorPage()
        {
            InitializeComponent();
        }
    }
}
