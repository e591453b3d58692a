/*
 * Shows this page modally and hands the caller an awaitable task for the chosen traveler. Ask
 * loads data for the given type, then pushes the page. The back button completes the task with
 * null.
 */
using TordaVia.Models.Flight;
using TordaVia.ViewModels.Help;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TordaVia.Views.Help
{
    public partial class PassengerSelectorPage : ContentPage
    {
        /// <summary>
        /// Static, so each Ask replaces any earlier pending source.
        /// </summary>
        public static TaskCompletionSource<FlightTraveler> _result;
        readonly PassengerSelectorPageViewModel vm;

        public PassengerSelectorPage()
        {
            InitializeComponent();
            // If the XAML binding context isn't this view model type, vm stays null and Ask
            // throws.
            vm = this.BindingContext as PassengerSelectorPageViewModel;
        }

        public Task<FlightTraveler> Ask(string tipe = "all")
        {
            vm.FetchData(tipe);
            _result = new TaskCompletionSource<FlightTraveler>();
            // Not awaited, so the task returns before the page appears.
            Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(this));
            return _result.Task;
        }

        public PassengerSelectorPage SetTitle(string title)
        {
            Title = title;
            return this;
        }

        protected override bool OnBackButtonPressed()
        {
            if (_result != null)
            {
                try
                {
                    // SetResult throws if the task already completed; the empty catch ignores
                    // that.
                    _result.SetResult(null);
                }
                catch (Exception)
                {
                }
            }
            return base.OnBackButtonPressed();
        }
    }
}
