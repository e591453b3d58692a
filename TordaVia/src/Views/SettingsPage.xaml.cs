/*
 * Settings screen behind a fingerprint/FaceId toggle and buttons for changing the PIN, resetting
 * the PIN or password, and changing the phone number. Each sensitive action follows the same
 * chain: an optional PIN check in a PinDialogView, a first request that asks the server for an OTP
 * (status 403 carries the countdown data), then an OtpDialogView whose OK, CANCEL and RESEND
 * callbacks repeat the same endpoint with the OTP added. Four static flags hold server permissions
 * shared by every instance of the page and are checked before the password and phone flows start.
 * The fingerprint toggle is driven only by whether the "sec_fp" preference key exists.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TordaVia.Models.APIModels.Login;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Utils;
using TordaVia.Views.Help;
using Microsoft.AppCenter.Crashes;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Refit;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TordaVia.Views
{
    public partial class SettingsPage : ContentPage
    {
        /// <summary>
        /// Refit client built once in the constructor from Constants.API_ENDPOINT and used for
        /// every request on this page.
        /// </summary>
        IGrassAPI _api;
        /// <summary>
        /// These flags are static, so they survive between page instances; they start true, so
        /// actions are allowed until a server reply sets them false.
        /// </summary>
        public static bool CanChangePin { get; set; } = true;
        public static bool CanResetPin { get; set; } = true;
        public static bool CanResetPassword { get; set; } = true;
        public static bool CanChangePhoneNumber { get; set; } = true;

        public SettingsPage()
        {
            InitializeComponent();
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            // Runs after InitializeComponent because it writes to the imgfgp, txtfgp and fingerbtn
            // controls created there.
            InitFingerprintStatus();
        }

        void InitFingerprintStatus()
        {
            // The plugin queries are async, and the result updates controls, so the whole body
            // runs as an async lambda on the UI thread; the constructor returns before it
            // finishes.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // IsAvailableAsync(true) accepts device passcode fallback, while the availability
                // check below passes false and so reflects biometrics alone.
                bool isfingerprintpresent = await CrossFingerprint.Current.IsAvailableAsync(true);
                FingerprintAvailability availability = await CrossFingerprint.Current.GetAvailabilityAsync(false);

                AuthenticationType authn_type = await CrossFingerprint.Current.GetAuthenticationTypeAsync();


                // The label's verb flips on the presence of "sec_fp" only, not its value, so any
                // stored entry counts as enabled.
                String lbl = Preferences.ContainsKey("sec_fp") ? "Matikan" : "Aktifkan";

                // Face authentication gets its own icon and "FaceId" caption; every other type,
                // including none, falls to the fingerprint branch.
                if (authn_type == AuthenticationType.Face)
                {
                    imgfgp.Source = new FontImageSource()
                    {
                        FontFamily = "Mi",
                        Glyph = "ﱗ"
                    };
                    txtfgp.Text = lbl + " FaceId";
                }
                else
                {
                    imgfgp.Source = new FontImageSource()
                    {
                        FontFamily = "Mi",
                        Glyph = "\uF237"
                    };
                    txtfgp.Text = lbl + " Fingerprint";
                }

                // The toggle is shown only when biometrics report Available and the broader check
                // also passed; otherwise it is hidden even if the label was set.
                fingerbtn.IsVisible = isfingerprintpresent 
                    && availability == FingerprintAvailability.Available 
                    && availability != FingerprintAvailability.NoFingerprint;
            });
        }

        
        /// <summary>
        /// Fires four permission probes one after another with a null body and sets each flag to
        /// whether that reply's code is 402.
        /// </summary>
        async void GetCanChangeSettings()
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Mohon tunggu...");
            try
            {

                LoginModel r_cp = await _api.ChangePin(null, Constants.Authorization);
                LoginModel r_rp = await _api.ResetPin(null, Constants.Authorization);
                LoginModel r_rpw = await _api.ResetPassword(null, Constants.Authorization);
                LoginModel r_CPN = await _api.ChangePhoneNumber(null, Constants.Authorization);


                // Flags are assigned only after all four calls return, so an exception in any
                // call, for example the third, leaves all four flags unchanged and just hides the
                // loader.
                CanChangePin = r_cp.Status.Code == 402;
                CanResetPin = r_rp.Status.Code == 402;
                CanResetPassword = r_rpw.Status.Code == 402;
                CanChangePhoneNumber = r_CPN.Status.Code == 402;

                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
            catch (Exception)
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Probes the phone-number endpoint with no body and branches on the reply: 404 starts PIN
        /// setup, 402 goes straight to the number prompt without a PIN, 405 asks for the PIN first,
        /// anything else shows the server message.
        /// </summary>
        public async void CheckCanChangePhoneNumber()
        {
            try
            {
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Mohon tunggu...");
                LoginModel rm = await _api.ChangePhoneNumber(null, Constants.Authorization);
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                // The flag is refreshed from every reply before branching: 499 forbids, any other
                // code, including errors, re-allows.
                if (rm.Status.Code == 499)
                {
                    CanChangePhoneNumber = false;
                }
                else
                {
                    CanChangePhoneNumber = true;
                }

                if (rm.Status.Code == 404)
                {
                    // pin blm dibuat
                    await DisplayAlert("PIN Belum diatur", rm.Status.Message[0], "ATUR PIN");
                    // After setting up the PIN the flow stops; the user must tap the button again
                    // to continue.
                    await PinDialogView.DoSetupPin(null, false, true, null);
                    return;
                }
                else if (rm.Status.Code == 402) // otp sent, success
                {
                    DoChangePhoneAction(null);
                    return;
                }
                else if (rm.Status.Code == 405) // masukkan pin validasi
                {
                    PinDialogView pdv = new PinDialogView();
                    // Runs for each PIN entry; an empty PIN returns without touching the dialog,
                    // so it stays open for another try.
                    pdv.AuthCallback += async (sss, eee) => {
                        if (string.IsNullOrEmpty(eee.Pin)) return;

                        LoginModel rmp;
                        try
                        {
                            // The PIN goes in the body as pin_validation; on success the same PIN
                            // is passed on to every later phone-number request.
                            rmp = await _api.ChangePhoneNumber(new { pin_validation = eee.Pin }, Constants.Authorization);
                        }
                        catch (Exception)
                        {
                            // A failed request turns off the dialog's busy state before showing
                            // the connection alert.
                            eee.PinDialog.SetAuthStatus(false, false);
                            await DisplayAlert("ERROR", "Tidak dapat terhubung, coba lagi.", "OK");
                            return;
                        }
                        if (rmp.Status.Code == 402) // otp sent, success
                        {
                            // matikan popupotp, krn setelah callback ini status loading akan berubah u popup berikutnya
                            eee.PinDialog.SetAuthStatus(true); // matikan indikator
                            // The 600 ms pause lets the PIN dialog finish closing before the next
                            // prompt opens.
                            await Task.Delay(600);
                            DoChangePhoneAction(eee.Pin);
                            return;
                        }
                        else if (rmp.Status.Code == 405) // pin validasi salah
                        {
                            // A wrong PIN shows the server's first message inside the PIN dialog,
                            // which stays open for retry.
                            eee.PinDialog.SetAuthStatus(false, rmp.Status.Message[0]); // matikan popupotp, krn setelah callback ini status loading akan berubah u popup berikutnya
                            return;
                        }
                        else
                        {
                            eee.PinDialog.SetAuthStatus(false, false);
                            await DisplayAlert("KESALAHAN", rmp.Status.Message[0], "OK");
                        }
                    };
                    pdv.Show(false);
                    return;
                }
                else
                {
                    // error gagal terhubung dsb..
                    await DisplayAlert("KESALAHAN", rm.Status.Message[0], "OK");
                    return;
                }
            }
            catch (Exception)
            {
                // Only exceptions reach here, so they are dropped silently after the loader is
                // hidden; replies with a null Status end up here too.
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
            }
        }

        /// <summary>
        /// Change-PIN flow: ask for the old PIN, then hand it to DoSetupPin, which handles entering
        /// the new one.
        /// </summary>
        void Button_Clicked(object sender, EventArgs e)
        {
            Console.WriteLine("--- ubah pin");
            PinDialogView pdv = new PinDialogView();
            pdv.Setup("Ubah PIN", "Masukkan PIN Lama");
            pdv.AuthCallback += async (s, args) => {
                // The busy state is set before the PIN is checked, so an empty entry leaves the
                // dialog showing as busy with nothing after it.
                args.PinDialog.SetAuthStatus(true);
                await Task.Delay(500);
                if (!string.IsNullOrEmpty(args.Pin))
                {
                    await PinDialogView.DoSetupPin(args.Pin, false, false, null);
                }
            };
            pdv.Show(false);
        }

        async void Button_Clicked_1(object sender, EventArgs e)
        {
            System.Console.WriteLine("--- reset pin");
            // The result is only logged; nothing on this page changes after a reset.
            bool isOk = await PinDialogView.DoSetupPin(null, true, false, null);
            Console.WriteLine("success? " + isOk);
        }

        void Button_Clicked_2(object sender, EventArgs args)
        {
            Console.WriteLine("--- reset pwd");

            // Uses the cached static flag, which only the password flow itself or
            // GetCanChangeSettings updates.
            if (!CanResetPassword)
            {
                DisplayAlert("KESALAHAN", "Anda tidak diperkenankan mereset password. Silahakan hubungi CS", "OK");
                return;
            }

            Acr.UserDialogs.UserDialogs.Instance.Prompt(new Acr.UserDialogs.PromptConfig() {
                InputType = Acr.UserDialogs.InputType.Default, 
                Title = "Reset Password",
                Message = "Silahkan buat password baru Anda. Password min. 8 karakter dan harus mengandung huruf besar, kecil, nomor dan simbol.",
                Placeholder = "Password",
                CancelText = "Batalkan",
                OkText = "Kirim",
                OnAction = async (oo) =>
                {
                    // A cancelled prompt or an empty password ends the flow without any request.
                    if (!oo.Ok || string.IsNullOrEmpty(oo.Value))
                    {
                        return;
                    }

                    // A new OTP dialog is made for each submitted password, so its callback
                    // captures this password in oo.
                    OtpDialogView otpd = new OtpDialogView();
                    otpd.OtpCallback += async (s, e) =>
                    {
                        if(e.Type == OtpDialogView.CallbackType.OK)
                        {
                            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Memuat...");
                            try
                            {
                                // The same value is sent as password and password_confirmation,
                                // together with the OTP the user typed.
                                LoginModel r = await _api.ResetPassword(new { password = oo.Value, password_confirmation = oo.Value, otp_validate = e.Otp }, Constants.Authorization);
                                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                                if (r.Status.Code == 200)
                                {
                                    // reset pwd berhasil
                                    await DisplayAlert("Berhasil", r.Status.Message[0], "OK");
                                }
                                else if (r.Status.Code == 403) // minta OTP
                                {
                                    await DisplayAlert("KESALAHAN", r.Status.Message[0], "OK");
                                    // A 403 here means the OTP was rejected or more is needed; the
                                    // dialog is shown again with true instead of false as on first
                                    // display.
                                    otpd.Show(true);
                                }
                                else
                                {
                                    // Any other code re-allows reset, except 499, which blocks
                                    // later attempts until a later reply clears it.
                                    CanResetPassword = true;
                                    if (r.Status.Code == 499)
                                    {
                                        CanResetPassword = false;
                                    }
                                    await DisplayAlert("KESALAHAN", r.Status.Message[0], "OK");
                                }
                            }
                            catch (Exception xe)
                            {
                                Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                                // An exception whose message contains "the ssl", in any letter
                                // case, is reported as a network problem; anything else shows the
                                // raw message.
                                if (xe.Message?.ToLower().Contains("the ssl") == true)
                                {
                                    await DisplayAlert("KESALAHAN", "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
                                    return;
                                }
                                await DisplayAlert("KESALAHAN", "Terjadi kesalahan tak terduga. " + xe.Message, "OK");
                            }
                        }
                        else if (e.Type == OtpDialogView.CallbackType.CANCEL)
                        {
                            if (await DisplayAlert("Konfirmasi Batal", "Verifikasi OTP belum dilakukan, batalkan langkah ini?", "Ya", "Tidak"))
                            {
                                // Confirming the cancel pops the top popup, which is expected to
                                // be the OTP dialog.
                                await PopupNavigation.Instance.PopAsync(true);
                            }
                        }
                        else if (e.Type == OtpDialogView.CallbackType.RESEND)
                        {
                            // Resend repeats the first-stage request with the same prompt result
                            // and the same dialog.
                            await RequestOtpPasswd(oo, otpd);
                        }
                    };
                    // Starts the flow: the OTP dialog appears only if this first request returns
                    // 403.
                    await RequestOtpPasswd(oo, otpd);
                }
            });
        }

        async Task RequestOtpPasswd(Acr.UserDialogs.PromptResult oo, OtpDialogView otpd)
        {
            try
            {
                Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Memuat...");
                // Sending only the password asks the server to issue an OTP; 403 is the expected
                // reply here, not an error.
                LoginModel r = await _api.ResetPassword(new { password = oo.Value }, Constants.Authorization);
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                if (r.Status.Code == 403) // minta OTP
                {
                    otpd.Show(false);
                    // Countdown uses the server time and expiry from the reply, so it depends on
                    // Details.Otp being present on 403.
                    otpd.StartCountdown(r.Details.Otp.TimeServer, r.Details.Otp.Expired);
                }
                else
                {
                    // Any code other than 403 ends the flow with the server's first message and no
                    // OTP dialog.
                    await DisplayAlert("KESALAHAN", r.Status.Message[0], "OK");
                }
            }
            catch (Exception xe)
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                if (xe.Message?.ToLower().Contains("the ssl") == true)
                {
                    await DisplayAlert("KESALAHAN", "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
                    return;
                }
                await DisplayAlert("KESALAHAN", "Terjadi kesalahan tak terduga. " + xe.Message, "OK");
            }
        }

        void Button_Clicked_3(object sender, EventArgs e)
        {
            // Blocked only by the cached flag; when allowed, the server is still asked again
            // through CheckCanChangePhoneNumber.
            if (!CanChangePhoneNumber)
            {
                DisplayAlert("KESALAHAN", "Anda tidak diperkenankan merubah nomor telepon. Silahakan hubungi CS", "OK");
                return;
            }
            Console.WriteLine("--- ganti no hp");
            CheckCanChangePhoneNumber();
        }

        /// <summary>
        /// pin_validation is null when the server answered 402 without asking for a PIN, and the
        /// entered PIN after the 405 path; it is sent unchanged in each request below.
        /// </summary>
        void DoChangePhoneAction(string pin_validation)
        {
            //use userdialog
            Acr.UserDialogs.UserDialogs.Instance.Prompt(new Acr.UserDialogs.PromptConfig()
            {
                Title = "Ganti Nomor",
                Placeholder = "Nomor Telepon",
                InputType = Acr.UserDialogs.InputType.Number,
                CancelText = "Batalkan",
                OkText = "Kirim",
                Message = "Masukkan nomor telepon baru, pastikan nomor tersebut aktif.",
                OnAction = async (oo) =>
                {
                    Console.WriteLine("val: " + oo.Value + " - text: " + oo.Text);
                    // Nothing is sent when the prompt is cancelled or left empty.
                    if (!oo.Ok || string.IsNullOrEmpty(oo.Value))
                    {
                        return;
                    }
                    OtpDialogView otpd = new OtpDialogView();
                    otpd.OtpCallback += async(s, e) =>
                    {
                        if (e.Type == OtpDialogView.CallbackType.OK)
                        {
                            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Memuat...");
                            try
                            {
                                // Final step: PIN, new number and OTP together; 200 completes the
                                // change.
                                LoginModel r = await _api.ChangePhoneNumber(new { pin_validation = pin_validation, new_mobile_number = oo.Value, otp_validate = e.Otp }, Constants.Authorization);
                                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                                if (r.Status.Code == 200)
                                {
                                    await DisplayAlert("Berhasil", r.Status.Message[0], "OK");
                                }
                                else if (r.Status.Code == 403) // minta OTP
                                {
                                    await DisplayAlert("KESALAHAN", r.Status.Message[0], "OK");
                                    otpd.Show(true);
                                }
                                else if (r.Status.Code == 404) // pin belum dibuat
                                {
                                    await DisplayAlert("PIN Belum diatur", r.Status.Message[0], "ATUR PIN");
                                    // A 404 at this stage also sends the user to PIN setup and
                                    // ends the phone flow.
                                    await PinDialogView.DoSetupPin(null, false, true, null);
                                    return;
                                }
                                else
                                {
                                    // error
                                    CanChangePhoneNumber = true;
                                    if (r.Status.Code == 499)
                                    {
                                        CanChangePhoneNumber = false;
                                    }
                                    await DisplayAlert("KESALAHAN", r.Status.Message[0], "OK");
                                }
                            }
                            catch (Exception xe)
                            {
                                Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                                if (xe.Message?.ToLower().Contains("the ssl") == true)
                                {
                                    await DisplayAlert("KESALAHAN", "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
                                    return;
                                }
                                await DisplayAlert("KESALAHAN", "Terjadi kesalahan tak terduga. " + xe.Message, "OK");
                            }
                        }
                        else if (e.Type == OtpDialogView.CallbackType.CANCEL)
                        {
                            if (await DisplayAlert("Konfirmasi Batal", "Verifikasi OTP belum dilakukan, batalkan langkah ini?", "Ya", "Tidak"))
                            {
                                // Confirming the cancel closes the top popup, which is expected to
                                // be the OTP dialog.
                                await PopupNavigation.Instance.PopAsync(true);
                            }
                        }
                        else if (e.Type == OtpDialogView.CallbackType.RESEND)
                        {
                            // Resend repeats the first-stage request for the same number and PIN.
                            await RequestOtpChangeNumberPhone(oo, otpd, pin_validation);
                        }
                    };

                    // Short pause before the first request so the prompt can close first.
                    await Task.Delay(500);
                    await RequestOtpChangeNumberPhone(oo, otpd, pin_validation);

                }
            });
        }

        /// <summary>
        /// Same first-stage pattern as RequestOtpPasswd: send PIN and new number without OTP,
        /// expect 403 with countdown data, and show the OTP dialog only then.
        /// </summary>
        async Task RequestOtpChangeNumberPhone(Acr.UserDialogs.PromptResult oo, OtpDialogView otpd, string pinval)
        {
            Acr.UserDialogs.UserDialogs.Instance.ShowLoading("Memuat...");
            try
            {
                LoginModel r = await _api.ChangePhoneNumber(new { pin_validation = pinval, new_mobile_number = oo.Value }, Constants.Authorization);
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();
                if (r.Status.Code == 403) // minta OTP
                {
                    otpd.Show(false);
                    otpd.StartCountdown(r.Details.Otp.TimeServer, r.Details.Otp.Expired);
                }
                else
                {
                    await DisplayAlert("KESALAHAN", r.Status.Message[0], "OK");
                }
            }
            catch (Exception xe)
            {
                Acr.UserDialogs.UserDialogs.Instance.HideLoading();

                if (xe.Message?.ToLower().Contains("the ssl") == true)
                {
                    await DisplayAlert("KESALAHAN", "Tidak dapat terhubung ke jaringn. Periksa koneksi internet dan coba lagi.", "OK");
                    return;
                }


                await DisplayAlert("KESALAHAN", "Terjadi kesalahan tak terduga. " + xe.Message, "OK");
            }
        }

        /// <summary>
        /// Placeholder handler that only reports the menu as not yet available.
        /// </summary>
        void Button_Clicked_4(object sender, EventArgs e)
        {
            DisplayAlert("BELUM TERSEDIA", "Menu yang Anda pilih belum tersedia.", "OK");
        }

        void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                Launcher.TryOpenAsync("https://" + (sender as Label).Text);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Toggles biometric sign-in; the presence of "sec_fp" decides whether this enables or
        /// disables.
        /// </summary>
        async void Button_Clicked_5(object sender, EventArgs e)
        {
            if (!Preferences.ContainsKey("sec_fp"))
            {
                if(await DisplayAlert("PERINGATAN", "Anda dapat menggunakan semua sidik jari/FaceId yang terdaftar di smartphone Anda untuk melakukan transaksi tanpa memasukkan PIN. Pastikan sidik jari/FaceId yang terdaftar di smartphone adalah orang-orang yang Anda ketahui. Aktifkan fitur ini?", "Ya", "Tidak"))
                {
                    // Records a tracked error event with the username each time the user confirms
                    // enabling.
                    Crashes.TrackError(new Exception("FINGERON: " + Constants.Me.Username));
                    // popup pin dlu
                    PinDialogView pdv = new PinDialogView();
                    pdv.Setup("Konfirmasi PIN", "Untuk mengaktifkan Fingerprint Anda perlu memasukkan PIN");
                    pdv.AuthCallback += async (ss, ee) =>
                    {
                        if (string.IsNullOrEmpty(ee.Pin)) return;

                        ee.PinDialog.SetAuthStatus(true);

                        try
                        {
                            // Sends the entered PIN as both old and new PIN; a 200 is taken as
                            // proof the PIN is correct.
                            LoginModel m = await _api.ChangePin(new { old_pin_validation = ee.Pin, new_pin_validation = ee.Pin }, Constants.Authorization);
                            if (m.Status.Code == 200)
                            {
                                // Stores the PIN encrypted with Constants.ANUU under "sec_fp",
                                // then refreshes the label so it offers to turn the feature off.
                                Preferences.Set("sec_fp", StringCipher.Encrypt(ee.Pin, Constants.ANUU));
                                InitFingerprintStatus();
                                await DisplayAlert("BERHASIL", "Fingerprint/FaceId Anda berhasil diaktifkan.", "OK");
                            }
                            else
                            {
                                // Any non-200 reply is reported as a wrong PIN, whatever the
                                // server's actual message.
                                await DisplayAlert("KESALAHAN", "PIN Salah", "OK");
                            }
                        }
                        catch (Exception)
                        {
                            await DisplayAlert("ERROR", "Tidak dapat terhubung, coba lagi.", "OK");
                        }
                    };
                    pdv.Show(false);
                }
            }
            else
            {
                if (await DisplayAlert("PERINGATAN", "Matikan fitur ini?", "Ya", "Tidak"))
                {
                    // Removing the key is all it takes to disable; the label is refreshed right
                    // after.
                    Preferences.Remove("sec_fp");
                    InitFingerprintStatus();
                }
                return;
            }
        }
    }
}
