/*
 * Runs the free-user registration screen: the form fields are bound properties, and the register
 * command checks them in order and asks for confirmation before calling the registration endpoint.
 * DoRegister packs the fields and device details into a key/value request and posts it through the
 * Refit client. When the server reports a limit, the user picks a member whose referral replaces
 * the entered one, and the request is sent again. A 403 opens an OTP dialog whose callback resends
 * the request with the code. A response with an access token stores the login and opens the
 * dashboard.
 */
using Acr.UserDialogs;
using TordaVia.Models.APIModels.Login;
using TordaVia.Models.APIModels.SubAgent;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Views;
using TordaVia.Views.Help;
using TordaVia.Views.SubAgent;
using Newtonsoft.Json;
using Plugin.FirebasePushNotification;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Refit;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TordaVia.ViewModels.SubAgent
{
    public class FreeUserRegPageViewModel : BindableBase
    {
        /// <summary>
        /// Used for every validation alert, the yes/no confirmation and the error messages in
        /// DoRegister and DoLogin.
        /// </summary>
        IPageDialogService _dialogService { get; }
        /// <summary>
        /// Built once in the constructor from Constants.API_ENDPOINT and reused by every DoRegister
        /// call, including the referral and OTP retries.
        /// </summary>
        IGrassAPI _api;
        INavigationService _navigationService { get; set; }


        /// <summary>
        /// All start as null, which is why each check in OnRegister tests IsNullOrEmpty before
        /// reading Length.
        /// </summary>
        string _fullName, _username, _email, _telephone, _password, _refferal;
        DateTime _birth;
        DelegateCommand _onRegister;
        List<string> _genderList = new List<string> { "Laki-Laki", "Perempuan" };
        /// <summary>
        /// -1 means no entry of GenderList is selected yet.
        /// </summary>
        int _genderIndex = -1;


        public FreeUserRegPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
        }

        public string RegFullName
        {
            get => _fullName;
            set
            {
                SetProperty(ref _fullName, value);
            }
        }
        public string RegUsername
        {
            get => _username;
            set
            {
                SetProperty(ref _username, value);
            }
        }
        public string RegEmail
        {
            get => _email;
            set
            {
                SetProperty(ref _email, value);
            }
        }
        public string RegTelephone
        {
            get => _telephone;
            set
            {
                SetProperty(ref _telephone, value);
            }
        }
        public DateTime RegBirthday
        {
            get => _birth;
            set
            {
                SetProperty(ref _birth, value);
            }
        }

        public string RegPassword
        {
            get => _password;
            set
            {
                SetProperty(ref _password, value);
            }
        }

        public string RegRefferal
        {
            get => _refferal;
            set
            {
                SetProperty(ref _refferal, value);
            }
        }

        public List<string> GenderList
        {
            get => _genderList;
            set
            {
                SetProperty(ref _genderList, value);
            }
        }

        public int GenderIndex
        {
            get => _genderIndex;
            set
            {
                SetProperty(ref _genderIndex, value);
            }
        }

        /// <summary>
        /// Built on first access and cached, so bindings always get the same command. The checks
        /// run in a fixed order and the first failure shows its alert and stops. For example, a
        /// telephone of "12345" has length 5 and fails the minimum of 6. A referral of "ABCD" has
        /// length 4 and fails the minimum of 5.
        /// </summary>
        public DelegateCommand OnRegister =>
            _onRegister ?? (_onRegister = new DelegateCommand(async () =>
            {
                if (string.IsNullOrEmpty(RegEmail) || (!IsVaildEmail(RegEmail)))
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Mohon isi email yang valid", "OK");
                    return;
                }

                if (string.IsNullOrEmpty(RegTelephone) || RegTelephone.Length < 6)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Mohon isi nomor telepon (min 6 karakter)", "OK");
                    return;
                }

                if (string.IsNullOrEmpty(RegPassword) || !IsValidPassword(RegPassword))
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Mohon isi password sesuai petunjuk.", "OK");
                    return;
                }
                if (string.IsNullOrEmpty(RegRefferal)  || RegRefferal.Length < 5)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Mohon isi refferal yang valid", "OK");
                    return;
                }

                // The password is lowercased before the comparison, so any mix of upper and lower
                // case of this literal is also rejected.
                if (RegPassword.ToLower().Equals("mansap19#?"))
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", "Mohon gunakan password yang lain yang lebih aman.", "OK");
                    return;
                }

                // DoRegister is async void, so the command does not wait for it. Its failures are
                // handled inside its own try/catch.
                if (await _dialogService.DisplayAlertAsync("REGISTRASI", "Pastikan data yang Anda masukan sudah benar, pastikan juga nomor telepon yang Anda masukan aktif. Lanjutkan pendaftaran?", "Ya", "Tidak"))
                    DoRegister(null);

            }));

        /// <summary>
        /// Re-entered from two places: after a member is chosen (with no OTP) and from
        /// OnRegOtpEntered (with the entered code). Each call rebuilds the request from the current
        /// property values.
        /// </summary>
        private async void DoRegister(string otp = null)
        {
            var req = new
            {
                email = RegTelephone,
                username = RegEmail,
                name = RegEmail,
                password_confirm = RegEmail,
                app = "login",
                app_ver = Constants.AppVersion,
                device_model = DeviceInfo.Manufacturer + " - " + DeviceInfo.Model,
                device_os = DeviceInfo.VersionString ?? "",
                password = RegPassword,
                refferal = RegRefferal,
                device_platform = (DeviceInfo.Platform.ToString() ?? "").ToLower(),
                device_id = DependencyService.Get<ILocalFileProvider>().DeviceId() ?? "",
            };
            // Serializing the anonymous object and reading it back gives a mutable dictionary with
            // the same keys. That lets "otp" be added only when a code exists, so first attempts
            // carry no otp key at all.
            var newReq = JsonConvert.DeserializeObject<Dictionary<string, object>>(JsonConvert.SerializeObject(req));
            if (!string.IsNullOrEmpty(otp))
            {
                newReq.Add("otp", otp);
            }

            try
            {
                // The loading overlay stays up until the API call returns. The fixed 600 ms delay
                // runs before the request is sent.
                UserDialogs.Instance.ShowLoading("Mendaftar...");
                await Task.Delay(600);
                var resp = await _api.RegisterFree(newReq);

                UserDialogs.Instance.HideLoading();

                // On any non-200 code the first element of Status.Message is read, so that list
                // must hold at least one entry here.
                if (resp.Status.Code != 200)
                {
                    // This message check comes before the 403 check. A 403 whose first message
                    // contains this phrase opens the member chooser instead of the OTP dialog.
                    if (resp.Status.Message[0].Contains("mencapai limit"))
                    {
                        var page = new HeatmapMemberPage();
                        var chooseMemberResult = await page.Choose();
                        if (chooseMemberResult != null)
                        {
                            // Setting the property also notifies the bound field. The retry sends
                            // the new referral without an OTP. If the chooser returns null,
                            // registration simply ends.
                            this.RegRefferal = chooseMemberResult.Referral;
                            this.DoRegister();
                        }
                        return;

                    }
                    else if (resp.Status.Code == 403)
                    {
                        // kena OTP
                        var otpCustomDialog = new OtpDialogView();
                        otpCustomDialog.SetMessage(null, "Registrasi memerlukan OTP, silahkan masukan disini.");
                        // Each 403 creates a new dialog and subscribes this handler, and the
                        // handler resends the request with the code the user typed.
                        otpCustomDialog.OtpCallback += OnRegOtpEntered;
                        otpCustomDialog.Show(false);
                        // The countdown is driven by the server time and the expiry value returned
                        // in the OTP details.
                        otpCustomDialog.StartCountdown(resp.Details.Otp.TimeServer, resp.Details.Otp.Expired);
                        return;
                    }
                    await _dialogService.DisplayAlertAsync("KESALAHAN", resp.Status.Message[0] ?? "", "OK");
                    return;
                }

                // Success requires both a token object and a non-empty access token. A 200 without
                // one shows the server message and returns to the previous page instead.
                if (resp.Details.Token != null && !string.IsNullOrEmpty(resp.Details.Token.AccessToken))
                {
                    Constants.SaveLogin(resp);

                    // The leading slash makes Prism replace the whole navigation stack, so back
                    // navigation cannot return to the registration form.
                    await _navigationService.NavigateAsync($"/NavigationPage/DashboardTabbed");
                }
                else
                {
                    await _dialogService.DisplayAlertAsync("REGISTRASI", resp.Status.Message[0] ?? "", "OK");
                    await _navigationService.GoBackAsync();
                }
            }
            catch (Refit.ApiException ex)
            {
                // Reached when Refit throws for a non-success HTTP status. The raw response body
                // is shown as the error text.
                DependencyService.Get<IMessage>().Hide();
                await _dialogService.DisplayAlertAsync("KESALAHAN", ex.Content ?? "", "OK");
            }
            catch (Exception ex)
            {
                // Any other failure, such as a network error or a null member in the response, is
                // shown by its exception message.
                DependencyService.Get<IMessage>().Hide();
                await _dialogService.DisplayAlertAsync("KESALAHAN", ex.Message ?? "", "OK");
            }
        }
        private void OnRegOtpEntered(object sender, OtpDialogView.OtpCallbackArgs e)
        {
            // An empty code does not trigger a new registration request.
            if (string.IsNullOrEmpty(e.Otp))
                return;

            this.DoRegister(e.Otp);
        }

        /// <summary>
        /// Fetches an access token first, then logs in with it as a Bearer header. On success the
        /// password is saved along with the response, and the dashboard replaces the navigation
        /// stack.
        /// </summary>
        private async void DoLogin(string regUsername, string regPassword)
        {
            DependencyService.Get<IMessage>().Show("Masuk...");
            var api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            var token = await api.GetToken();

            var req = new UserLogin
            {
                Username = regUsername,
                Password = regPassword,
                GrantType = GrantTypes.Login,
            };
            req.DeviceId = DependencyService.Get<ILocalFileProvider>().DeviceId();

            var resp = await api.Login(req, "Bearer " + token.Details.Token.AccessToken);
            DependencyService.Get<IMessage>().Hide();

            if (resp.Status.Code == 200)
            {
                Constants.SaveLogin(resp, regPassword);
                await _navigationService.NavigateAsync($"/NavigationPage/DashboardTabbed");
            }
            else
            {
                await _dialogService.DisplayAlertAsync("Gagal masuk", "Gagal untuk masuk, silahkan login manual. " + resp.Status.Message[0], "Kembali");
                await _navigationService.GoBackAsync();
            }
        }

        bool IsVaildEmail(string email)
        {
            return Regex.IsMatch(email, @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z", RegexOptions.IgnoreCase);
        }


        bool IsValidPassword(string input)
        {
            return true;
        }
    }
}
