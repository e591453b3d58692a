/*
 * Drives a login verification page whose layout and next request depend on the status code the
 * server returns. Open shows the page and returns a task that finishes when the flow ends. Codes
 * 401, 402 and 403 select which input area is visible. DoPost sends the user's input and feeds
 * each reply back through SetStatusCode, StartCountdown or OnSuccessLogin. The statusCode field
 * carries the current step between these calls.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using TordaVia.Models.APIModels.Login;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Views.Dashboard;
using Refit;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtpInputPage : ContentPage
    {
        /// <summary>
        /// Created anew by each Open call; it is completed once, by whichever of success, code 400,
        /// the back button or leaving the page comes first.
        /// </summary>
        TaskCompletionSource<LoginModel> _source;

        private string _phone;
        private LoginModel _obj;
        private string _token;
        private IGrassAPI _api;

        /// <summary>
        /// Decides which request branch DoPost takes; it is overwritten by every server reply and
        /// by the resend handler.
        /// </summary>
        private long statusCode;
        /// <summary>
        /// Ends a running countdown on its next one-second tick when set to false, either on expiry
        /// or in OnDisappearing.
        /// </summary>
        private bool isTimerRunning;

        /// <summary>
        /// Holds the last non-null option list from a reply; DoPost reads the checked entry and the
        /// resend handler offers the names.
        /// </summary>
        System.Collections.Generic.List<OtpLoginOption> OtpOptions;

        public OtpInputPage()
        {
            InitializeComponent();

            Title = "Verifikasi";

            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);

            // Fills and submits the code only while the code entry is visible; a message with no
            // six-digit run is ignored.
            MessagingCenter.Subscribe<string>(this, "ReceivedOTP", (message) =>
            {
                // Takes the first run of six digits, so "kode 123456 rahasia" yields "123456";
                // with no match Value is empty.
                string val = Regex.Match(message, @"(\d{6})").Value;

                Console.WriteLine("sms: " + message);

                if (!string.IsNullOrEmpty(val) && otpinput.IsVisible)
                {
                    this.otpinput.Text = val ?? "";
                    // Not awaited, so the handler returns while the request is still running; via
                    // stays null.
                    DoPost();
                }
            });

            contactusbtn.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = OnContactusCmd
            });

        }

        /// <summary>
        /// Each read of the getter builds a new Command; the constructor reads it once for the tap
        /// gesture.
        /// </summary>
        public ICommand OnContactusCmd {
            get
            {
                return new Command(async () => {

                    // Returns the chosen label, or the cancel text or null; neither matches a
                    // case, so nothing happens.
                    var act = await DisplayActionSheet("Hubungi Melalui", "Batal", null, "Telepon", "WhatsApp");
                    switch (act)
                    {
                        case "Telepon":
                            try
                            {
                                PhoneDialer.Open("080000000000");
                            }
                            catch (Exception ex)
                            {

                                await DisplayAlert("ERROR", "Tidak bisa melakukan telepon. " + ex.Message, "OK");
                            }
                            break;
                        case "WhatsApp":
                            try
                            {
                                // Failures to launch are reported through the alert below rather
                                // than rethrown.
                                await Launcher.TryOpenAsync(new Uri("https://api.whatsapp.com/send?phone=6280000000000"));
                            }
                            catch (Exception ex)
                            {

                                await DisplayAlert("ERROR", "Tidak bisa melakukan. " + ex.Message, "OK");
                            }
                            break;
                    }
                });
            }
        }

        /// <summary>
        /// Pushes this page on LoginPage.thisnavigation before filling its labels, then returns the
        /// pending task for the caller to await.
        /// </summary>
        public Task<LoginModel> Open(LoginModel obj, string phone, string token)
        {
            _source = new TaskCompletionSource<LoginModel>();

            LoginPage.thisnavigation.PushAsync(this);
            _phone = phone;
            _obj = obj;
            _token = token;
            statusCode = obj.Status.Code;

            this.memphpne.Text = phone;
            this.smsg.Text = obj.Status.Message[0];
            SetStatusCode(obj);

            // Only a 401 reply fills the option radios, and only a 403 reply starts the resend
            // countdown.
            if(obj.Status.Code == 401)
            {
                BindableLayout.SetItemsSource(radioarea, obj.Details.Options);
            }else if(obj.Status.Code == 403)
            {
                StartCountdown(obj);
            }

            if(obj.Details != null && obj.Details.Options != null)
            {
                OtpOptions = obj.Details.Options;
            }

            return _source.Task;
        }

        void StartCountdown(LoginModel obj)
        {
            DependencyService.Get<ILocalFileProvider>().StartListenSMSOtp();

            // Offset between server and device clocks, so each tick estimates server time from the
            // device clock.
            TimeSpan diff = obj.Details.Otp.TimeServer - DateTime.Now;

            resendbtn.Opacity = 0.4;
            isTimerRunning = true;
            Device.StartTimer(TimeSpan.FromSeconds(1), () => {

                // Example: server 10:00:00 while the device reads 09:59:50 gives a 10 s offset; at
                // device time 10:00:20 this estimates 10:00:30, and an expiry of 10:02:00 shows
                // "(01:30)".
                var tm = DateTime.Now + diff;

                TimeSpan counter = obj.Details.Otp.Expired - tm;

                var ct = "(" + counter.Minutes.ToString("D2") + ":" + counter.Seconds.ToString("D2") + ")";

                Console.WriteLine(ct);

                timr.Text = ct;

                // Full opacity doubles as the flag that lets the resend tap send a request.
                if (tm >= obj.Details.Otp.Expired)
                {
                    resendbtn.Opacity = 1;
                    timr.Text = "";
                    isTimerRunning = false;
                }
                // Returning false stops Device.StartTimer from firing again.
                return isTimerRunning;
            });
        }

        /// <summary>
        /// Callers do not await it, so the alert below may appear after the caller's code has moved
        /// on.
        /// </summary>
        private async void SetStatusCode(LoginModel status)
        {
            // Each of 401, 402 and 403 shows exactly one input area; other codes hide all three.
            optionsarea.IsVisible = status.Status.Code == 401;

            otpinput.IsVisible = status.Status.Code == 403;
            resendview.IsVisible = status.Status.Code == 403;

            loginpasarea.IsVisible = status.Status.Code == 402;

            smsg.Text = status.Status.Message[0];

            // A 400 reply ends the flow: the caller gets only the status and the page closes.
            if (status.Status.Code == 400)
            {
                if (!_source.Task.IsCompleted)
                {
                    _source.SetResult(new LoginModel() { Status = status.Status });
                }
                await Navigation.PopAsync();
            }


            if (status.IsShowPopup)
            {
                await DisplayAlert("KESALAHAN", status.Status.Message[0] ?? "", "OK");
            }
        }

        async Task OnSuccessLogin(LoginModel reslogin)
        {
            // Point becomes 1000002 when Upgrade is longer than five characters, otherwise 0; a
            // null Upgrade counts as empty.
            reslogin.Details.User.Point = (reslogin.Details.Upgrade ?? "").Length > 5 ? 1000002 : 0;

            Console.WriteLine($"LOGIN RESPONSE: {reslogin.Status.Code}, user={reslogin.Details.User.Name}");

            Constants.SaveLogin(reslogin);

            App.IsFirstLogin = true;

            if (!_source.Task.IsCompleted)
            {
                // The caller receives only a status with code 2500, not the login details that
                // SaveLogin stored.
                _source.SetResult(new LoginModel() { Status = new Models.APIModels.Login.StatusClass() { Code = 2500 } });
            }
            // The dashboard is pushed first, so it is already on the stack when the loop below
            // trims older pages.
            await Prism.PrismApplicationBase.Current.MainPage.Navigation.PushAsync(new DashboardTabbed());
            // Iterates over a copy so RemovePage does not change the stack while it is being
            // walked. Only pages titled "SAP BRABEVIO" are kept, and a page with a null Title throws
            // here.
            foreach (Xamarin.Forms.Page page in Prism.PrismApplicationBase.Current.MainPage.Navigation.NavigationStack.ToList())
            {
                if (!page.Title.Equals("SAP BRABEVIO"))
                {
                    Prism.PrismApplicationBase.Current.MainPage.Navigation.RemovePage(page);
                }
            }
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            _source.SetResult(null);
            Navigation.PopAsync();
        }

        /// <summary>
        /// Leaving the page stops SMS handling and the countdown, and completes the pending task
        /// with null if nothing else has.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<string>(this, "ReceivedOTP");

            isTimerRunning = false;

            if (!_source.Task.IsCompleted)
            {
                _source.SetResult(null);
            }
        }

        async void posbtn_Clicked(object sender, EventArgs e)
        {
            await DoPost();
        }

        async Task DoPost(string via=null)
        {
            UserDialogs.Instance.ShowLoading("Memuat...");


            // Codes 402 and 403 send the password and code fields, while 401 asks the server to
            // use the chosen delivery channel.
            if (statusCode == 402 || statusCode == 403)
            {

                try
                {
                    // The OTP field is sent only in the 403 step; username and password go along
                    // even when empty.
                    var res = await _api.Login(new UserLogin()
                    {
                        Via = via,
                        DeviceId = DependencyService.Get<ILocalFileProvider>().DeviceId(),
                        Otp = statusCode == 403 ? otpinput.Text : null,
                        GrantType = GrantTypes.Login,
                        MemberPhone = _phone,
                        Username = inpuser.Text,
                        Password = inppass.Text,
                    }, "Bearer " + _token);

                    statusCode = res.Status.Code;
                    SetStatusCode(res);


                    if (res.Status.Code == 200)
                    {
                        await OnSuccessLogin(res);
                    }
                    else if (res.Status.Code == 403)
                    {
                        StartCountdown(res);
                    }
                    else if (res.Status.Code == 401)
                    {
                        BindableLayout.SetItemsSource(radioarea, res.Details.Options);
                    }

                    if (res.Details != null && res.Details.Options != null)
                    {
                        OtpOptions = res.Details.Options;
                    }
                }
                catch (Exception ex)
                {

                    // Messages containing "the ssl" are reported as a connection problem; the
                    // early return skips the HideLoading call at the end.
                    if (ex.Message?.ToLower().Contains("the ssl") ?? false)
                    {
                        UserDialogs.Instance.HideLoading();
                        await DisplayAlert("KESALAHAN", "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
                        return;
                    }

                    await DisplayAlert("KESALAHAN", "Terjadi kesalahan tak terduga. " + ex.Message, "OK");
                }
            }
            else if (statusCode == 401)
            {
                // Starts as SMS, but a non-null list replaces it with the checked option, or with
                // null if none is checked.
                var selopt = new OtpLoginOption() { Id = "sms" };
                if (OtpOptions != null)
                {
                    selopt = OtpOptions.FirstOrDefault(x => x.IsChecked);
                }

                try
                {
                    UserLogin l = new UserLogin()
                    {
                        DeviceId = DependencyService.Get<ILocalFileProvider>().DeviceId(),
                        GrantType = GrantTypes.Login,
                        MemberPhone = _phone,
                        Via = selopt.Id

                    };

                    // Credentials are attached only when both fields are non-empty.
                    if (!string.IsNullOrEmpty(inpuser.Text) && !string.IsNullOrEmpty(inppass.Text))
                    {
                        l.Username = inpuser.Text;
                        l.Password = inppass.Text;
                    }

                    var res = await _api.Login(l, "Bearer " + _token);

                    statusCode = res.Status.Code;
                    SetStatusCode(res);


                    if (res.Status.Code == 403)
                    {
                        StartCountdown(res);
                    }
                    else if (res.Status.Code == 402)
                    {
                        await DisplayAlert("KESALAHAN", res.Status.Message[0] ?? "", "OK");
                    }
                    else if (res.Status.Code == 200)
                    {

                        await OnSuccessLogin(res);
                    }

                }
                catch (Exception ex)
                {

                    // Errors in this branch are only logged; the loading dialog is still hidden
                    // below.
                    Console.WriteLine("--- ERR: " + ex.Message);
                }
            }

            // Reached on every path except the connection-error return, which hides the dialog
            // itself.
            UserDialogs.Instance.HideLoading();
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Full opacity means the countdown has expired, or no countdown has run yet.
            if (resendbtn.Opacity >= 1)
            {
                // Defaults to SMS when OtpOptions is null or empty, which happens when no response
                // has carried options.
                string otpid = OtpOptions?.FirstOrDefault()?.Id ?? "sms";

                if (OtpOptions != null && OtpOptions.Count > 1)
                {
                    // Offers a choice only when there are two or more options; with one or none
                    // the default id is used directly.
                    var res = await this.DisplayActionSheet("Pilih Metode OTP", "Batal", null, OtpOptions.Select(xx => xx.Name).ToArray());

                    if(string.IsNullOrEmpty(res) || res == "Batal")
                    {
                        return;
                    }

                    // Matches the picked label back to its option by name, so the first option
                    // with that name wins.
                    var s = OtpOptions.FirstOrDefault(c => c.Name.Equals(res));

                    otpid = s.Id;
                    // Forcing 402 sends DoPost through the credential branch with Via set and no
                    // OTP, which asks the server to send a new code.
                    statusCode = 402;

                    await DoPost(s.Id);
                }else
                {
                    statusCode = 402;

                    await DoPost(otpid);
                }
            }else
            {
                Console.WriteLine("wait bro");
            }
        }

        /// <summary>
        /// Toggles password masking and swaps the eye icon to match the new state.
        /// </summary>
        private void ImageButton_Clicked(object sender, EventArgs eventArgs)
        {
            if (!string.IsNullOrEmpty(inppass.Text ?? "")){
                // Puts the cursor after the last character so it stays at the end when masking
                // changes.
                inppass.CursorPosition = (inppass.Text ?? "").Length;
            }

            inppass.IsPassword = !inppass.IsPassword;

            ((ImageButton)sender).Source = new FontImageSource { Color = Color.FromHex("#888"), FontFamily = "Mi", Glyph = inppass.IsPassword ? "\uf208" : "\uf209" };

        }
    }
}
