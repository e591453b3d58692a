/*
 * A hotel destination picker page that lets the user type a keyword, use the device location, or
 * pick from a list of popular places and recent searches, and hands the chosen item back to the
 * caller. Select pushes the page and returns a task that only completes when an item is picked,
 * the close button is tapped or back is pressed. Typing is debounced through a timer that calls
 * SearchTrigger, which runs SearchByKw on the main thread. Location lookups go through
 * RequestLocation and GetAddressDetail, which turn a reverse-geocoded locality into a keyword
 * search. Recent picks are kept as JSON in Preferences under "historyhotel" and shown by
 * SetInitlist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using TordaVia.Models.APIModels.Hotel;
using TordaVia.Models.Hotel;
using TordaVia.Services;
using TordaVia.Services.API;
using Newtonsoft.Json;
using Prism;
using Refit;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Constants = TordaVia.Services.Constants;

namespace TordaVia.Views.Hotel
{
    /// <summary>
    /// Hotel search page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewHotelSearchPage : ContentPage
    {
        /// <summary>
        /// The G api.
        /// </summary>
        IGrassAPI _api;
        /// <summary>
        /// The stim.
        /// </summary>
        private Utils.StoppableTimer stim;
        /// <summary>
        /// The token.
        /// </summary>
        private CancellationTokenSource _token;
        /// <summary>
        /// The task.
        /// </summary>
        private TaskCompletionSource<HotelSearchItem> _task;
        /// <summary>
        /// The global query.
        /// </summary>
        private HotelSearchQuery GlobalQuery;
        /// <summary>
        /// The allowtxtempty.
        /// </summary>
        private bool allowtxtempty;
        /// <summary>
        /// The init data.
        /// </summary>
        List<InitListGroup> InitData;
        /// <summary>
        /// The is searching busy.
        /// </summary>
        private bool IsSearchingBusy;

        /// <summary>
        /// Initializes a new instance of the <see cref="NewHotelSearchPage"/> class.
        /// </summary>
        public NewHotelSearchPage()
        {
            InitializeComponent();
            // Refit builds the API client from the IGrassAPI interface, and every keyword search
            // in this page goes through it.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            // The 750 ms timer is what debounces typing: TextChanged stops and restarts it on each
            // keystroke, so a search is only sent once its interval runs out.
            stim = new Utils.StoppableTimer(TimeSpan.FromMilliseconds(750), () =>
            {
                // The timer callback does not touch the UI itself; SearchTrigger moves the work
                // onto the main thread first.
                SearchTrigger();
            });
        }

        /// <summary>
        /// Handles entry changed event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event data.</param>
        private void EntryBorderless_TextChanged(object sender, TextChangedEventArgs e)
        {
            cleartxtbtn.IsVisible = e.NewTextValue.Length > 0;
            // Only three or more characters start a search. For example, "Ba" falls through to the
            // initial list, while "Ban" re-arms the timer.
            if (!string.IsNullOrEmpty(e.NewTextValue) && e.NewTextValue.Length > 2)
            {
                // Stopping before starting makes each keystroke restart the countdown instead of
                // letting an earlier one fire.
                stim.Stop();
                stim.Start();
            }
            else
            {
                stim.Stop();
                // GetAddressDetail sets this flag while it blanks the entry after a location
                // search, so clearing the text there leaves the location results on screen instead
                // of resetting to the initial list.
                if (allowtxtempty)
                {
                    return;
                }
                lst.IsVisible = false;
                initlst.IsVisible = true;
                Console.WriteLine("back to init------------");
                // SetInitlist also cancels any search still in flight, so a late response cannot
                // replace the initial list.
                SetInitlist();
            }
        }

        /// <summary>
        /// Handles search trigger event.
        /// </summary>
        private void SearchTrigger()
        {
            // The search reads txtfi.Text and updates list views, so it has to run on the UI
            // thread. The returned task is not awaited here.
            Device.BeginInvokeOnMainThread(() =>
            {
                SearchByKw(txtfi.Text);
            });
        }


        /// <summary>
        /// Select the specified kw and query.
        /// </summary>
        /// <returns>The select.</returns>
        /// <param name="kw">Kw.</param>
        /// <param name="query">Query.</param>
        public Task<HotelSearchItem> Select(string kw = null, HotelSearchQuery query = null)
        {
            // Each call starts a new completion source. Item selection, the close button and the
            // back button all check and complete this one, so only the first of them decides the
            // result.
            _task = new TaskCompletionSource<HotelSearchItem>();
            
            // The push is not awaited, so the entry and lists below are filled while navigation is
            // still in progress.
            Application.Current.MainPage.Navigation.PushAsync(this); //no-async
            // GlobalQuery supplies the check-in, check-out, room and guest values for every later
            // keyword search, so it has to be set before a search is triggered.
            GlobalQuery = query;
            if (!string.IsNullOrEmpty(kw))
            {
                // A preset keyword skips the debounce timer and searches straight away.
                txtfi.Text = kw;
                txtfi.Focus();
                SearchTrigger();
            }
            else
            {
                SetInitlist();
            }
            return _task.Task;
        }

        /// <summary>
        /// Sets the initlist.
        /// </summary>
        private void SetInitlist()
        {
            Console.WriteLine("init list");
            notfoundv.IsVisible = false;
            // The result list is emptied so old results don't linger behind the initial list.
            lst.ItemsSource = new List<HotelSearchItem>();
            var TmpInitListGroup = new InitListGroup
            {
                new HotelSearchItem{ name = "Bandung", Subtitle = "Jawa Barat, Indonesia", id = "ID-BDO", Type = 2},
                new HotelSearchItem{ name = "Bogor", Subtitle = "Bogor, Jawa Barat", id = "ID-BGR", Type = 2},
                new HotelSearchItem{ name = "Yogyakarta", Subtitle = "Provinsi Yogyakarta, Indonesia", id = "ID-JOG", Type = 2},
                new HotelSearchItem{ name = "Jakarta", Subtitle = "Indonesia", id = "ID-CGK", Type = 2},
                new HotelSearchItem{ name = "Bali", Subtitle = "Indonesia", id = "ID-DPS", Type = 2},
                new HotelSearchItem{ name = "Singapura", Subtitle = "", id = "SG", Type = 3},
                new HotelSearchItem{ name = "Kuala Lumpur", Subtitle = "Malaysia", id = "MY-KUL", Type = 2},
            };
            TmpInitListGroup.Header = "Destinasi Populer";
            InitData = new List<InitListGroup>
            {   
                TmpInitListGroup
            };
            // Recent searches go first at index 0 and are marked deletable, so the initial list is
            // either [recent, popular] or just [popular].
            if (Preferences.ContainsKey("historyhotel"))
            {
                var hhis = new InitListGroup();
                hhis.AddRange(JsonConvert.DeserializeObject<List<HotelSearchItem>>(Preferences.Get("historyhotel", "")));
                hhis.Header = "Pencarian Terakhir";
                hhis.IsDeletable = true;
                InitData.Insert(0, hhis);
            }
            // Cancelling here makes an in-flight SearchByKw end in its OperationCanceledException
            // branch, which leaves the UI alone. The spinner and busy flag are reset here instead.
            if(_token != null && !_token.IsCancellationRequested)
            {
                _token.Cancel();
                icload.IsRunning = false;
                IsSearchingBusy = false;
            }
            initlst.ItemsSource = InitData;
        }


        /// <summary>
        /// Searchs the by kw.
        /// </summary>
        /// <returns>The by kw.</returns>
        /// <param name="newTextValue">New text value.</param>
        /// <param name="saveres">If set to <c>true</c> saveres.</param>
        /// <param name="fromgps">If set to <c>true</c> fromgps.</param>
        private async Task<bool> SearchByKw(string newTextValue = null, bool saveres = false, bool fromgps = false)
        {
            // Returns true only when the API answers with status code 200. A cancelled call,
            // another status or any other exception gives false. With saveres the results are
            // merged into the initial list instead of shown as results.
            try
            {
                Console.WriteLine("begin searching");
                // Only the newest search should finish, so any earlier request is cancelled before
                // a fresh token is made for this one.
                if (_token != null && !_token.IsCancellationRequested)
                {
                    _token.Cancel();
                }
                _token = new CancellationTokenSource();
                Console.WriteLine("show loading");
                icload.IsRunning = true;
                Console.WriteLine("begin api hit");
                // A normal search shows the result list. A saveres search keeps the initial list
                // visible, since its results only add a group to it.
                if (!saveres)
                {
                    lst.IsVisible = true;
                    initlst.IsVisible = false;
                }
                else
                {
                    lst.IsVisible = false;
                    initlst.IsVisible = true;
                }
                IsSearchingBusy = true;
                var req = await _api.HotelSearchByKeyword(new
                {
                    keyword = newTextValue,
                    checkin = GlobalQuery.Checkin,
                    checkout = GlobalQuery.Checkout,
                    room = GlobalQuery.Room,
                    adult = GlobalQuery.Adult,
                    child = GlobalQuery.Child
                },
                                                          Constants.Authorization,
                                                          _token.Token);
                icload.IsRunning = false;
                IsSearchingBusy = false;
                Console.WriteLine("res ok");
                // Any status other than 200 returns false and leaves the lists as they are.
                if (req.status.code == 200)
                {
                    if (!saveres)
                    {
                        lst.ItemsSource = req.details.Items;
                        // The not-found view appears only when the result list is both empty and
                        // visible.
                        notfoundv.IsVisible = (req.details.Items.Count < 1 && lst.IsVisible);
                    }
                    else
                    {
                        if (InitData != null && req.details.Items != null && req.details.Items.Count > 0)
                        {
                            Console.WriteLine("nearby for init");
                            var i = new InitListGroup();
                            // Only items with Type 1 go into the nearby group, and at most the
                            // first five of them.
                            i.AddRange(req.details.Items.Where(c => c.Type == 1).Take(5));
                            i.Header = "Terdekat";
                            // The merge works on a copy, so InitData itself never gains the nearby
                            // group and the next SetInitlist rebuilds the list without it.
                            var _InitData = InitData.ToList();
                            // Where the group goes depends on how many groups there are. With
                            // [recent, popular] (count 2) it goes between them at index 1. With
                            // only [popular] it goes first. With three groups it replaces whatever
                            // sits at index 1.
                            if(_InitData.Count == 3)
                            {
                                _InitData[1] = i;
                            }
                            else if(_InitData.Count == 2)
                            {
                                _InitData.Insert(1, i);
                            }
                            else
                            {
                                _InitData.Insert(0, i);
                            }
                            // The nearby group is also stored on HotelSearchPage so that class can
                            // read it.
                            HotelSearchPage.NearbyItems = i;
                            if (!IsSearchingBusy)
                            {
                                initlst.ItemsSource = _InitData;
                            }
                            Console.WriteLine("nearby for init ok: count = " + _InitData.Count);
                        }
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch
            {
                // Cancellation is handled above, so this branch covers other failures. An alert is
                // shown only for user-visible searches, and background saveres lookups fail
                // silently.
                icload.IsRunning = false;
                IsSearchingBusy = false;
                if (!saveres)
                {
                    await DisplayAlert("PERHATIAN", "Terjadi kesalahan dalam pencarian.", "OK");
                }
                return false;
            }
        }

        /// <summary>
        /// Handles tapped event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event data.</param>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            RequestLocation();
        }

        /// <summary>
        /// Requests the location.
        /// </summary>
        /// <param name="saveresult">If set to <c>true</c> saveresult.</param>
        private async void RequestLocation(bool saveresult = false)
        {
            // Permission is checked first and only requested when not yet granted. For the "plt"
            // role an explanation is shown before the system prompt.
            var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            if (status != PermissionStatus.Granted)
            {
                if (Constants.Me.Role.Equals("plt"))
                {
                    await Application.Current.MainPage.DisplayAlert("Akses Lokasi", "Aplikasi Membutuhkan Izin lokasi untuk mereferensikan anda ke pengguna lain.", "OK");
                }
                status = await Xamarin.Essentials.Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            }
            if (status == PermissionStatus.Granted)
            {
                try
                {
                    var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));

                    if (location != null)
                    {
                        // GetAddressDetail is async void and is not awaited, so this method
                        // returns before the search finishes.
                        GetAddressDetail(location, saveresult);
                    }
                }
                catch (FeatureNotSupportedException fnsEx)
                {
                    await DisplayAlert("PERHATIAN", "Tidak dapat mengakses lokasi Anda, perangkat yang Anda gunakan tidak mendukung.", "OK");
                }
                catch (FeatureNotEnabledException fneEx)
                {
                    // A disabled location service is only handled for the "plt" role. Other users
                    // get no message.
                    if(!Constants.Me.Role.Equals("plt"))
                    {
                        return;
                    }
                    var res = await DisplayAlert("PERHATIAN", "Mohon Aktifkan GPS Anda. Ini berguna untuk mereferensikan anda ke pengguna lain", "Aktifkan", "Batal");
                    if (res)
                    {
                        try
                        {
                            var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
                            if (location != null)
                            {
                                GetAddressDetail(location, saveresult);
                            }
                        }
                        catch
                        {
                            // If the second attempt fails, the platform service is asked to switch
                            // GPS on and the whole flow restarts. The restart uses the default
                            // saveresult of false.
                            DependencyService.Get<IlocationProviderService>().TurnOnGps();
                            RequestLocation();
                        }
                    }
                }
                catch (PermissionException pEx)
                {
                    await DisplayAlert("PERHATIAN", "Tidak dapat mengakses lokasi Anda, mohon izinkan permintaan akses lokasi.", "OK");
                }
                catch (Exception ex)
                {
                    await DisplayAlert("PERHATIAN", "Terjadi kesalahan dalam mengakses lokasi.", "OK");
                }
            }
            else if (status != PermissionStatus.Unknown)
            {
                if (Device.RuntimePlatform == Device.iOS || Constants.Me.Role.Equals("plt"))
                {
                    var res = await DisplayAlert("PERHATIAN", "Gagal mengakses lokasi. Mohon aktifkan GPS Anda", "Aktifkan", "Batal");
                    if (res)
                    {
                        try
                        {
                            var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));

                            if (location != null)
                            {
                                // On this path the coordinates are only stored in Preferences, and
                                // no search is run.
                                Preferences.Set("location_lat", location.Latitude);
                                Preferences.Set("location_lng", location.Longitude);
                            }
                        }
                        catch
                        {
                            DependencyService.Get<IlocationProviderService>().TurnOnGps();
                            RequestLocation();
                        }
                    }
                }
                else
                {
                    if (!Constants.Me.Role.Equals("plt"))
                    {
                        return;
                    }
                    await DisplayAlert("PERHATIAN", "Gagal mengakses lokasi.", "OK");
                }
            }
        }


        /// <summary>
        /// Gets the address detail.
        /// </summary>
        /// <param name="location">Location.</param>
        /// <param name="saveres">If set to <c>true</c> saveres.</param>
        private async void GetAddressDetail(Location location, bool saveres = false)
        {
            // Background (saveres) lookups don't lock the entry or show the spinner.
            if (!saveres)
            {
                icload.IsRunning = true;
                txtfi.IsEnabled = false;
            }
            try
            {
                var placemarks = await Geocoding.GetPlacemarksAsync(location);

                if (placemarks != null)
                {
                    var m = placemarks.ToList();
                    if (m != null)
                    {
                        if (m != null && m.Count > 0)
                        {
                            // The first placemark's locality is lowercased, administrative words
                            // are removed and Jakarta districts are folded into one city. For
                            // example, "Jakarta Selatan" becomes "jakarta", and "Kabupaten Bogor"
                            // becomes " bogor", which the Trim below turns into "bogor".
                            var c = m.First().Locality.ToLower().Replace("kabupaten", "").Replace("kecamatan", "").Replace("jakarta barat", "jakarta").Replace("jakarta selatan", "jakarta").Replace("jakarta timur", "jakarta").Replace("jakarta utara", "jakarta").Replace("jakarta pusat", "jakarta");
                            await SearchByKw(c.Trim(), saveres, true);
                            if (saveres)
                            {
                                // A saveres lookup returns here because it never locked the entry
                                // or started the spinner.
                                return;
                            }
                            icload.IsRunning = false;
                            txtfi.IsEnabled = true;
                            // The flag is raised only while the text is blanked, so the resulting
                            // TextChanged returns early and the location results stay on screen.
                            allowtxtempty = true;
                            txtfi.Text = "";
                            allowtxtempty = false;
                        }
                        else
                        {
                            icload.IsRunning = false;
                            txtfi.IsEnabled = true;
                        }
                    }
                }
                else
                {
                    icload.IsRunning = false;
                    txtfi.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                icload.IsRunning = false;
                txtfi.IsEnabled = true;
            }
        }

        /// <summary>
        /// Lsts the item selected.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event data.</param>
        private async void lst_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // A null SelectedItem, as raised when a selection is cleared, is ignored.
            var item = e.SelectedItem as HotelSearchItem;
            if (item != null)
            {
                // Once a result has been delivered, further taps do nothing, so the completion
                // source is never set twice.
                if (_task.Task.IsCompleted)
                {
                    return;
                }
                // History is saved only while the search-result list is showing, so picks made
                // from the initial list are not added again.
                if (lst.IsVisible)
                {
                    SaveHistory(item);
                }
                // Type 91 items open a detail page instead of returning a result. The task stays
                // pending, so the caller keeps waiting.
                if(item.Type == 91)
                {
                    await this.Navigation.PushAsync(new HotelDetailPage(item, GlobalQuery));
                    return;
                }
                // The result is set before the page is popped, so the awaiting caller gets the
                // item as the page closes.
                _task.SetResult(item);
                Application.Current.MainPage.Navigation.PopAsync();
            }
        }


        /// <summary>
        /// Saves history.
        /// </summary>
        /// <param name="item">Item.</param>
        private void SaveHistory(HotelSearchItem item)
        {
            // History holds at most five items, newest first. Two items count as the same when
            // their code and id strings joined together are equal.
            List<HotelSearchItem> his = null;
            if (Preferences.ContainsKey("historyhotel"))
            {
                his = JsonConvert.DeserializeObject<List<HotelSearchItem>>(Preferences.Get("historyhotel", ""));
                // If the item is already present, the list is rewritten unchanged, and the
                // existing entry keeps its position.
                if (!his.Any(x => x.code + x.id == item.code + item.id))
                {
                    his.Insert(0, item);
                    // Example: five stored items plus a new one makes six, so the last and oldest
                    // entry is dropped to get back to five.
                    if (his.Count > 5)
                    {
                        his.RemoveAt(his.Count - 1);
                    }
                }
            }
            else
            {
                his = new List<HotelSearchItem>();
                his.Add(item);
            }
            Preferences.Set("historyhotel", JsonConvert.SerializeObject(his));
        }

        /// <summary>
        /// Handles button clicked event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event data.</param>
        private void Button_Clicked(object sender, EventArgs e)
        {
            // The close button returns null to the caller and pops the page, but only if nothing
            // was returned yet.
            if (!_task.Task.IsCompleted)
            {
                _task.SetResult(null);
                Application.Current.MainPage.Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Handles back button pressed event.
        /// </summary>
        /// <returns><c>true</c>, if back button pressed was handled, <c>false</c> otherwise.</returns>
        protected override bool OnBackButtonPressed()
        {
            // Back navigation also returns null to a waiting caller. The base implementation still
            // handles the navigation itself.
            if (!_task.Task.IsCompleted)
            {
                _task.SetResult(null);
            }
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Handles tapped event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event data.</param>
        async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            // Removal happens only after the user confirms, and it clears the whole history at
            // once.
            var rs = await DisplayAlert("Konfirmasi Hapus","Hapus semua pencarian terakhir?","Ya","Tidak");

            if(rs)
            {
                Preferences.Remove("historyhotel");
                // The initial list is rebuilt so the recent-searches group disappears straight
                // away.
                SetInitlist();
            }
        }

        /// <summary>
        /// Handles tapped event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event data.</param>
        private void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            // Blanking the text fires TextChanged, which stops the timer and goes back to the
            // initial list.
            txtfi.Text = "";
        }
    }

}
