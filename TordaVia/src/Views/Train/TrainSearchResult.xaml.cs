using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Train
{
    /// <summary>
    /// The train schedule list; its view model is TrainSearchResultViewModel.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrainSearchResult : ContentPage
    {
        public TrainSearchResult()
        {
            InitializeComponent();
        }
    }
}
