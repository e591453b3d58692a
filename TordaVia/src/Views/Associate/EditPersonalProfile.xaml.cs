/*
 * Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Associate
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EditPersonalProfile : ContentPage
	{
		public EditPersonalProfile ()
		{
			// Builds the XAML-declared controls, which must exist before any use.
			InitializeComponent ();
		}
	}
}
