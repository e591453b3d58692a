/*
 * Code-behind for a ship search page that swaps origin and destination with an animation and runs
 * a passenger popup. The popup edits a working copy, PassengerPop, of the view model's Passenger.
 * Confirming copies the working copy back, and discarding restores it from Passenger.
 */
using System;
using System.Threading.Tasks;
using TordaVia.Utils;
using TordaVia.ViewModels.Flight;
using TordaVia.ViewModels.Ship;
using TordaVia.Views.Flight;
using TordaVia.Views.Train;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Ship
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PelniSearchPage : ContentPage
    {
        /// <summary>
        /// Current swap state. It picks the animation targets and is pushed to the view model after
        /// each toggle.
        /// </summary>
        public bool IsDestinationReversed { get; set; }

        public PelniSearchPage()
        {
            InitializeComponent();
        }

        private async void Button_OnClicked(object sender, EventArgs e)
        {
            var transisiAmount = 70;

            // WhenAny resumes after the first animation ends, usually a 150 ms move, so the flag
            // flips before the 200 ms rotation finishes. From the unswapped state, origin moves
            // down 70, destination moves up 70, and the icon turns to 180.
            await Task.WhenAny(SwitchButtonIcon.RotateTo(IsDestinationReversed ? 0 : 180, 200, Easing.SinInOut),
                TrainOrigin.TranslateTo(0, (IsDestinationReversed) ? 0 : transisiAmount, 150, Easing.SinInOut),
                TrainDest.TranslateTo(0, (IsDestinationReversed) ? 0 : -transisiAmount, 150, Easing.SinInOut));

            IsDestinationReversed = !IsDestinationReversed;
            (BindingContext as PelniSearchPageViewModel).IsTravelReversed = IsDestinationReversed;
        }

        private void PassengerSelect_OnTapped(object sender, EventArgs e)
        {
            Utils.Utils.AnimatePopup(PassengerPop, PassengerPopDim, LabelAddPassenger, true);
        }

        private void ClosePassengerPop(object sender, EventArgs e)
        {
            var vm = BindingContext as PelniSearchPageViewModel;
            // The popup stays open until at least one adult count is positive.
            if (vm.PassengerPop.Adult > 0 || vm.PassengerPop.AdultF > 0)
            {
                Utils.Utils.AnimatePopup(PassengerPop, PassengerPopDim, LabelAddPassenger, false);
                vm.Passenger = FlightSearchPageViewModel.Clone(vm.PassengerPop);
            }
        }

        private void CloseDiscardPassengerPop(object sender, EventArgs e)
        {
            Utils.Utils.AnimatePopup(PassengerPop, PassengerPopDim, LabelAddPassenger, false);
            var vm = BindingContext as PelniSearchPageViewModel;
            vm.PassengerPop = FlightSearchPageViewModel.Clone(vm.Passenger);
        }

        protected override bool OnBackButtonPressed()
        {
            if (PassengerPop.IsVisible)
            {
                // Back acts as discard and consumes the press while the popup is visible.
                CloseDiscardPassengerPop(null, null);
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }
}
