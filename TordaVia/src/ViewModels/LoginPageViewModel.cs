/*
 * Runs the phone-number login screen. LaunchHomeCommand checks the phone and password fields,
 * builds a UserLogin request with the device id and, when known, the last location, posts it
 * through a Refit client and branches on the status code inside the response body. A 200 goes to
 * OnSuccessLogin, which stores the login and moves to the dashboard. A 401, 402 or 403 opens an
 * OTP input page whose result re-enters the same success path, and any other code shows the
 * server's first message. The location is read once, two seconds after navigation to the page, so
 * a login sent before then carries no coordinates.
 */
using System;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Net.Http;
using TordaVia.Services.API;
using Prism.Services;
using System.Linq;
using TordaVia.Services;
using TordaVia.Utils;
using Xamarin.Forms;
using TordaVia.Views;
using TordaVia.Views.Dashboard;
using TordaVia.Models.APIModels.Login;
using Refit;
using Xamarin.Essentials;
using Location = Xamarin.Essentials.Location;
using TordaVia.Models.Dashboard;

namespace TordaVia.ViewModels
{
    public class LoginPageViewModel : BindableBase, INavigatedAware
    {
        private DelegateCommand _launchHome;
        private INavigationService _navigationService;
        private readonly IPageDialogService _dialogService;
        private DelegateCommand _guestAction;
        private DelegateCommand _registerAction;
        private bool _isOtpOptionShow;
        private bool _isOtpInputShow;
        private ObservableCollection<OtpLoginOption> _otpOptions;
        /// <summary>
        /// Starts as an empty string rather than null, so the Length check in LaunchHomeCommand can
        /// run and rejects a login until a phone number is bound in.
        /// </summary>
        private string _useridField = "";
        /// <summary>
        /// Starts non-empty, so the password Length check in LaunchHomeCommand passes until the
        /// bound field is cleared.
        /// </summary>
        private string _userPassField = "xx";
        private bool _isBusy;
        private bool _isForceUsernameChange;
        /// <summary>
        /// No initializer, so this is null until set. Its value is sent as the Otp of every login
        /// request.
        /// </summary>
        private string _newUsername;
        private string _forceUsernameMsg = "";
        private DelegateCommand _changeUsernameSubmit;
        private DelegateCommand _changeUsernameClose;

        /// <summary>
        /// Checks the when-in-use location permission, asks once if it is not granted, and then
        /// reads a medium-accuracy fix into CurLocation. It is async void, so callers cannot await
        /// it. Every exception from the location read is caught and ignored, which leaves
        /// CurLocation unchanged (null if it was never set).
        /// </summary>
        async void RequestLocation()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            if (status != PermissionStatus.Granted)
            {
                var result = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                // Only a Granted answer promotes the status. A denied or restricted answer skips
                // the location read entirely.
                if (result == PermissionStatus.Granted)
                {
                    status = PermissionStatus.Granted;
                }
            }

            if (status == PermissionStatus.Granted)
            {
                try
                {
                    var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Medium));

