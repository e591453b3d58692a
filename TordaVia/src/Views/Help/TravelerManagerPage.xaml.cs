using System.Threading.Tasks;
using TordaVia.Models.APIModels.Flight;
using Xamarin.Forms;

namespace TordaVia.Views.Help
{
    /// <summary>
    /// The saved travelers. While _ts is set the page is a modal picker whose answer goes through
    /// it (TravelerManagerPageViewModel).
    /// </summary>
    public partial class TravelerManagerPage : ContentPage
    {
        public static TaskCompletionSource<MyTraveler> _ts;
        public static bool IsLoading;

        /// <summary>
        /// The pair is the navigation parameter a returning page hands on ("refresh", true); the
        /// view model loads the list on its own when made, so a new page needs no reload.
        /// </summary>
        public TravelerManagerPage(string key, bool value)
        {
            InitializeComponent();
        }
    }
}
