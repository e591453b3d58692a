/*
 * Backs a date-picking page for departure or return dates. OnNavigatedTo sets Title, either from a
 * caller-supplied title or from a "1"/"2" date-type label. When a date is chosen, a date before
 * today raises an alert and stops there. Any other date navigates back with the date and a "1"/"2"
 * flag. That flag is derived from Title, so OnNavigatedTo must have run before a selection for the
 * flag to be meaningful.
 */
using System;
using TordaVia.Resources;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace TordaVia.ViewModels
{
    public class CalendarSelectorPageViewModel : BindableBase, INavigatedAware
    {
        
        private INavigationService _navigationService;
        private IPageDialogService _dialogService;

        private string _title;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        /// <summary>
        /// A caller passing a value under this key sets Title directly and skips the
        /// departure/return label lookup.
        /// </summary>
        public static string TITLE_KEY = "calendar.title";
        
        public CalendarSelectorPageViewModel(IPageDialogService dialogService,
            INavigationService navigationService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            // Placeholder shown until OnNavigatedTo assigns the real title.
            Title = "...";
        }

        private DelegateCommand<object> _CalendarSelected;
        public DelegateCommand<object> CalendarSelected =>
            _CalendarSelected ?? (_CalendarSelected = new DelegateCommand<object>(ExecuteCalendarSelected));

        private void ExecuteCalendarSelected(object date)
        {
            // Any argument that is not a DateTime, including null, becomes default(DateTime),
            // which is earlier than today and so takes the alert path below.
            DateTime dt = date is DateTime dt1 ? dt1 : default;

            // Only calendar days are compared, so today is accepted at any time of day and
            // yesterday is rejected.
            if (dt.Date < DateTime.Now.Date)
            {
                _dialogService.DisplayAlertAsync(AppResource.ErrorTitle,
                    AppResource.FlightFormDateBeforeErrorMessage, "OK");
                return;
            }

            var param = new NavigationParameters();
            // The flag is "1" only when Title exactly equals the departure text. Any other Title,
            // including one passed under TITLE_KEY, sends "2".
            param.Add(ViewModels.Flight.FlightSearchPageViewModel.DATE_TYPE_LABEL,
                Title.Equals(AppResource.FlightFormDeparture) ? "1" : "2");
            param.Add(ViewModels.Flight.FlightSearchPageViewModel.DATE_TYPE_DATA,
                dt);
            _navigationService.GoBackAsync(param);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            string holder = parameters.GetValue<string>(TITLE_KEY);
            if (holder != null)
            {
                Title = holder;
            }
            else
            {
                // With no TITLE_KEY value, a label of "1" selects the departure title and any
                // other label selects the return title.
                Title = parameters.GetValue<string>(Flight.FlightSearchPageViewModel.DATE_TYPE_LABEL).Equals("1")
                    ? AppResource.FlightFormDeparture
                    : AppResource.FlightFormReturn;
            }
        }
    }
}
