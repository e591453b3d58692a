/*
 * Code-behind that builds this page's XAML, compiled at build time, when constructed.
 */
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Deposite
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopupDetailPage
    {
        public TopupDetailPage()
        {
            InitializeComponent();
        }
    }
}
