using TordaVia.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Associate
{
    /// <summary>
    /// The signed-in user's profile, as Constants.Me holds it (again each time it shows, after an edit).
    /// "Ubah" opens EditPersonalProfile.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProfilePage : ContentPage
    {
        public MyProfilePage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            BindingContext = Constants.Me;
        }

        async void Edit_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new EditPersonalProfile());
        }
    }
}
