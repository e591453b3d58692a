using Xamarin.Forms;

namespace TordaVia.Views.Ship
{
    /// <summary>
    /// The page's XAML is loaded at run time (PelniSummaryPage.XamlLoader); the passenger rows of RepeatLayout come from the
    /// template loader adj (PelniSummaryPage.PassengerRow), a tap on a row asks the view model to fill that traveler.
    /// </summary>
    public partial class PelniSummaryPage
    {
        private sealed partial class adj
        {
            internal object[] parentValues;
        }

        private void InitializeComponent()
        {
            __InitComponentRuntime();
            var template = new DataTemplate();
            ((Xamarin.Forms.Internals.IDataTemplate)template).LoadTemplate = new adj { parentValues = new object[] { RepeatLayout, ScrollViewBody, this } }.LoadDataTemplate;
            RepeatLayout.ItemTemplate = template;
        }
    }
}
