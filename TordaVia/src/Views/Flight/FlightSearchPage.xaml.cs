/*
 * Code-behind for a flight search form that limits the passenger steppers, toggles a pair of tab
 * frames, and swaps the origin and destination fields with an animation. The swap relies on
 * OnAppearing first storing both fields' accumulated coordinates, which Button_OnClicked uses as
 * the vertical distance to move. The view model opens the passenger popup with a "showpop"
 * message. Closing the popup either commits its working value (PassengerPop) into Passenger or
 * restores it from Passenger. The hardware back button takes the discard path.
 */
using TordaVia.ViewModels.Flight;
using Prism.Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Microsoft.AppCenter.Analytics;
using TordaVia.Models;

namespace TordaVia.Views.Flight
{
    public partial class FlightSearchPage : ContentPage
    {
        public static ObservableCollection<Models.Flight.Airport> AirportData { get; set; }
        public static List<Models.Flight.Airport> AirportsMaster { get; set; }
        /// <summary>
        /// Static, so one value is shared by every instance of the page; it receives
        /// GetCurrentPosition's result, which is null when no location could be read.
        /// </summary>
        public static Location UserLocation { get; set; }

        public FlightSearchPage()
        {
            InitializeComponent();

            // Logged once each time a page instance is constructed.
            Analytics.TrackEvent("FLIGHT SEARCHING FORM");

            // The sender and the PassengerForm argument are ignored; any "showpop" message from a
            // FlightSearchPageViewModel opens the popup.
            MessagingCenter.Subscribe<FlightSearchPageViewModel, PassengerForm>(this, "showpop", (sender, arg) => {
                Utils.Utils.AnimatePopup(PassengerPop, PassengerPopDim, LabelAddPassenger, true);
            });

            updateMax();
            StepperAdult.ValueChanged += delegate
            {
                // Despite the names, child is the number of places left after adults out of 7, and
                // baby is the same for the child stepper; for example, 3 adults and 2 children
                // give child=4 and baby=5.
                var child = 7 - StepperAdult.Value;
                var baby = 7 - StepperChild.Value;

                // With 7 adults child is 0, so the child stepper is switched off.
                if (child == 0)
                {
                    StepperChild.IsEnabled = false;
                }
                else if (baby == 0 || baby == 1)
                {
                    StepperAdult.IsEnabled = true;
                    StepperChild.Maximum = StepperChild.Value;
                }
                else
                {
                    StepperAdult.IsEnabled = true;
                    StepperChild.IsEnabled = true;
                    // With 3 adults and 2 children this sets child max 4, adult max 5 and baby max
                    // 3, so babies never outnumber adults.
                    StepperChild.Maximum = child;
                    StepperAdult.Maximum = baby;
                    StepperBaby.Maximum = StepperAdult.Value;
                }
            };

            StepperChild.ValueChanged += delegate
            {
                var child = 7 - StepperAdult.Value;
                var baby = 7 - StepperChild.Value;

                // Unlike the adult handler, reaching 7 adults here disables the adult stepper
                // rather than the child one.
                if (child == 0)
                {
                    StepperAdult.IsEnabled = false;
                }
                else if (baby == 0 || baby == 1)
                {
                    StepperAdult.IsEnabled = true;
                    StepperChild.Maximum = StepperChild.Value;
                }
                else
                {
                    StepperAdult.IsEnabled = true;
                    StepperChild.IsEnabled = true;
                    StepperChild.Maximum = child;
                    StepperAdult.Maximum = baby;
                    StepperBaby.Maximum = StepperAdult.Value;
                }
            };
            StepperBaby.ValueChanged += delegate
            {
            };


        }

        private void updateMax() {  }

        public void TabDom_Tapped(object sender, EventArgs e)
        {
            // Assumes the sender is a Frame holding a Label inside a StackLayout whose second
            // child is the other tab.
            Frame labelContainer = (Frame)sender;
            StackLayout container = ((StackLayout)labelContainer.Parent);
            Label label = (Label)labelContainer.Content;

            // The selected tab takes the app's "Accent" resource colour, and the other tab is
            // greyed out.
            labelContainer.BackgroundColor = (Color)Prism.PrismApplicationBase.Current.Resources["Accent"];
            label.TextColor = Color.White;

            Frame unselectedLabelContainer = (Frame)container.Children[1];
            Label unselectedLabel = (Label)unselectedLabelContainer.Content;

            unselectedLabelContainer.BackgroundColor = Color.FromHex("#cccccc");
            unselectedLabel.TextColor = Color.FromHex("#333333");
        }

        public void TabIntl_Tapped(object sender, EventArgs e)
        {
            Frame labelContainer = (Frame)sender;
            StackLayout container = ((StackLayout)labelContainer.Parent);
            Label label = (Label)labelContainer.Content;

            labelContainer.BackgroundColor = (Color)Prism.PrismApplicationBase.Current.Resources["Accent"];
            label.TextColor = Color.White;

            // Mirror of TabDom_Tapped: this tab's counterpart is the first child of the same
            // StackLayout.
            Frame unselectedLabelContainer = (Frame)container.Children[0];
            Label unselectedLabel = (Label)unselectedLabelContainer.Content;

            unselectedLabelContainer.BackgroundColor = Color.FromHex("#cccccc");
            unselectedLabel.TextColor = Color.FromHex("#333333");
        }

