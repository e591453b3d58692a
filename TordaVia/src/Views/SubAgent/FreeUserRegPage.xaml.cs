/*
 * Code-behind for a XAML page whose constructor only loads its markup.
 */
using Xamarin.Forms;

namespace TordaVia.Views.SubAgent
{
    public partial class FreeUserRegPage : ContentPage
    {
        public FreeUserRegPage()
        {
            InitializeComponent();
        }
    }
}
