/*
 * A page that lists hotel rooms and hands the room the user taps back to the caller as an awaited
 * result. The caller builds it with the room list, calls SelectRoom to get a task, and pushes the
 * page. A tap completes that task with the tapped room and pops the page. If the page leaves the
 * navigation stacks without a tap, OnDisappearing completes the task with null instead. A
 * parameterless constructor fills the list with embedded sample JSON only when running in the
 * designer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TordaVia.Models.APIModels.Hotel;
using TordaVia.Services;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Page=  Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page;

namespace TordaVia.Views.Hotel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoomChooser : ContentPage
    {
        /// <summary>
        /// Used by the XAML designer and previewer; outside design mode the list stays empty.
        /// </summary>
        public RoomChooser()
        {
            this.InitializeComponent();

            if (DesignMode.IsDesignModeEnabled)
            {
                // The embedded sample hotel detail JSON is only for the preview. It is parsed on
                // every design-time load, so a schema change in HotelDetailModel shows up here as
                // a deserialization error.
                var data = JsonConvert.DeserializeObject<HotelDetailModel>("{  \"status\": {    \"code\": 200,    \"confirm\": \"success\",    \"message\": [      \"Success search detail hotel\"    ]  },  \"details\": {    \"selectedID\": \"1326880\",    \"checkin\": \"2018-09-19 00:00\",    \"checkout\": \"2018-09-20 00:00\",    \"des\": \"WSASIDBGR\",    \"room\": 1,    \"adt\": 2,    \"chd\": 0,    \"details\": {      \"data\": {        \"name\": \"Lotus Garden Inn\",        \"rating\": \"4.00\",        \"rooms\": \"150 kamar\",        \"address\": \"Jalan Contoh No. 1, Kota Contoh  , Contoh, NONE - NONE\",        \"email\": \"reservation@lotusgardeninn.example\"      },      \"fasilitas\": [        \"24 Room Service\",        \"Air-condition\",        \"Banquet\",        \"Coffee\",        \"Concierge\",        \"Elevator\",        \"Fitness Center\",        \"Kids Activities\",        \"Laundry\",        \"Luggage Storage\",        \"Non Smoking Room\",        \"Parking\",        \"Pets Not Allowed\",        \"Restaurant\",        \"Room service\",        \"Swimming Pool\",        \"Wifi\",        \"Workdesk\"      ],      \"rooms\": [        {          \"characteristic\": \"SUPERIOR\",          \"bed\": \"Twin\",          \"board\": \"Room Only\",          \"price\": 655000,          \"nta\": 615000,          \"selectedIDroom\": \"811719\",          \"EstimationPrice\": 645000        },        {          \"characteristic\": \"SUPERIOR\",          \"bed\": \"Double\",          \"board\": \"Room Only\",          \"price\": 655000,          \"nta\": 615000,          \"selectedIDroom\": \"811720\",          \"EstimationPrice\": 645000        },        {          \"characteristic\": \"DELUXE\",          \"bed\": \"Twin\",          \"board\": \"Room Only\",          \"price\": 735000,          \"nta\": 695000,          \"selectedIDroom\": \"811721\",          \"EstimationPrice\": 725000        },        {          \"characteristic\": \"DELUXE\",          \"bed\": \"Double\",          \"board\": \"Room Only\",          \"price\": 735000,          \"nta\": 695000,          \"selectedIDroom\": \"811722\",          \"EstimationPrice\": 725000        },        {          \"characteristic\": \"SUPERIOR\",          \"bed\": \"Twin\",          \"board\": \"Bed and Breakfast\",          \"price\": 750000,          \"nta\": 710000,          \"selectedIDroom\": \"811723\",          \"EstimationPrice\": 740000        },        {          \"characteristic\": \"SUPERIOR\",          \"bed\": \"Double\",          \"board\": \"Bed and Breakfast\",          \"price\": 750000,          \"nta\": 710000,          \"selectedIDroom\": \"811724\",          \"EstimationPrice\": 740000        },        {          \"characteristic\": \"DELUXE\",          \"bed\": \"Twin\",          \"board\": \"Bed and Breakfast\",          \"price\": 845000,          \"nta\": 805000,          \"selectedIDroom\": \"811725\",          \"EstimationPrice\": 835000        },        {          \"characteristic\": \"DELUXE\",          \"bed\": \"Double\",          \"board\": \"Bed and Breakfast\",          \"price\": 845000,          \"nta\": 805000,          \"selectedIDroom\": \"811726\",          \"EstimationPrice\": 835000        }      ],      \"policy\": [        \"1. No cancel and no refund\"      ],      \"images\": [        \"hotel.booking.example/storage/images/lotus-garden-inn/ghKjHGpoWl1u83GC1SkDSGkXZI0LSUEUxbQHci6I.jpeg\",        \"hotel.booking.example/storage/images/lotus-garden-inn/xKcA7U3zV9z4DwfcRD3BBRE0fddya9jP39C1x84D.jpeg\",        \"hotel.booking.example/storage/images/lotus-garden-inn/30R4GpmXUDT7UBbgupdGvU73OzMvpuYMRoDepaYz.jpeg\",        \"hotel.booking.example/storage/images/lotus-garden-inn/r7u7aS9r0xoAAPd4T3f8IqWwK1tcoW18rsywAPhf.jpeg\",        \"hotel.booking.example/storage/images/lotus-garden-inn/7A2Id4iby7NYOfMqIH951iUwsvTHsOg4R44JH5Ey.jpeg\",        \"hotel.booking.example/storage/images/lotus-garden-inn/wa07nnfkBoAVldvADMpBTgDVUPfDnBlitF4EOuqh.jpeg\",        \"hotel.booking.example/storage/images/lotus-garden-inn/rXacPmiPircpZlvswu84ZGKl05YeYTMm7nAf82Yd.jpeg\",        \"hotel.booking.example/storage/images/lotus-garden-inn/U9xBwCuZyIFLuB9jK5AObmOfncg5LLF9aBByQY4Q.jpeg\",        \"hotel.booking.example/storage/images/lotus-garden-inn/0gDKua45rS6QhRyF4nhQTBlRmEjaDq9uI2njS1YA.jpeg\"      ]    }  }}");
                RoomLs.ItemsSource = data.Details.Details.Rooms;
            }
            
            RoomLs.ItemSelected += RoomLs_ItemSelected;
            // With selection mode None the list raises no ItemSelected, so the handler wired above
            // never runs for this constructor.
            RoomLs.SelectionMode= ListViewSelectionMode.None;
        }
        
        public RoomChooser(List<HotelRoom> data, int selectedidx = 0)
        {
            this.InitializeComponent();
            
            // These iOS-specific settings let the navigation bar pick its large-title style and
            // keep the list inside the safe area. Other platforms ignore them.
            Page.SetLargeTitleDisplay(On<Xamarin.Forms.PlatformConfiguration.iOS>(), LargeTitleDisplayMode.Automatic);
            Page.SetUseSafeArea(On<Xamarin.Forms.PlatformConfiguration.iOS>(), true);
            
            // Select is lazy, so the lambda runs each time the ListView enumerates the source, not
            // here. It sets IsSelected directly on the caller's HotelRoom objects. For example,
            // with three rooms and selectedidx 1, only the second room ends with IsSelected true.
            // An index outside 0..Count-1 leaves every room unselected.
            RoomLs.ItemsSource = data.Select((x,i) =>
            {
                x.IsSelected = i == selectedidx;
                return x;
            });
            RoomLs.ItemSelected += RoomLs_ItemSelected;
            // Single mode makes a tap raise ItemSelected, which ends the page through the handler
            // below.
            RoomLs.SelectionMode= ListViewSelectionMode.Single;
        }

        void RoomLs_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            try
            {
                // SelectedItem is cast with as, so anything that is not a HotelRoom yields null.
                // SetResult throws if SelectRoom was never called, because the source is then
                // null, or if the task already completed. Both exceptions are swallowed so the
                // page still pops.
                _taskCompletion.SetResult(e.SelectedItem as HotelRoom);
            }
            catch (Exception)
            {
            }

            // The pop is not awaited. When it finishes, OnDisappearing runs, and its TrySetResult
            // does nothing because the task is already completed.
            Navigation.PopAsync();
        }

        /// <summary>
        /// Created by SelectRoom and completed by either the tap handler or OnDisappearing,
        /// whichever runs first.
        /// </summary>
        private System.Threading.Tasks.TaskCompletionSource<HotelRoom> _taskCompletion;
        /// <summary>
        /// Call this before the user can tap a room. Each call replaces the pending source, so a
        /// task returned by an earlier call never completes. If the page is closed without a tap,
        /// the task completes with null.
        /// </summary>
        public System.Threading.Tasks.Task<HotelRoom> SelectRoom()
        {
            _taskCompletion = new System.Threading.Tasks.TaskCompletionSource<HotelRoom>();
            return _taskCompletion.Task;
        }
        
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // OnDisappearing also fires when another page is pushed on top. Checking both stacks
            // restricts the null result to a real pop or dismissal. TrySetResult keeps a room
            // already set by a tap. The null-conditional covers a page shown without SelectRoom
            // being called.
            if (!Navigation.NavigationStack.Contains(this) && !Navigation.ModalStack.Contains(this))
                _taskCompletion?.TrySetResult(null);
        }
    }
}
