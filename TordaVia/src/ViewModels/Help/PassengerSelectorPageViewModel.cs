using System.Collections.ObjectModel;
using System.Linq;
using LiteDB;
using Prism.Commands;
using Prism.Mvvm;
using TordaVia.Models.Flight;
using TordaVia.Services;
using TordaVia.Views.Help;

namespace TordaVia.ViewModels.Help
{
    /// <summary>
    /// The saved passengers (LiteDB collection "passengers", which the traveler download fills)
    /// for PassengerSelectorPage. The chosen one, or null when the list is closed, goes to the
    /// page's waiting task.
    /// </summary>
    public class PassengerSelectorPageViewModel : BindableBase
    {
        private ObservableCollection<FlightTraveler> _passengers;
        public ObservableCollection<FlightTraveler> Passengers
        {
            get => _passengers;
            set => SetProperty(ref _passengers, value);
        }

        /// <summary>
        /// Loads the passengers whose document type is tipe ("ktp", "pas"...), or all of them for
        /// "all".
        /// </summary>
        public void FetchData(string tipe)
        {
            using (var db = new LiteDatabase(Constants.LITEDB))
            {
                var col = db.GetCollection<FlightTraveler>("passengers", BsonAutoId.ObjectId);
                var list = tipe == "all" ? col.FindAll() : col.Find(x => x.UidTipe == tipe);
                Passengers = new ObservableCollection<FlightTraveler>(list.ToList());
            }
        }

        private DelegateCommand<FlightTraveler> _onSelectedPassenger;
        public DelegateCommand<FlightTraveler> OnSelectedPassenger =>
            _onSelectedPassenger ?? (_onSelectedPassenger = new DelegateCommand<FlightTraveler>(Close));

        private DelegateCommand<FlightTraveler> _onDeletePassenger;
        public DelegateCommand<FlightTraveler> OnDeletePassenger =>
            _onDeletePassenger ?? (_onDeletePassenger = new DelegateCommand<FlightTraveler>(OnDeletePassengerExecuted));

        void OnDeletePassengerExecuted(FlightTraveler traveler)
        {
            using (var db = new LiteDatabase(Constants.LITEDB))
            {
                db.GetCollection<FlightTraveler>("passengers", BsonAutoId.ObjectId).Delete(traveler.Id);
            }
            Passengers.Remove(traveler);
        }

        private DelegateCommand _closePageAction;
        public DelegateCommand ClosePageAction =>
            _closePageAction ?? (_closePageAction = new DelegateCommand(() => Close(null)));

        async void Close(FlightTraveler traveler)
        {
            PassengerSelectorPage._result?.TrySetResult(traveler);
            await Prism.PrismApplicationBase.Current.MainPage.Navigation.PopModalAsync();
        }
    }
}
