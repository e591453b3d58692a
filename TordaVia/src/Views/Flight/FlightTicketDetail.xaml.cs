/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Flight
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FlightTicketDetail : ContentPage
	{
		public FlightTicketDetail ()
		{
			// Builds the controls declared in the page's XAML markup.
			InitializeComponent ();
		}
	}
}
