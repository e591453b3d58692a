/*
 * Shows a fixed list of agenda entries from DummyData, newest date first. For each entry it offers
 * a map, turn-by-turn navigation through the platform IMapsTool service, or a shareable text.
 * NavigateTo opens the map directly, while AgendaSelected first asks through an action sheet.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using TordaVia.Models.Academy;
using TordaVia.Services;
using TordaVia.Services.API;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using TordaVia.Views;
using Xamarin.Forms;
using System.Globalization;
using Xamarin.Essentials;

namespace TordaVia.ViewModels.Academy
{
    public class BRABEVIOAgendaPageViewModel : BindableBase
    {
        private readonly Prism.Services.IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly bool hasCalAccess;

        private ObservableCollection<BRABEVIOAgenda> _agendals;
        private DelegateCommand<BRABEVIOAgenda> _navigateTo, _agendaSelected;

        public BRABEVIOAgendaPageViewModel(INavigationService navigationService
            , Prism.Services.IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;

            // Sorted by Date descending, so the latest event is at the top.
            AgendaList = new ObservableCollection<BRABEVIOAgenda>(DummyData.BRABEVIOAgendas.OrderByDescending(x => x.Date));
        }

        public ObservableCollection<BRABEVIOAgenda> AgendaList
        {
            get { return _agendals; }
            set { SetProperty(ref _agendals, value); }
        }

        public DelegateCommand<BRABEVIOAgenda> NavigateTo =>
            _navigateTo ?? (_navigateTo = new DelegateCommand<BRABEVIOAgenda>(OnNavigateToExecuted));

        private static void OnNavigateToExecuted(BRABEVIOAgenda agenda)
        {
            // MapsUrl must be a valid absolute URI, or the Uri constructor throws.
            Device.OpenUri(new Uri(agenda.MapsUrl));
        }

        public DelegateCommand<BRABEVIOAgenda> AgendaSelected =>
            _agendaSelected ?? (_agendaSelected = new DelegateCommand<BRABEVIOAgenda>(OnAgendaSelectedExecuted));

        async void OnAgendaSelectedExecuted(BRABEVIOAgenda agenda)
        {
            string action = await _dialogService.DisplayActionSheetAsync("Pilihan", "Batal", null, new string[] { "Lihat Peta", "Navigasi Kesini", "Bagikan"});

            // A null result from the action sheet ends here.
            if(action == null) return;

            // Choices are matched by their first letters; the cancel label "Batal" matches none
            // and falls through.
            if(action.StartsWith("Li", StringComparison.Ordinal))
            {
                Device.OpenUri(new Uri(agenda.MapsUrl));
            }
            else if(action.StartsWith("Nav", StringComparison.Ordinal))
            {
                DependencyService.Get<IMapsTool>().NavigateTo(agenda.Latitude, agenda.Longitude);
            }
            else if(action.StartsWith("Bag", StringComparison.Ordinal))
            {
                // The date is formatted with the id-ID culture, so day and month names come out in
                // Indonesian, followed by TzLabel.
                await Share.RequestAsync("Acara " + agenda.Description + " dilaksanakan pada " + agenda.Date.ToString("dddd dd MMMM yyyy 'pukul' HH:mm ", new CultureInfo("id-ID")) + agenda.TzLabel + " di " + agenda.City + " (" + agenda.PlaceName + "), Jangan lupa hadir tepat waktu ya! Salam Anugerah...", "Acara KMJ");
            }
        }
    }
}
