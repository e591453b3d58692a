/*
 * Xamarin.Forms tabbed page whose content is loaded from XAML by InitializeComponent.
 */
using Xamarin.Forms;

namespace TordaVia.Views.Dashboard
{
	public partial class NewHomePage : TabbedPage
	{
		public NewHomePage()
		{
			InitializeComponent();
		}
	}
}
