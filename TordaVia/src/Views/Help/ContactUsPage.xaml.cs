/*
 * Code-behind that only loads the contact page's XAML.
 */
using Xamarin.Forms;

namespace TordaVia.Views.Help
{
    public partial class ContactUsPage : ContentPage
    {
        public ContactUsPage()
        {
            InitializeComponent();
        }
    }
}
