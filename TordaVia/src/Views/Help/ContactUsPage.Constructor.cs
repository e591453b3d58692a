/*
 * Creates the contact page and builds its layout from compiled XAML.
 */
using TordaVia.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Help
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ContactUsPage : ContentPage
	{
		public ContactUsPage ()
		{
			// Named XAML elements exist only after this call.
			InitializeComponent ();
		}
	}
}