        private async void QueryLocation()
        {
            UserLocation = await GetCurrentPosition();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Positions are re-read on every appearance; Button_OnClicked uses only their Item2
            // (Y) values.
            FlightOriginPos = GetScreenCoordinates(FlightOrigin);
            FlightDestPos = GetScreenCoordinates(FlightDest);

            Console.WriteLine($"DESP POS: x={FlightDestPos.Item1}, y={FlightDestPos.Item2}");
        }

        private void Switch_OnToggled(object sender, ToggledEventArgs e)
        {
            var viewModel = BindingContext as FlightSearchPageViewModel;
            // The toggle state is passed to the command as the string "True" or "False".
            viewModel.PulangSwitcher.Execute((sender as Xamarin.Forms.Switch).IsToggled.ToString() ?? "");
        }

        /// <summary>
        /// Asks for a medium-accuracy fix, then falls back to the last known location. Every
        /// exception is caught and logged, so the caller gets null instead of an exception.
        /// </summary>
        public static async Task<Location> GetCurrentPosition()
        {
            Location location = null;
            try
            {
                // Try getting the current location first
                location = await Geolocation.GetLocationAsync(new GeolocationRequest
                {
                    DesiredAccuracy = GeolocationAccuracy.Medium
                });

                // If the current location is not available, fall back to the last known location
                location ??= await Geolocation.GetLastKnownLocationAsync();

                if (location != null)
                {
                    Console.WriteLine($"loc: Latitude: {location.Latitude}, Longitude: {location.Longitude}");
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Handle not supported on device exception
                Console.WriteLine("loc: FeatureNotSupportedException");
            }
            catch (PermissionException pEx)
            {
                // Handle permission exception
                Console.WriteLine("loc: PermissionException");
            }
            catch (Exception ex)
            {
                // Unable to get location
                Console.WriteLine("loc: UNKNOWN ERROR");
            }
            return location;
        }

        /// <summary>
        /// False while the fields are at their layout positions; true while they are visually
        /// swapped.
        /// </summary>
        public bool IsDestinationReversed { get; set; } = false;
        public (double, double) FlightOriginPos { get; set; }
        public (double, double) FlightDestPos { get; set; }

        private async void Button_OnClicked(object sender, EventArgs e)
        {
            // WhenAny resumes after the first animation finishes (the 150 ms translations), not
            // all three. If origin Y=100 and destination Y=180, origin moves +80 and destination
            // −80; translating back to 0 undoes the swap.
            await Task.WhenAny<bool>(
                SwitchButtonIcon.RotateTo(IsDestinationReversed ? 0 : 180, 200, Easing.SinInOut),

                FlightOrigin.TranslateTo(0, IsDestinationReversed ? 0 : FlightDestPos.Item2 - FlightOriginPos.Item2, 150, Easing.SinInOut),
                FlightDest.TranslateTo(0, IsDestinationReversed ? 0 : FlightOriginPos.Item2 - FlightDestPos.Item2, 150, Easing.SinInOut)
            );

            IsDestinationReversed = !IsDestinationReversed;
        }

        public (double, double) GetScreenCoordinates(VisualElement view)
        {
            // Sums X and Y up the parent chain and stops at the element whose parent is App. For
            // example, a view at (10,20) inside a layout at (0,50) in a page at (0,0) gives
            // (10,70).
            double x = view.X, y = view.Y;

            if (view.Parent.GetType() != typeof(App))
            {
                // Every ancestor below App must be a VisualElement, or the cast throws.
                var target = (VisualElement)view.Parent;
                while (target != null)
                {
                    x += target.X;
                    y += target.Y;

                    if (target.Parent.GetType() == typeof(App))
                        target = null;
                    else
                        target = (VisualElement)target.Parent;
                }
            }

            return (x, y);
        }


        private void ClosePassengerPop(object sender, EventArgs e)
        {
            Utils.Utils.AnimatePopup(PassengerPop, PassengerPopDim, LabelAddPassenger, false);

            var viewModel = BindingContext as FlightSearchPageViewModel;
            // Confirm path: Passenger is replaced with Clone of the popup's working value, keeping
            // the edits.
            viewModel.Passenger = FlightSearchPageViewModel.Clone(viewModel.PassengerPop);
        }
        private void CloseDiscardPassengerPop(object sender, EventArgs e)
        {
            Utils.Utils.AnimatePopup(PassengerPop, PassengerPopDim, LabelAddPassenger, false);

            var viewModel = BindingContext as FlightSearchPageViewModel;
            // Discard path: the working value is reset from Clone of Passenger, dropping the
            // edits.
            viewModel.PassengerPop = FlightSearchPageViewModel.Clone(viewModel.Passenger);
        }
        protected override bool OnBackButtonPressed() {
            // While the popup's dim layer is visible, back discards the popup's edits and returns
            // true, so the page stays.
            if (PassengerPopDim.IsVisible)
            {
                this.CloseDiscardPassengerPop(null, null);
                return true;
            }

            return base.OnBackButtonPressed();
        }
    }

}
