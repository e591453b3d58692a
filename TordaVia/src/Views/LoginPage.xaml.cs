using Xamarin.Forms;

namespace TordaVia.Views
{
    public partial class LoginPage : ContentPage
    {
        /// <summary>
        /// The navigation of the login page last built; the OTP page and the dashboard are pushed on it.
        /// </summary>
        public static INavigation thisnavigation;

        public LoginPage()
        {
            InitializeComponent();
            thisnavigation = Navigation;
        }
    }
}