                    // A null fix keeps whatever location was stored before.
                    if (location != null)
                    {
                        CurLocation = location;
                    }
                }
                catch (FeatureNotSupportedException)
                {
                }
                catch (FeatureNotEnabledException)
                {
                }
                catch (PermissionException)
                {
                }
                catch (Exception)
                {
                }

            }
        }

        /// <summary>
        /// Both services are injected by Prism. Toast is resolved separately through the Xamarin
        /// DependencyService.
        /// </summary>
        public LoginPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;


            Toast = DependencyService.Get<IMessage>();
        }

        public IMessage Toast { get; private set; }

        /// <summary>
        /// Created lazily on first read and then reused, so every binding shares one command
        /// instance.
        /// </summary>
        public DelegateCommand LaunchHome => _launchHome ?? (_launchHome = new DelegateCommand(LaunchHomeCommand));

        /// <summary>
        /// Runs the whole login round trip. It is async void, so ChangeUsernameSubmitExecuted
        /// starts it without waiting for it.
        /// </summary>
        async void LaunchHomeCommand()
        {
            System.Console.WriteLine("LOGIN WITH " + UserIdField);

            // An empty phone or password stops here with an alert, before IsBusy is set or any
            // request is built.
            if (UserIdField.Length < 1)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Mohon isi Nomor Telepon Anda", "OK");
                return;
            }
            if (UserPassField.Length < 1)
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Mohon isi Password", "OK");
                return;
            }

            try
            {
                // Every path below clears IsBusy again: the normal end, the OTP branch and each
                // catch block.
                IsBusy = true;

                var grassAPI = RestService.For<IGrassAPI>(Services.Constants.API_ENDPOINT);
                var grassVerifyAPI = RestService.For<IGrassAPI>("https://backoffice.example/webservice/api");

                // Username and Password go out blank, and the member is identified by phone. Otp
                // carries NewUsername, which is null or empty unless ChangeUsernameSubmit set a
                // code.
                var userLogin = new UserLogin
                {
                    MemberPhone = UserIdField.ToString(),
                    Username = "",
                    Password = "",
                    GrantType = GrantTypes.Login,
                    Otp = NewUsername
                };

                // Coordinates are added only if RequestLocation has already stored a fix.
                if (CurLocation != null)
                {
                    userLogin.Latitude = CurLocation.Latitude.ToString();
                    userLogin.Longitude = CurLocation.Longitude.ToString();
                }

                userLogin.DeviceId = DependencyService.Get<ILocalFileProvider>().DeviceId();

                System.Console.WriteLine("LOGIN REQ: " + JsonConvert.SerializeObject(userLogin));

                // Success and failure are read from Status.Code in the body. A non-success HTTP
                // response is raised by Refit as an ApiException and lands in the first catch
                // block.
                LoginModel resLogin = await grassAPI.Login(userLogin, "Bearer ");

                // A 200 means the member is logged in. A 401, 402 or 403 sends the member through
                // OTP entry. Any other code is treated as a failure.
                if (resLogin.Status.Code == 200)
                {
                    await OnSuccessLogin(resLogin);
                }
                else
                if (resLogin.Status.Code == 401 || resLogin.Status.Code == 403 || resLogin.Status.Code == 402)
                {
                    // Open awaits the OTP page and returns a LoginModel or null. A 200 result
                    // takes the same success path, a 400 shows its first message, and a null
                    // result or any other code ends without an alert.
                    var ret = await new OtpInputPage().Open(resLogin, UserIdField, "");
                    await Task.Delay(100);
                    IsBusy = false;

                    if (ret != null)
                    {
                        if (ret.Status.Code == 200)
                        {
                            await OnSuccessLogin(ret);
                        }
                        else
                        {
                            if (ret.Status.Code == 400)
                            {
                                await _dialogService.DisplayAlertAsync("KESALAHAN", ret.Status.Message[0], "TUTUP");
                            }
                        }
                    }
                }
                else
                {
                    // Clears the OTP state on failure, so a stale code is not sent with the next
                    // attempt.
                    IsForceUsernameChange = false;
                    NewUsername = "";

                    System.Console.WriteLine($"LOGIN GAGAL: {resLogin.Status.Code}, {resLogin.Status.Message[0]}");

                    // A message containing "update" gets a two-button alert. DisplayAlertAsync
                    // returns true for the accept button and false for the cancel button, so false
                    // means the second button was pressed and the app store opens.
                    if (resLogin.Status.Message[0].Contains("update"))
                    {
                        if (!await _dialogService.DisplayAlertAsync("KESALAHAN", resLogin.Status.Message[0], "TUTUP", "UPDATE"))
                        {
                            DependencyService.Get<ILocalFileProvider>().OpenAppStore();
                        }
                    }
                    else
                    {
                        await _dialogService.DisplayAlertAsync("KESALAHAN", resLogin.Status.Message[0], "TUTUP");
                    }
                }

                // Reached only when no exception was thrown.
                IsBusy = false;
            }
            catch (ApiException ex)
            {
                // there was an error making the API call

                Utils.Utils.SendErrReport(ex);

                
                // Each handler sends an error report where one is shown, hides any toast and
                // clears IsBusy before alerting. For an ApiException, the response content itself
                // becomes the alert text.
                DependencyService.Get<IMessage>().Hide();
                System.Console.WriteLine("API ERROR: " + ex.Content);
                IsBusy = false;
                await _dialogService.DisplayAlertAsync("KESALAHAN", ex.Content, "OK");

            }
            catch (TaskCanceledException)
            {
                // the API timed out
                IsBusy = false;
                // An HttpClient timeout surfaces as TaskCanceledException, so this handler covers
                // requests that timed out.
                DependencyService.Get<IMessage>().Hide();
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
            }
            catch (HttpRequestException ex)
            {

                // kalau connection ke server bermasalah
                Utils.Utils.SendErrReport(ex);

                IsBusy = false;
                DependencyService.Get<IMessage>().Hide();
                System.Console.WriteLine("HTTP ERROR: " + ex.Message);

                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. "+ex.Message, "OK");

            }

            catch (System.Net.WebException webEx)
            {

                // kalau connection ke server bermasalah
                Utils.Utils.SendErrReport(webEx);
                
                IsBusy = false;
                DependencyService.Get<IMessage>().Hide();
                System.Console.WriteLine("HTTP ERROR: " + webEx.Message);

                await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke Internet. " + webEx.Message, "OK");

            }
            catch (Exception ex)
            {
                IsBusy = false;
                DependencyService.Get<IMessage>().Hide();
                // The SSL text is matched case-insensitively. A null message makes the ?? yield
                // false and falls through to the generic alert.
                if (ex.Message?.ToLower().Contains("the ssl") ?? false)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
                } else
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Terjadi kesalahan tak terduga. " + ex.Message, "OK");
                }
            }
        }

        /// <summary>
        /// Finishes a successful login. It reads Details.User, so a 200 response must carry both.
        /// The method stores the session, flags a first login, stamps the refresh time and
        /// navigates to the dashboard.
        /// </summary>
        async private Task OnSuccessLogin(LoginModel resLogin)
        {
            // An Upgrade string longer than five characters sets Point to 1000002; anything else,
            // including null or empty, sets it to 0. For example, "abc" gives 0 and "abcdef" gives
            // 1000002.
            resLogin.Details.User.Point = resLogin.Details.Upgrade != null && resLogin.Details.Upgrade.Length > 5 ? 1000002 : 0;

            IsForceUsernameChange = false;
            NewUsername = "";

            System.Console.WriteLine($"LOGIN RESPONSE: {resLogin.Status.Code}, user={resLogin.Details.User.Name}");
            // Saves the response together with the password typed on this screen.
            Services.Constants.SaveLogin(resLogin, UserPassField);
            App.IsFirstLogin = true;

            // Stored as DateTime.Now.ToString(), which is culture-formatted, so anything reading
            // "lastrefresh" must parse it the same way.
            Preferences.Set("lastrefresh", DateTime.Now.ToString());

            try
            {
                // The leading "/" makes Prism rebuild the stack as NavigationPage/DashboardTabbed,
                // so the login page is not left underneath.
                await _navigationService.NavigateAsync("/NavigationPage/DashboardTabbed");

            }
            catch (Exception)
            {
                // If Prism navigation throws, DashboardTabbed is pushed directly through the
                // static navigation held by LoginPage.
                await LoginPage.thisnavigation.PushAsync(new DashboardTabbed());
            }
        }


        public DelegateCommand GuestModeAction => _guestAction ?? (_guestAction = new DelegateCommand(OnGuestModeActionExecuted));

        /// <summary>
        /// Pushes GuestHome on the current main page's Navigation instead of going through Prism,
        /// and passes it the navigation service.
        /// </summary>
        private async void OnGuestModeActionExecuted()
        {
            await Application.Current.MainPage.Navigation.PushAsync(new GuestHome(_navigationService));
        }

        public DelegateCommand RegisterAction => _registerAction ?? (_registerAction = new DelegateCommand(OnRegisterActionExecuted));

        private async void OnRegisterActionExecuted()
        {
            // Relative navigation, so the registration page is pushed on top of the login page.
            await _navigationService.NavigateAsync("FreeUserRegPage");
        }

        /// <summary>
        /// These setters raise PropertyChanged on every assignment, even when the value is
        /// unchanged, unlike the SetProperty-based properties below.
        /// </summary>
        public bool IsOtpOptionShow
        {
            get => _isOtpOptionShow;
            set
            {
                _isOtpOptionShow = value;
                OnPropertyChanged("IsOtpOptionShow");
            }
        }
        public bool IsOtpInputShow
        {
            get => _isOtpInputShow;
            set
            {
                _isOtpInputShow = value;
                OnPropertyChanged("IsOtpInputShow");
            }
        }
        public ObservableCollection<OtpLoginOption> OtpOptions
        {
            get => _otpOptions;
            set
            {
                _otpOptions = value;
                OnPropertyChanged("OtpOptions");
            }
        }
        public string UserIdField
        {
            get => _useridField;
            set => SetProperty(ref _useridField, value);
        }
        public string UserPassField
        {
            get => _userPassField;
            set => SetProperty(ref _userPassField, value);
        }

        /// <summary>
        /// Set during a login call so the view can show progress.
        /// </summary>
        public bool IsBusy { get => _isBusy; set { SetProperty(ref _isBusy, value); } }
        public bool IsForceUsernameChange { get => _isForceUsernameChange; set { SetProperty(ref _isForceUsernameChange, value); } }
        public string ForceUsernameMsg { get => _forceUsernameMsg; set { SetProperty(ref _forceUsernameMsg, value); } }
        public string NewUsername { get => _newUsername; set { SetProperty(ref _newUsername, value); } }
        public DelegateCommand ChangeUsernameSubmit => _changeUsernameSubmit ?? (_changeUsernameSubmit = new DelegateCommand(ChangeUsernameSubmitExecuted));

        /// <summary>
        /// Treats NewUsername as an OTP code and retries the login with it. The regex is
        /// unanchored, so any text that contains six consecutive digits passes: "a123456b" passes
        /// and "12345" fails.
        /// </summary>
        private async void ChangeUsernameSubmitExecuted()
        {
            // Turns an empty string into null, so the single null check below covers both cases.
            if (string.IsNullOrEmpty(NewUsername)) NewUsername = null;

            if (NewUsername != null && new Regex(@"\d{6}").IsMatch(NewUsername))
            {

                // Not awaited, because LaunchHomeCommand is async void. Its own alerts report the
                // outcome.
                LaunchHomeCommand();
            } else
            {
                await _dialogService.DisplayAlertAsync("KESALAHAN", "Masukan kode OTP dengan benar", "OK");
            }
        }

        public DelegateCommand ChangeUsernameClose => _changeUsernameClose ?? (_changeUsernameClose = new DelegateCommand(ChangeUsernameCloseExecuted));

        /// <summary>
        /// Written only by RequestLocation. It is read when building the login request.
        /// </summary>
        public Location CurLocation { get; private set; }

        /// <summary>
        /// Dismisses the OTP prompt and discards any code that was typed.
        /// </summary>
        private async void ChangeUsernameCloseExecuted()
        {
            IsForceUsernameChange = false;
            NewUsername = "";
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
           
            // Fires once per navigation to the page, so the location permission and fix are
            // requested again on each visit.
            Device.StartTimer(TimeSpan.FromSeconds(2), () =>
            {
                RequestLocation();
                return false; // True = Repeat again, False = Stop the timer
            });
        }
    }
}
