/*
 * Code-behind that only loads the compiled XAML; layout and bindings for this page live there.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Deposite
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DepositeTopupPage : ContentPage
    {
        public DepositeTopupPage()
        {
            InitializeComponent();
        }
    }
}
