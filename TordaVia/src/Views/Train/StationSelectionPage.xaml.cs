/*
 * Code-behind that passes each search bar text change to the bound view model's search command.
 */
using TordaVia.ViewModels.Train;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Train
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StationSelectionPage : ContentPage
    {
        public StationSelectionPage()
        {
            InitializeComponent();
        }

        private void Searchbar_TextChanged(object sender, TextChangedEventArgs e)
        {
            var viewModel = BindingContext as StationSelectionPageViewModel;

            // The as-cast gives null when BindingContext is unset or of another type, so the
            // handler skips the change instead of throwing.
            if (viewModel == null)
            {
                return;
            }

            viewModel.SearchbarAction.Execute(e.NewTextValue);
        }
    }
}
