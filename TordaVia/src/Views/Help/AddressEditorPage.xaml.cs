/*
 * Code-behind for the address editor page. Edit stores the address and a new TaskCompletionSource
 * in static fields that every instance shares. It then pushes this page onto the main navigation
 * stack without awaiting the push and returns the source's task, which finishes only when a result
 * is set on _source.
 */
using TordaVia.ViewModels.Help;
using Prism.Navigation;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Help
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressEditorPage : ContentPage
    {
        public static TaskCompletionSource<UserAddress> _source;
        public static UserAddress _address;

        public AddressEditorPage()
        {
            InitializeComponent();
        }

        public Task<UserAddress> Edit(UserAddress address)
        {
            _source = new TaskCompletionSource<UserAddress>();
            _address = address;

            Application.Current.MainPage.Navigation.PushAsync(this);
            return _source.Task;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {

        }
    }
}
