/*
 * Loads the compiled XAML layout, then makes the page's list drop each selection as soon as it
 * happens.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Academy
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BRABEVIOAgendaPage : ContentPage
    {
        public BRABEVIOAgendaPage()
        {
            InitializeComponent();

            // Clearing the selection stops the row from staying highlighted, and lets the same row
            // raise ItemSelected again when it is picked later.
            AcaraLs.ItemSelected += (s, e) =>
            {
                (s as ListView).SelectedItem = null;
            };
        }
    }
}
