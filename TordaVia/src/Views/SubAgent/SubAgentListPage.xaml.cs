/*
 * Code-behind for a compiled-XAML page whose constructor only loads its markup, with no logic of
 * its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.SubAgent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubAgentListPage : ContentPage
    {
        public SubAgentListPage()
        {
            InitializeComponent();
        }
    }
}
