using Xamarin.Forms;

namespace TordaVia.Views.Ship
{
    /// <summary>
    /// The page's XAML is loaded at run time (PelniSummaryPage.XamlLoader); the passenger rows of RepeatLayout come from the
    /// template loader PassengerRow (PelniSummaryPage.PassengerRow), a tap on a row asks the view model to fill that traveler.
    /// </summary>
    public partial class PelniSummaryPage
    {
        private sealed partial class PassengerRow
        {
            internal object[] parentValues;
        }

        private void InitializeComponent()
        {
            __InitComponentRuntime();
            var template = new DataTemplate();
            ((Xamarin.Forms.Internals.IDataTemplate)template).LoadTemplate = new PassengerRow { parentValues = new object[] { RepeatLayout, ScrollViewBody, this } }.LoadDataTemplate;
            RepeatLayout.ItemTemplate = template;
        }
    }
}
