/*
 * Xamarin.Forms page whose content is defined entirely by its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.PPOB
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PPOBTransDetail : ContentPage
	{
		public PPOBTransDetail()
		{
			// Loads the XAML layout; named elements are unset until this runs.
			InitializeComponent();
		}
	}
}
