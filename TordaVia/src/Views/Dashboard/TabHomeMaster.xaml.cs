/*
 * Master-detail page whose content comes entirely from its paired XAML, loaded by
 * InitializeComponent.
 */
using Xamarin.Forms;

namespace TordaVia.Views.Dashboard
{
    public partial class TabHomeMaster : MasterDetailPage
    {
        public TabHomeMaster()
        {
            InitializeComponent();
        }
    }
}
