/*
 * Xamarin.Forms page whose constructor only loads its XAML-declared layout.
 */
using Xamarin.Forms;
using TordaVia.Converters;

namespace TordaVia.Views.Academy
{
    public partial class BRABEVIOToolsPage : ContentPage
    {
        public BRABEVIOToolsPage()
        {
            // Named XAML elements stay null until this runs.
            InitializeComponent();
        }
    }
}
