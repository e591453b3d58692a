using System;
using System.Threading.Tasks;
using Prism.Navigation;
using TordaVia.ViewModels;
using TordaVia.ViewModels.Flight;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views
{
    /// <summary>
    /// Date picker page. Opened by Prism navigation, its view model goes back with the date. Opened
    /// with new ...HandleInit().SetTitle(..).SelectDate(), the date comes back as the task's result,
    /// and a date 100 years ahead means the page was closed without a pick.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarSelectorPage : ContentPage, INavigatedAware
    {
        TaskCompletionSource<DateTime> _result;

        public CalendarSelectorPage()
        {
            InitializeComponent();
        }

        public CalendarSelectorPage HandleInit()
        {
            _result = new TaskCompletionSource<DateTime>();
            return this;
        }

        public CalendarSelectorPage SetTitle(string title)
        {
            ((CalendarSelectorPageViewModel)BindingContext).Title = title;
            return this;
        }

        public Task<DateTime> SelectDate()
        {
            Application.Current.MainPage.Navigation.PushAsync(this);
            return _result.Task;
        }

        protected override bool OnBackButtonPressed()
        {
            _result?.TrySetResult(DateTime.Now.AddYears(100));
            return base.OnBackButtonPressed();
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
            // The view model went back with the picked date (a past date never gets here).
            _result?.TrySetResult(parameters.GetValue<DateTime>(FlightSearchPageViewModel.DATE_TYPE_DATA));
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
        }
    }
}
