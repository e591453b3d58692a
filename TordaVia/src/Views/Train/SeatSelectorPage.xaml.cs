/*
 * Modal train seat picker that returns the chosen seats to its caller through a static
 * TaskCompletionSource. A caller builds the page with travelers, a schedule query and, for the
 * return leg, wagon data, then awaits SelectSeat, which pushes the page modally and creates the
 * completion source. The view model loads seats after a short timer and sends messages that make
 * the page scroll to a seat or play the train zoom intro. Closing copies each seat assignment onto
 * cloned travelers and completes the task, while dismissing completes it with null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using TordaVia.Controls;
using TordaVia.Converters.Train;
using TordaVia.Models.Train;
using TordaVia.Models.Flight;
using TordaVia.ViewModels.Train;
using TordaVia.ViewModels.Flight;
using Prism;
using Prism.Ioc;
using TordaVia.Models;
using TordaVia.Models.APIModels.Train;

namespace TordaVia.Views.Train
{
    public partial class SeatSelectorPage : ContentPage
    {
        private SeatSelectorPageViewModel bc;
        /// <summary>
        /// Static and shared across instances: SelectSeat replaces it, and Dismiss_Clicked or
        /// Close_Clicked completes it; a second SetResult throws InvalidOperationException.
        /// </summary>
        public static TaskCompletionSource<SeatSelectorData> _tcs;
        /// <summary>
        /// Set by the traveler constructor; when null, Close_Clicked completes with null instead of
        /// building a result.
        /// </summary>
        public static List<FlightTraveler> thistraveler;
        /// <summary>
        /// Handed back as ReturnData in the result that Close_Clicked builds.
        /// </summary>
        public static List<TrainWagon> return_seats_data;
        public static List<FlightTraveler> last_traveler_data;

        public SeatSelectorPage()
        {
            InitializeComponent();

            MessagingCenter.Subscribe<SeatSelectorPageViewModel, Seat>(this, "scrollto", async (s, e) =>
            {
                await WagonScroller.ScrollToAsync(0, e.PosY, true);
            });

            // The as cast leaves bc null if the BindingContext is not a SeatSelectorPageViewModel.
            bc = BindingContext as SeatSelectorPageViewModel;
            // Converts pixels to device-independent units, e.g. 1080 px at density 2.75 gives
            // about 392.7.
            titleView.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;

            LoadingLabel.IsVisible = false;
            LoadingContainer.IsVisible = false;

            WagonScroller.Content.ChildAdded += delegate (object sender, ElementEventArgs arg)
            {
                Console.WriteLine(string.Format("WAGON ADDED SCROLLER: {0} {1}", arg.Element, WagonScroller.ContentSize.Height));
            };

            WagonScroller.Content.SizeChanged += delegate (object sender, EventArgs arg)
            {
                Console.WriteLine(string.Format("WAGON SC SCROLLER: {0} {1}", arg, WagonScroller.ContentSize.Height));

            };
        }

        public SeatSelectorPage(List<FlightTraveler> travelers, TrainScheduleQuery query, List<TrainWagon> returndata = null)
        {
            InitializeComponent();
            thistraveler = travelers;

            BarTitle.Text = "Pilih Kursi";
            // Cancel is only available on the outbound leg, when no return wagon data is passed.
            CancelBtn.IsEnabled = returndata == null;
            // Picks the return date TglRet when returndata is given, otherwise TglDep, formatted
            // like "05 Mar 24".
            BarSubtitle.Text = (returndata != null ? "Untuk Pulang" : "Untuk Berangkat") + " • " + (returndata != null ? query.TglRet.ToString("dd MMM yy") : query.TglDep.ToString("dd MMM yy"));

            MessagingCenter.Subscribe<SeatSelectorPageViewModel, Seat>(this, "scrollto", async (s, e) =>
            {
                await WagonScroller.ScrollToAsync(0, e.PosY, true);
            });

            bc = BindingContext as SeatSelectorPageViewModel;
            // WhenAny resumes once the 1000 ms move ends while the 2000 ms scale keeps running;
            // the page then waits 1.2 s and fades the loading overlay out and hides it.
            MessagingCenter.Subscribe<SeatSelectorPageViewModel>(this, "zoomtrain", async (s) =>
            {
                LoadingLabel.IsVisible = false;
                await FadeBlack.FadeTo(0, 200);
                await Task.Delay(1000);
                await Task.WhenAny(
                        Sepur.TranslateTo(0, -250, 1000),
                        Sepur.ScaleTo(3, 2000)
                    );
                await Task.Delay(1200);
                await LoadingContainer.FadeTo(0, 1000);
                LoadingContainer.IsVisible = false;
            });

            titleView.WidthRequest = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density;
            // Returning false makes the timer fire only once, 500 ms after construction.
            Device.StartTimer(TimeSpan.FromMilliseconds(500), () =>
            {
                if (returndata == null)
                {
                    bc.GetSeats(travelers, query);
                }
                else
                {
                    bc.GetSeats(returndata, travelers);
                }
                return false;
            });
        }

        void Dismiss_Clicked(object sender, EventArgs e)
        {
            Prism.PrismApplicationBase.Current.MainPage.Navigation.PopModalAsync();
            // A null result tells the awaiting caller that no seats were chosen.
            _tcs.SetResult(null);
        }

        public Task<SeatSelectorData> SelectSeat()
        {
            // The push is not awaited, so _tcs exists before SelectSeat returns to its caller.
            Prism.PrismApplicationBase.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(this));
            _tcs = new TaskCompletionSource<SeatSelectorData>();
            return _tcs.Task;
        }

        async void Close_Clicked(object sender, System.EventArgs e)
        {
            await Navigation.PopModalAsync();

            if (thistraveler == null)
            {
                try
                {
                    _tcs.SetResult(null);
                }
                catch (System.Exception)
                {

                }

                return;
            }

            // Cloning leaves the caller's traveler list unchanged; each seat pairing is matched by
            // Ids, and a null wagon number becomes an empty string.
            var travelercopy = FlightSearchPageViewModel.Clone(thistraveler);
            foreach (var item in bc.TravelerSeats)
            {
                var t = travelercopy.FirstOrDefault(x => x.Ids == item.Traveler.Ids);
                t.TrainWagonKode = item.Seat.WagonKode;
                t.TrainWagonNO = item.Seat.WagonNo ?? "";
                t.TrainSeatNo = item.Seat.Label;
            }

            try
            {
                _tcs.SetResult(new SeatSelectorData()
                {
                    Travelers = travelercopy,
                    ReturnData = return_seats_data
                });
            }
            catch (System.Exception)
            {

            }
        }
    }
}
