using TordaVia.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Associate
{
    /// <summary>
    /// The signed-in user's profile, as Constants.Me holds it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProfilePage : ContentPage
    {
        public MyProfilePage()
        {
            InitializeComponent();
            BindingContext = Constants.Me;
        }
    }
}
