/*
 * Defines the parameterless constructor for a XAML-compiled checkout page, which builds its layout
 * from the page's markup.
 */
using TordaVia.Helpers;
using TordaVia.Services;
using Prism.Unity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Product
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewProductCheckoutPage : ContentPage
    {
        public NewProductCheckoutPage()
        {
            // Named controls from the XAML are unset until this call runs, so any setup that uses
            // them must follow it.
            InitializeComponent();
        }
    }
}
