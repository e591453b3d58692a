/*
 * Code-behind for a train search page that keeps the child and infant steppers within the adult
 * count, starts a location lookup when the page is built and stores the result in a static
 * property, animates the origin and destination fields trading places, and runs a passenger popup.
 * The popup is edited through the view model's PassengerPop; closing it either commits those
 * values into Passenger or resets PassengerPop from Passenger, both through
 * FlightSearchPageViewModel.Clone. The hardware back button closes an open popup with the discard
 * path.
 */
using TordaVia.Models.Train;
using TordaVia.ViewModels;
using TordaVia.ViewModels.Flight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace TordaVia.Views.Train
{
    public partial class TrainSearchPage : ContentPage
    {
        public static ObservableCollection<StationGrouped> StationData { get; set; }
        public static List<TrainStation> StationsMaster { get; set; }
        /// <summary>
        /// Shared by every instance of the page; stays null until the lookup finishes and also when
        /// the lookup fails.
        /// </summary>
        public static Location UserLocation { get; set; }

        public TrainSearchPage()
        {
            InitializeComponent();

            StepperAdult.ValueChanged += Adult_ValueChanged;

            QueryUserLocation();
        }

        /// <summary>
        /// Clamps the values before lowering the maxima, so with 3 adults and 2 children, dropping
        /// to 1 adult sets children to 1 and then caps both steppers at 1.
        /// </summary>
        private void Adult_ValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (StepperBaby.Value > e.NewValue)
            {
                StepperBaby.Value = e.NewValue;
            }

            if (StepperChild.Value > e.NewValue)
            {
                StepperChild.Value = e.NewValue;
            }

            StepperBaby.Maximum = e.NewValue;
            StepperChild.Maximum = e.NewValue;
        }

        /// <summary>
        /// GetCurrentPosition catches its own exceptions, so a failed lookup leaves UserLocation
        /// null instead of throwing.
        /// </summary>
        private async void QueryUserLocation()
        {
            UserLocation = await GetCurrentPosition();
        }

        /// <summary>
        /// Tries a medium-accuracy fix first and falls back to the last known position; any
        /// exception leaves the result null.
        /// </summary>
        public static async Task<Location> GetCurrentPosition()
        {
            Location location = null;
            try
            {
                location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));

                if (location == null)
                {
                    location = await Geolocation.GetLastKnownLocationAsync();
                }
                if (location != null)
                {
                    System.Console.WriteLine($"Latitude: {location.Latitude}, Longitude: {location.Longitude}");
                }
            }
            catch (FeatureNotSupportedException)
            {
                // Handle not supported on device exception
            }
            catch (PermissionException)
            {
                // Handle permission exception
            }
            catch
            {
                // Unable to get location
            }

            return location;
        }
        private void Switch_OnToggled(object sender, ToggledEventArgs e)
        {
            (this.BindingContext as TrainSearchPageViewModel)
                .IsRoundTrip = e.Value;
        }
        private void PassengerSelect_OnTapped(object sender, EventArgs e)
        {
            Utils.Utils.AnimatePopup(PassengerPop, PassengerPopDim, LabelAddPassenger, true);
        }

        private async void Button_OnClicked(object sender, EventArgs e)
        {
            var translate = 70;
            // WhenAny resumes after the first animation ends, so the flag can flip while the 200
            // ms rotation is still running. Each field moves 70 units toward the other, and a
            // second tap moves both back to 0.
            await Task.WhenAny(SwitchButtonIcon.RotateTo(IsDestinationReversed ? 0 : 180, 200, Easing.SinInOut),
                TrainOrigin.TranslateTo(0, IsDestinationReversed ? 0 : translate, 150, Easing.SinInOut),
                TrainDest.TranslateTo(0, IsDestinationReversed ? 0 : -translate, 150, Easing.SinInOut)
             );

            // The flag flips only after the await, so a tap during the animation still reads the
            // old state.
            IsDestinationReversed = !IsDestinationReversed;
        }

        public bool IsDestinationReversed { get; set; }
        /// <summary>
        /// Commits the popup's values into Passenger.
        /// </summary>
        private void ClosePassengerPop(object sender, EventArgs e)
        {
            Utils.Utils.AnimatePopup(PassengerPop, PassengerPopDim, LabelAddPassenger, false);
            TrainSearchPageViewModel vm = this.BindingContext as TrainSearchPageViewModel;
            vm.Passenger = FlightSearchPageViewModel.Clone(vm.PassengerPop);
        }

        /// <summary>
        /// Drops the popup's edits by resetting PassengerPop from Passenger.
        /// </summary>
        private void CloseDiscardPassengerPop(object sender, EventArgs e)
        {
            Utils.Utils.AnimatePopup(PassengerPop, PassengerPopDim, LabelAddPassenger, false);
            TrainSearchPageViewModel vm = this.BindingContext as TrainSearchPageViewModel;
            vm.PassengerPop = FlightSearchPageViewModel.Clone(vm.Passenger);
        }

        protected override bool OnBackButtonPressed()
        {
            //Close PassengerPop if open
            if (PassengerPopDim.IsVisible)
            {
                CloseDiscardPassengerPop(null, null);
                return true;
            }
            return base.OnBackButtonPressed();
        }
    }
}
