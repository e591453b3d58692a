/*
 * Shows a Xamarin.Forms page whose list clears its selection after each tap, so no row stays
 * highlighted.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Academy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BRABEVIOMotivasiPage : ContentPage
    {
        public BRABEVIOMotivasiPage()
        {
            InitializeComponent();

            LsMotivasi.ItemSelected += (sender, arg) => {
                // Clearing the selection raises ItemSelected again with null, and this return ends
                // that second call.
                if (arg.SelectedItem == null)
                    return;
                ((ListView)sender).SelectedItem = null; //de-select
            };
        }
    }
}
