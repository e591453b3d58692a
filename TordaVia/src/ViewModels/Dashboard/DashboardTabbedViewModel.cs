/*
 * Starts and manages the dashboard session. The constructor uses the stored "lastrefresh" time to
 * choose between renewing the session with RefreshToken and calling FetchHomeSettings directly. It
 * then sets a display resource, the analytics user id and the push topics. After a successful
 * refresh, RefreshToken saves the login and, unless asked only to refresh, calls
 * FetchHomeSettings, which loads home settings, applies a required or optional action and shows
 * campaign popups. Popups for other pages come from OnPageExposed, which depends on
 * BindNavigationEvent hooking the app page events and on OnPageDisposed recording the page that
 * left. OnNavigatedTo schedules RequestLocation, whose results go to SendMyLocation and the static
 * GlobalLocation.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using TordaVia.Models.APIModels.Login;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Utils;
using TordaVia.Views;
using TordaVia.Views.Help;
using Prism.Mvvm;
using System.Collections.Generic;
using Xamarin.Forms;
using Plugin.FirebasePushNotification;
using System.Windows.Input;
using TordaVia.Models;
using Prism.Commands;
using Microsoft.AppCenter;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Location = Xamarin.Essentials.Location;
using Page = Xamarin.Forms.Page;
using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup.Pages;
using Prism.Unity;
using TordaVia.Views.Dashboard;
using TordaVia.Models.Dashboard;
using System.Net;
using System.Net.Http;
using Refit;

namespace TordaVia.ViewModels.Dashboard
{
    /// <summary>
    /// Prism view model for the dashboard tabbed page. It implements INavigatedAware only so that
    /// arriving at the page can start the location request. Most of its work is started from the
    /// constructor by methods that are async void and are not awaited.
    /// </summary>
    public class DashboardTabbedViewModel : BindableBase, INavigatedAware
    {
        private readonly IPageDialogService _dialogService;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Callback type for the function that SetGetNewsFunction registers and FetchHomeSettings
        /// invokes once, two seconds after it starts.
        /// </summary>
        public delegate void GetLatestNews();
        /// <summary>
        /// Holds the most recently constructed instance. Each new dashboard view model replaces it.
        /// </summary>
        public static DashboardTabbedViewModel thisvm;
        

        /// <summary>
        /// The page that most recently disappeared, as recorded by OnPageDisposed. OnPageExposed
        /// does nothing while this is null. When it is set, OnPageExposed checks whether this page
        /// is still on the navigation stack to tell a forward move from a pop.
        /// </summary>
        Page lastpage;
        /// <summary>
        /// Startup dialog entries from the latest "notif_app" response. OnPageExposed matches their
        /// Page key against the page that appeared.
        /// </summary>
        List<HomeStartupDialogMsg> currentContent;  
        /// <summary>
        /// Navigation target received through the "launching" message. After a successful refresh,
        /// RefreshToken navigates to it and then sets it to null.
        /// </summary>
        string WhantToLaunch;
        GetLatestNews FuncGetLatestNews;
       
        public DashboardTabbedViewModel(IPageDialogService dialogService, INavigationService navigationService)
        {
            // The session is renewed when 24 hours or more have passed since the last refresh. For
            // example, a last refresh 25 hours ago gives a TotalHours of 25, so RefreshToken runs.
            // A gap of 3 hours enables internet access and loads the home settings directly. A
            // missing key also leads to RefreshToken, and so does a stored value that cannot be
            // parsed, because the parse throws into the catch below.
            if (Preferences.ContainsKey("lastrefresh"))
            {
                try
                {
                    // The value was written by RefreshToken with the current culture's
                    // DateTime.ToString. If the key holds no value, Parse receives the empty
                    // default and throws.
                    DateTime lastrefresh = DateTime.Parse(Preferences.Get("lastrefresh", ""));
                    var diff = DateTime.Now - lastrefresh;
                    Console.WriteLine($"LAST REFRESH: {lastrefresh}--Now: {DateTime.Now}--DIFF: " + diff.TotalHours.ToString());
                    if (diff.TotalHours >= 24)
                    {
                        // Neither RefreshToken nor FetchHomeSettings is awaited, so the
                        // constructor carries on while they wait on the network.
                        RefreshToken();
                    }
                    else
                    {
                        App.AllowConnectInternet = true;
                        FetchHomeSettings();
                    }
                }
                catch
                {
                    RefreshToken();
                }
            }
            else
            {
                RefreshToken();
            }
            _dialogService = dialogService;
            _navigationService = navigationService;
            thisvm = this;
            // Listens for "launching" messages that carry a string argument. A later message
            // overwrites an earlier one.
            MessagingCenter.Subscribe<Xamarin.Forms.Application, string>(this, "launching", (sender, arg) => {
                WhantToLaunch = arg;
            });


            // Random.Next(0, 300) returns a value from 0 to 299, so this branch runs on about one
            // construction in 300. The feedback popup opens one second later, and returning false
            // makes the timer fire only once.
            if (new Random().Next(0, 300) == 1)
            {
                Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                {
                    _navigationService.NavigateAsync("FeedbackFormPop");
                    return false;
                });
            }
            // Without a user config, ShowNp is true for every role except "sub". With a config,
            // ShowNp follows IsNrcShow. RefreshToken repeats the same rule after it saves a new
            // login.
            if (Constants.UserCfg == null)
                App.Current.Resources["ShowNp"] = !Constants.Me.Role.Equals("sub");
            else
                App.Current.Resources["ShowNp"] = Constants.UserCfg.IsNrcShow;
            // Falls back to an empty user id when the username is null.
            AppCenter.SetUserId(Constants.Me.Username ?? "");
            // Runs on the main thread. Every user is subscribed to "member" and to "id" followed
            // by their Id. Role "sub" is added to "subres", and any other role is added to
            // "master" and to a topic named after the role. For example, role "plt" with Id 7 is
            // subscribed to member, id7, master and plt.
            Device.BeginInvokeOnMainThread(() =>
            {
                CrossFirebasePushNotification.Current.Subscribe("member");
                CrossFirebasePushNotification.Current.Subscribe("id" + Constants.Me.Id);
                CrossFirebasePushNotification.Current.Subscribe(Constants.Me.Role.Equals("sub") ? "subres" : "master");
                if (!Constants.Me.Role.Equals("sub"))
                {
                    CrossFirebasePushNotification.Current.Subscribe(Constants.Me.Role);
                }
            });
            // Resets the two registration preferences each time the dashboard is constructed.
            Preferences.Set("force_reg", false);
            Preferences.Set("reff_user", "");
        }

        /// <summary>
        /// Requests the home settings using the current authorization and the stored refresh token
        /// code, which is null when there is no user config. Only a 200 status is acted on.
        /// Required actions are checked first, and optional actions are considered only when no
        /// required action is set. Every exception is caught and only logged.
        /// </summary>
        async void FetchHomeSettings()
        {
            
            var api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            // Pending notification handling starts before the request and runs on its own timer,
            // so it does not wait for this response.
            ShowPendigNotif(api);
            Device.StartTimer(TimeSpan.FromSeconds(2), () =>
            {
                // Fires once, two seconds from now. If SetGetNewsFunction was never called,
                // nothing runs.
                FuncGetLatestNews?.Invoke();
                return false;
            });
            try {

                LoginModel res = await api.GetHome(Constants.Authorization, Constants.UserCfg?.Refreshtoken?.Code);
              
                if (res.Status.Code == 200)
                {
                    if(res.Details.Airline != null)
                        App.NikRequiredForThisAirline = string.Join("|",res.Details.Airline.Nik);
                    
                    App.ShareChannelBanner = res.Details.ShareChanelhome;

                    // The banner URL is kept only while its show flag is true; otherwise the value
                    // is set to null.
                    App.IndosatComBanner = res.Details.IndosatComCfg.show ?  res.Details.IndosatComCfg.url_image : null;
                    Console.WriteLine("ssharec: " + res.Details.ShareChanelhome?.ToString());
                   
                    if (!string.IsNullOrEmpty(res.Details.HomeActionRequired.User))
                    {
                        // "set_pin" shows a mandatory alert and then the PIN setup. If setup
                        // returns false, FetchHomeSettings runs again from the start, including
                        // the request and the timers above. The alert therefore repeats until a
                        // PIN is set or the server stops asking for one.
                        if (res.Details.HomeActionRequired.User == "set_pin")
                        {
                            await Task.Delay(100);
                            await App.Current.MainPage.DisplayAlert("PERINGATAN", "Anda diwajibkan menyetel PIN untuk keperluan transaksi.", "ATUR PIN");
                            var setRes = await PinDialogView.DoSetupPin();
                            Console.WriteLine("--- result: " + setRes.ToString());
                            if (!setRes)
                            {
                                FetchHomeSettings(); return;
                            }
                        }
                        else if (res.Details.HomeActionRequired.User == "refresh_token")
                        {
                            // Passing refreshonly = true makes RefreshToken renew the session
                            // without calling FetchHomeSettings again.
                            RefreshToken(true);
                            return;
                        }
                    }
                    else if (!string.IsNullOrEmpty(res.Details.HomeActionOptional.User))
                    {
                        if(res.Details.HomeActionOptional.User == "update_app")
                        {
                            // DisplayAlertAsync returns true for the accept button, so only
                            // "UPDATE" opens the store. "NANTI" just closes the dialog.
                            if (await _dialogService.DisplayAlertAsync("UPDATE TERSEDIA",
                                "SAP BRABEVIO tersedia versi terbaru, yuk update aplikasinya.",
                                "UPDATE", "NANTI"))
                            {
                                DependencyService.Get<ILocalFileProvider>().OpenAppStore();
                            }
                            
                        }
                        else if (res.Details.HomeActionOptional.User == "notif_app")
                        {
                            // Each entry is keyed by Page. Entries for "$home" are shown now, and
                            // all entries are kept for OnPageExposed to match later pages.
                            var allowedContents = res.Details.HomeActionOptional.Content;
                            // Only while a debugger is attached, a fixed extra entry for the page
                            // key "pelnisummarypage" is appended to the list.
                            if (Debugger.IsAttached)
                            {
                                allowedContents.Add(new HomeStartupDialogMsg
                                {
                                    BtnAction = null,
                                    BtnLabel = "PAHAM",
                                    Image = "https://i.postimg.cc/gcKb4fH7/0729bae0-cfd2-4ece-a3ba-7967bb37ff4d-1.png",
                                    Page = "pelnisummarypage"
                                });
                            }
                            // Stores the list and attaches the page appear and disappear handlers
                            // that show popups for the other keys.
                            BindNavigationEvent(allowedContents);
                            IEnumerable<HomeStartupDialogMsg> currcontent = allowedContents.Where(x => x.Page == "$home");
                            // Popups stack, so the last one pushed is on top. Pushing in reverse
                            // puts the first "$home" entry on top. For example, with entries A and
                            // B, B is pushed first and A second, so A is seen first.
                            foreach (var item in currcontent.Reverse().ToList())
                            {
                                await PopupNavigation.Instance.PushAsync(new TordaVia.Views.CampaignDialog(item.Image, item.BtnLabel, item.BtnAction)); 
                            }
                            
                        }
                    }
                }
            } catch(Exception w)
            {
                Console.WriteLine("err:" + w.Message);
            }
        }

        /// <summary>
        /// Acts only when pending notification data has "page" equal to "News". A one-second timer
        /// repeats while TabHomePage.Thiz is null. Once the home tab exists, the timer fetches the
        /// news item named by "id" and, on status 200, pushes its reading page. The pending data is
        /// cleared as soon as the request returns. If the request throws, the data stays set and
        /// the exception is swallowed.
        /// </summary>
        async void ShowPendigNotif(IGrassAPI api)
        {
            if(App.PendingNotifData != null)
                if (App.PendingNotifData.ContainsKey("page"))
                {
                    var type = App.PendingNotifData["page"]?.ToString() ?? "";
                    if (type == "News")
                    {
                        Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                        {
                            if (TabHomePage.Thiz != null)
                            {
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    try
                                    {
                                        NewsSingleDataModel res = await api.GetDetailNews(App.PendingNotifData["id"]?.ToString() ?? "", Constants.Authorization);
                                        App.PendingNotifData = null;
                                        if (res.Status.Code == 200)
                                        {
                                            Console.WriteLine("BERITA:: " + res.Details.News.Title);
                                            await App.Current.MainPage.Navigation.PushAsync(new NewsReadPage(res.Details.News));
                                        }
                                    }
                                    catch (Exception e)
                                    {

                                    }
                                });
                                // Returning false stops the polling once the home tab exists,
                                // whatever the request later returns. Returning true below keeps
                                // polling every second.
                                return false; ;

                            }
                            return true;
                        });
                    }
                }
            

        }

        /// <summary>
        /// Each read returns a new Command. The command waits 600 ms and then inspects the stack as
        /// it is at that moment. If no DashboardTabbed page remains, it detaches the handlers added
        /// by BindNavigationEvent.
        /// </summary>
        public ICommand OnDisposed
        {
            get
            {
                return new Command(async (c) =>
                {
                    await Task.Delay(600);
                    if (!App.Current.MainPage.Navigation.NavigationStack.Any(x => x.GetType().Name == nameof(DashboardTabbed)))
                    {
                        App.Current.PageDisappearing -= OnPageDisposed;
                        App.Current.PageAppearing -= OnPageExposed;
                    }
                });
            }
        }

        /// <summary>
        /// Replaces the stored popup entries and adds both page event handlers on the application.
        /// </summary>
        void BindNavigationEvent(List<HomeStartupDialogMsg> contents)
        {
            currentContent = contents;
            App.Current.PageDisappearing += OnPageDisposed;
            App.Current.PageAppearing += OnPageExposed;
        }

        /// <summary>
        /// Runs one second after any page appears, on the main thread. The key is the lowercase
        /// type name of the appearing page. It gets the prefix "after:" when the last disappeared
        /// page is no longer on the stack, meaning it was popped. For example, pushing page X over
        /// the dashboard keeps the dashboard on the stack, so X is matched as "x". Popping X back
        /// to the dashboard matches "after:dashboardtabbed".
        /// </summary>
        void OnPageExposed(object sender, Page e)
        {
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    string page = e.GetType().Name.ToLower();
                    Console.WriteLine(e.GetType().Name + " >>--BUKA:  " + string.Join("/", App.Current.MainPage.Navigation.NavigationStack.Select(x => x.GetType().Name)) + " $ " + (lastpage == null ? "" : lastpage.GetType().Name));
                    // The lastpage value read here is the one current when the timer fires, so a
                    // page that disappeared during the one-second delay counts too.
                    if (lastpage == null)
                        return;
                    page = (App.Current.MainPage.Navigation.NavigationStack.Contains(lastpage) ? "" : "after:") + page;
                    Console.WriteLine("----- NAV: " + page);
                    var mydata = currentContent.Where(x => x.Page == page);
                    if (mydata != null)
                    {
                        // Popups are shown only when the page that left and the page that appeared
                        // have different types. A page of the same type reappearing shows nothing.
                        if (lastpage != null && lastpage.GetType().Name != e.GetType().Name )
                        {
                            foreach (var item in mydata)
                            {
                                await PopupNavigation.Instance.PushAsync(new TordaVia.Views.CampaignDialog(item.Image, item.BtnLabel, item.BtnAction));
                            }
                        }
                    }


                });


                return false;
            });
            
        }

        /// <summary>
        /// Records each page as it disappears, for OnPageExposed's stack check.
        /// </summary>
        void OnPageDisposed(object sender, Page e)
        {
            lastpage = e;
        }

       

        /// <summary>
        /// Replaces any previously registered news callback.
        /// </summary>
        public void SetGetNewsFunction(GetLatestNews func)
        {
            FuncGetLatestNews = func;
        }

        /// <summary>
        /// Static, so it is shared by every instance. Only the GPS retry paths in RequestLocation
        /// set it. RefreshToken resends it after a successful refresh.
        /// </summary>
        static Location _globalLoc;

        public static Location GlobalLocation
        {
            get
            {
                return _globalLoc;
            }
            set
            {
                _globalLoc = value;
            }
        }
        
       
        /// <summary>
        /// Checks the when-in-use location permission. If it is not granted, role "plt" first sees
        /// an explanation, and then the permission is requested. When granted, a medium-accuracy
        /// fix is sent to the server. This first path does not store the fix in preferences or in
        /// GlobalLocation; only the retry paths below do that.
        /// </summary>
        async void RequestLocation()
        {
            await Task.Delay(1);
            var status = await Xamarin.Essentials.Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            if (status != PermissionStatus.Granted)
            {
                if (Constants.Me.Role.Equals("plt"))
                    await App.Current.MainPage.DisplayAlert("Akses Lokasi", "Aplikasi Membutuhkan Izin lokasi untuk mereferensikan anda ke pengguna lain.", "OK");
                status = await Xamarin.Essentials.Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            }
            if (status == PermissionStatus.Granted)
            {
                
                try
                {
                    Location location = await Xamarin.Essentials.Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
                    if (location != null)
                    {
                        SendMyLocation(location);
                    }
                }
                catch (FeatureNotSupportedException fnsEx)
                {
                    // Handle not supported on device exception
                    await _dialogService.DisplayAlertAsync("PERHATIAN", "Tidak dapat mengakses lokasi Anda, perangkat yang Anda gunakan tidak mendukung.", "OK");
                }
                catch (FeatureNotEnabledException fneEx)
                {
                    // Location services are off. Only role "plt" is prompted. On "Aktifkan", the
                    // fix is retried, sent and stored. If the retry throws, the platform service
                    // is asked to turn on GPS and the whole method runs again from the permission
                    // check.
                    if (!Constants.Me.Role.Equals("plt"))
                        return;
                    if (await _dialogService.DisplayAlertAsync("PERHATIAN", "Mohon Aktifkan GPS Anda. Ini berguna untuk mereferensikan anda ke pengguna lain", "Aktifkan", "Batal"))
                    {  try{
                            Location location = await Xamarin.Essentials.Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
                            if (location != null)
                            {
                                SendMyLocation(location);
                                Preferences.Set("location_lat", location.Latitude); ;
                                Preferences.Set("location_lng", location.Longitude); ;
                                GlobalLocation = location;
                            }
                    }
                        catch {
                            DependencyService.Get<IlocationProviderService>().TurnOnGps();
                            RequestLocation();
                        }
                    }
                }
                catch (PermissionException pEx)
                {
                    // Handle permission exception
                    await _dialogService.DisplayAlertAsync("PERHATIAN", "Tidak dapat mengakses lokasi Anda, mohon izinkan permintaan akses lokasi.", "OK");
                }
                catch (Exception ex)
                {
                    // Unable to get location
                    await _dialogService.DisplayAlertAsync("PERHATIAN", "Terjadi kesalahan dalam mengakses lokasi.", "OK");
                }
            }
            else if (status != PermissionStatus.Unknown)
            {
                
                // On iOS, or for role "plt", the user is offered to enable GPS and a fix is
                // retried. This path stores the coordinates but does not send them. If the retry
                // fails, GPS is requested and the method restarts.
                if (Device.RuntimePlatform == Device.iOS || Constants.Me.Role.Equals("plt"))
                {
                    if(await _dialogService.DisplayAlertAsync("PERHATIAN", "Gagal mengakses lokasi. Mohon aktifkan GPS Anda", "Aktifkan", "Batal"))
                    {
                        try
                        {
                            Location location = await Xamarin.Essentials.Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));
                            if (location != null)
                            {
                                Preferences.Set("location_lat", location.Latitude); ;
                                Preferences.Set("location_lng", location.Longitude); ;
                                GlobalLocation = location;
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
                        return;
                    await _dialogService.DisplayAlertAsync("PERHATIAN", "Gagal mengakses lokasi.", "OK");
                }    
            }
        }

        /// <summary>
        /// Skipped while a refresh is running. After a successful refresh, RefreshToken resends
        /// GlobalLocation, which covers only a fix that was stored there. Any request failure is
        /// swallowed.
        /// </summary>
        async void SendMyLocation(Location location)
        {
            if (App.IsRefreshTokenRunning)
            {
                return;
            }
            
            try
            {
                // ToString uses the current culture, which may write a comma as the decimal
                // separator. Replacing "," with "." makes -6,2 into "-6.2".
                var updateLocation = new LocationModel(Constants.ClientId, (location.Latitude.ToString() ?? "").Replace(",", "."), (location.Longitude.ToString() ?? "").Replace(",", "."));

                var api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
                await api.UpdateLocation(updateLocation, Constants.Authorization);

            }
            catch (Exception e)
            {

            }
        }


        /// <summary>
        /// Sets App.IsRefreshTokenRunning first, and every exit path below clears it again. On a
        /// first login, when refreshonly is false, no request is made and the home settings load
        /// directly. Otherwise a refresh-token grant is sent behind a loading indicator. Success
        /// saves the login and runs the follow-up steps, and each failure type gets its own
        /// handling below.
        /// </summary>
        async void RefreshToken(bool refreshonly = false)
        {
            App.IsRefreshTokenRunning = true;
            if (App.IsFirstLogin && !refreshonly)
            {
                App.IsRefreshTokenRunning = false;
                FetchHomeSettings();
                return;
            }
            await Task.Delay(1000);
            UserDialogs.Instance.ShowLoading("Memuat...");
            try
            {
                
                var api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
                // The body carries the stored refresh token, the install id as NotifID (an empty
                // string when that id is null) and the device id, which is set just after.
                UserLogin send = new UserLogin()
                {
                    GrantType = GrantTypes.RefreshToken,
                    RefreshToken = Constants.RefreshToken,
                    NotifID = (await AppCenter.GetInstallIdAsync())?.ToString() ?? ""
                };
                UserLogin data = send;
				data.DeviceId = DependencyService.Get<ILocalFileProvider>().DeviceId();
                Console.WriteLine("REQ: " + data.GrantType);
                var loginres = await api.RefreshToken(data, Constants.Authorization);

                if (loginres.Status.Code == 200)
                {
                    App.IsRefreshTokenRunning = false;
                    // Point becomes 1000002 when the Upgrade text is longer than five characters
                    // and 0 otherwise. For example, "abc" gives 0, and a null Upgrade also gives
                    // 0.
                    loginres.Details.User.Point = (loginres.Details.Upgrade ?? "").Length > 5 ? 1000002 : 0;
                    Console.WriteLine("AKU: " + loginres.Status.Message[0]);
                    // The login is saved before the steps below, which read values from Constants.
                    Constants.SaveLogin(loginres);
                    if(!refreshonly)
                        FetchHomeSettings();
                    
                    App.AllowConnectInternet = true;
                    
                    // A target that arrived through the "launching" message is navigated to once
                    // and then cleared.
                    if (!string.IsNullOrEmpty(WhantToLaunch))
                    {
                        await _navigationService.NavigateAsync(WhantToLaunch);
                        WhantToLaunch = null;
                    }
                    if (Constants.UserCfg == null)
                        App.Current.Resources["ShowNp"] = !Constants.Me.Role.Equals("sub");
                    else
                        App.Current.Resources["ShowNp"] = Constants.UserCfg.IsNrcShow;

                    // Saves the timestamp that the constructor's 24-hour check parses back.
                    Preferences.Set("lastrefresh", DateTime.Now.ToString() ?? "");
                    if(GlobalLocation != null)
                    {
                        SendMyLocation(GlobalLocation);
                    }
                    try
                    {
                        var x = 0;
                        // Maps the deposit total to a level from 0 to 6. For example, 9,500,000
                        // meets the 8,000,000 threshold and gets 4. Exactly 20,000,000 is not
                        // greater than 20,000,000, so it gets 5.
                        if (loginres.Details.User.DepositTotal > 20000000)
                        {
                            x = 6;
                        }
                        else if (loginres.Details.User.DepositTotal >= 10000000)
                        {
                            x = 5;
                        }
                        else if (loginres.Details.User.DepositTotal >= 8000000)
                        {
                            x = 4;
                        }
                        else if (loginres.Details.User.DepositTotal >= 5000000)
                        {
                            x = 3;
                        }
                        else if (loginres.Details.User.DepositTotal >= 3000000)
                        {
                            x = 2;
                        }
                        else if (loginres.Details.User.DepositTotal >= 1000000)
                        {
                            x = 1;
                        }
                        else
                        {
                            x = 0;
                        }
                        var p = new CustomProperties();
                        // Gender 0 is sent as "m" and any other value as "f". A null province,
                        // city or type is passed on as null.
                        p.Set("userProvince", loginres.Details.User.Address.Province?.ToLower()).Set("userDepLvl", x).Set("userCity", loginres.Details.User.Address.City?.ToLower()).Set("userType", loginres.Details.User.Type?.ToLower()).Set("userUsername", loginres.Details.User.Username).Set("userGender", loginres.Details.User.Gender == 0 ? "m" : "f");
                        AppCenter.SetCustomProperties(p);
                        // Success is also sent through the error report as a marker exception.
                        // Failure wraps the original exception as its inner exception.
                        Utils.Utils.SendErrReport(new Exception("SET CUSTOM PROPS OK"));

                    }
                    catch (Exception r)
                    {
                        Utils.Utils.SendErrReport(new Exception("GAGAL SET CUSTOM PROPS ", r));
                    }
                    UserDialogs.Instance.HideLoading();
                }
                else
                {
                    App.IsRefreshTokenRunning = false;
                    UserDialogs.Instance.HideLoading();
                    
                    // For a message containing "update", the accept button is "TUTUP" and the
                    // cancel button is "UPDATE". A false result means "UPDATE" was tapped, which
                    // opens the store.
                    if (loginres.Status.Message[0].Contains("update"))
                    {
                        if (!await _dialogService.DisplayAlertAsync("KESALAHAN", loginres.Status.Message[0] ?? "", "TUTUP","UPDATE"))
                        {
                            DependencyService.Get<ILocalFileProvider>().OpenAppStore();
                        }
                    }
                    else
                    {
                        await _dialogService.DisplayAlertAsync("KESALAHAN", loginres.Status.Message[0] ?? "", "TUTUP");
                    }
                    // For messages containing "update" or "terdaftar", the app pushes the login
                    // page and then removes the dashboard tabbed page from the stack.
                    if (loginres.Status.Message[0].Contains("update") || loginres.Status.Message[0].Contains("terdaftar"))
                    {
                        await App.Current.MainPage.Navigation.PushAsync(new LoginPage());
                        if(DashboardTabbed.GlobalTabbedPage != null)
                            App.Current.MainPage.Navigation.RemovePage(DashboardTabbed.GlobalTabbedPage);
                    }
                }

            }
            catch (Refit.ApiException e)
            {
                App.IsRefreshTokenRunning = false;
                UserDialogs.Instance.HideLoading();
                Utils.Utils.SendErrReport(e);
                bool unreadable = false;
                try
                {


                    // Tries to read the error body as a login response. Any exception in this
                    // block, including an unreadable body, sets unreadable.
                    var loginres = e.GetContentAs<LoginModel>();
                    await _dialogService.DisplayAlertAsync("KESALAHAN", " " + loginres.Status.Message[0], "OK");
                    // A 400 code in the body clears the stored login and sends the user back to
                    // the login page.
                    if (loginres.Status.Code == 400)
                    {
                        Constants.ClearLogin();
                        await App.Current.MainPage.Navigation.PushAsync(new LoginPage());
                        if (DashboardTabbed.GlobalTabbedPage != null)
                            App.Current.MainPage.Navigation.RemovePage(DashboardTabbed.GlobalTabbedPage);
                    }
                }
                catch { unreadable = true; }
                // Only an unreadable body that comes with an HTTP 404 ends the session. In that
                // case the stored login is cleared, and the login page is pushed only if no page
                // titled "Login" is already on the stack. The dashboard page is removed only if it
                // is still on the stack.
                if (unreadable && e.StatusCode == HttpStatusCode.NotFound)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Sesi berakhir, silahkan login ulang", "OK");
                    Constants.ClearLogin();
                    var r = App.Current.MainPage.Navigation.NavigationStack;
                    if (r != null)
                    {
                        if (!r.ToList().Any(x => x.Title == "Login"))
                            await App.Current.MainPage.Navigation.PushAsync(new LoginPage());
                    }
                    if (DashboardTabbed.GlobalTabbedPage != null)
                    {
                        if (App.Current.MainPage.Navigation.NavigationStack.ToList().Contains(DashboardTabbed.GlobalTabbedPage))
                            App.Current.MainPage.Navigation.RemovePage(DashboardTabbed.GlobalTabbedPage);
                    }
                    return;
                }
            }
            catch (HttpRequestException e)
            {
                App.IsRefreshTokenRunning = false;
                UserDialogs.Instance.HideLoading();
                // Network failure: the alert includes the exception message, and the exception is
                // reported.
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + e.Message, "OK");
                Utils.Utils.SendErrReport(e);
            }
            catch (WebException e)
            {
                App.IsRefreshTokenRunning = false;
                UserDialogs.Instance.HideLoading();
                // A message containing "the ssl", compared case-insensitively, gets the connection
                // alert and no report. Any other message gets the generic alert followed by a
                // report.
                if (e.Message?.ToLower().Contains("the ssl") ?? false)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
                    return;
                }

                await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga, error code:" + e.Message, "OK");
                Utils.Utils.SendErrReport(e);
            }
            catch (TaskCanceledException e)
            {
                // A cancelled request, such as an HTTP timeout, resets the flag and hides the
                // loading, and shows nothing.
                App.IsRefreshTokenRunning = false;
                UserDialogs.Instance.HideLoading();
            }
            catch (Exception e)
            {
                App.IsRefreshTokenRunning = false;
                UserDialogs.Instance.HideLoading();
                // Other exceptions show an alert only in the "the ssl" case. All the rest close
                // silently, without a report.
                if (e.Message?.ToLower().Contains("the ssl") ?? false)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
                    return;
                }
            }
        }

        /// <summary>
        /// Nothing to do when leaving; the method exists only to satisfy INavigatedAware.
        /// </summary>
        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Every navigation to this view model schedules one location request, two seconds later.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            Device.StartTimer(TimeSpan.FromSeconds(2), () =>
           {
               RequestLocation();
               return false;
           });
        }
    }
}
