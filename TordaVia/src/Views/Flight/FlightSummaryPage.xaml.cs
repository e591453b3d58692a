/*
 * Runs the flight summary page's opening and fare-panel animations. The constructor instantly
 * moves the plane icon up and left and turns the chevron upside down. Each OnAppearing publishes
 * the summary layout through a static field, then after half a second fades out the dim overlay,
 * slides the icon home and turns the chevron back. Tapping the fare view toggles the overlay and
 * chevron.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;

namespace TordaVia.Views.Flight
{
    public partial class FlightSummaryPage : ContentPage
    {
        /// <summary>
        /// Set again on each OnAppearing, so it holds the layout of the page that appeared most
        /// recently.
        /// </summary>
        public static StackLayout _FlightSummary;

        public FlightSummaryPage()
        {
            InitializeComponent();
            StartFlightFlyAnimation();
            Analytics.TrackEvent("FLIGHT SUMMARY");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            _FlightSummary = FlightSummary;

            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // WhenAny resumes when the first animation ends, so the overlay can be hidden
                    // while the slide is still running.
                    await Task.WhenAny(new Task<bool>[] { DimBody.FadeTo(0), IcFlightTop.TranslateTo(0, 0, 500, Easing.CubicInOut), CheviUpArrow.RotateTo(0) });
                    DimBody.IsVisible = false;
                });
                // Returning false makes the timer fire once only.
                return false;
            });
        }

        private async void StartFlightFlyAnimation()
        {
            await IcFlightTop.TranslateTo(-150, 150, 0);
            await CheviUpArrow.RotateTo(180, 0);
        }
        public bool IsFareViewExpanded { get; set; }

        private async void FareViewMinimum_OnTapped(object sender, EventArgs e)
        {
            if (!IsFareViewExpanded)
            {
                // The overlay must be visible before it fades in.
                DimBody.IsVisible = true;
            }

            await Task.WhenAny(new Task<bool>[] { DimBody.FadeTo(IsFareViewExpanded ? 0 : 1), CheviUpArrow.RotateTo(IsFareViewExpanded ? 0 : 180) });

            if (IsFareViewExpanded)
            {
                DimBody.IsVisible = false;
            }

            // The flag flips only after the animations end, so a tap during an animation still
            // reads the old value.
            IsFareViewExpanded = !IsFareViewExpanded;
        }
    }
}
