/*
 * Shows one traveler's form as a modal page and returns the outcome as a task. Fill builds a new
 * page and records it in ThisContext. It gives the view model the two date pickers and the
 * traveler, then pushes the page inside a NavigationPage. The task ends with the traveler passed
 * to UpdateTravelerView, or with null once that modal is popped; whichever comes first wins,
 * because both use TrySetResult. Check codes arrive through MessagingCenter and show in FormError
 * until the pop unsubscribes the page.
 */
using System.Threading.Tasks;
using TordaVia.Models.Flight;
using TordaVia.ViewModels.Flight;
using Xamarin.Forms;

namespace TordaVia.Views.Flight
{
    /// <summary>
    /// The form of one traveler (FlightTravelerFillerViewModel), opened modally by Fill; the view model's checks send
    /// "formalert" codes, shown here, and a saved form comes back through ThisContext.UpdateTravelerView.
    /// </summary>
    public partial class FlightTravelerFiller : ContentPage
    {
        /// <summary>
        /// Holds the page that Fill opened last, so each later Fill replaces it.
        /// </summary>
        public static FlightTravelerFiller ThisContext { get; private set; }

        private readonly TaskCompletionSource<FlightTraveler> _result = new TaskCompletionSource<FlightTraveler>();

        private static readonly string[] Alerts =
        {
            "Pilih titel penumpang",
            "Nama hanya boleh berisi huruf, minimal 2 karakter",
            "Nomor telepon penumpang dewasa harus diisi",
            "Pilih kewarganegaraan penumpang",
            "Nomor paspor harus diisi",
            "Pilih negara penerbit paspor",
        };

        public FlightTravelerFiller()
        {
            InitializeComponent();
            MessagingCenter.Subscribe<FlightTravelerFillerViewModel, int>(this, "formalert", (vm, code) =>
            {
                // Codes 0 to 5 pick an alert, so code 4 shows the passport-number message; a code
                // at or past the end of Alerts leaves FormError as it was.
                if (code < Alerts.Length)
                {
                    FormError.Text = Alerts[code];
                    FormError.IsVisible = true;
                }
            });
        }

        /// <summary>
        /// Opens the form on the traveler; the filled traveler, or null when the form is closed unsaved.
        /// </summary>
        public static async Task<FlightTraveler> Fill(FlightTraveler traveler, bool intlMode, bool nikRequired, bool gffShow)
        {
            var page = new FlightTravelerFiller();
            ThisContext = page;
            var vm = (FlightTravelerFillerViewModel)page.BindingContext;
            vm.SetDatePicker(page.TravelerBirthday, page.TravelerPassExp);
            vm.SetCurrentTraveler(traveler, intlMode, nikRequired, gffShow);
            var modal = new NavigationPage(page);
            void Popped(object sender, ModalPoppedEventArgs e)
            {
                // ModalPopped fires for every modal in the app, so only the pop of this form's own
                // NavigationPage ends the wait and removes the handler and the subscription.
                if (e.Modal != modal)
                    return;
                Application.Current.ModalPopped -= Popped;
                MessagingCenter.Unsubscribe<FlightTravelerFillerViewModel, int>(page, "formalert");
                page._result.TrySetResult(null);
            }
            Application.Current.ModalPopped += Popped;
            await Application.Current.MainPage.Navigation.PushModalAsync(modal);
            return await page._result.Task;
        }

        public void UpdateTravelerView(FlightTraveler traveler)
        {
            _result.TrySetResult(traveler);
        }
    }
}
