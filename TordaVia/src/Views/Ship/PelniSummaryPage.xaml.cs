/*
 * Xamarin.Forms page whose constructor only builds its XAML-declared content.
 */
using AiForms.Layouts;
using TordaVia.ViewModels.Ship;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Ship
{
    public partial class PelniSummaryPage : ContentPage
    {
        public PelniSummaryPage()
        {

            // Generated from the paired XAML; named controls stay null until this runs.
            InitializeComponent();
        }
    }
}
