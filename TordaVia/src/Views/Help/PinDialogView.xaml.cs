using System;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using TordaVia.Models.APIModels.Login;
using TordaVia.Services;
using TordaVia.Services.API;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Help
{
    /// <summary>
    /// The PIN entry dialog. KIRIM reports the PIN typed through AuthCallback and stays busy until the caller's
    /// SetAuthStatus; BATAL or Back close it and report a null PIN.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PinDialogView : PopupPage
    {
        const string NewPinText = "Masukkan PIN baru (6 digit)";

        public class AuthCallbackArgs : EventArgs
        {
            public string Pin { get; set; }
            public PinDialogView PinDialog { get; set; }
        }

        public event EventHandler<AuthCallbackArgs> AuthCallback;

        /// <summary>
        /// Set when the caller closes the dialog through SetAuthStatus, so that closing reports no cancel.
        /// </summary>
        bool _closed;

        public PinDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Payment callers pass 1; the dialog asks the same.
        /// </summary>
        public PinDialogView(int mode) : this()
        {
        }

        /// <summary>
        /// A null title or subtitle keeps the one shown.
        /// </summary>
        public void Setup(string title, string subtitle)
        {
            if (title != null)
                TitleLabel.Text = title;
            if (subtitle != null)
                SubtitleLabel.Text = subtitle;
        }

        /// <summary>
        /// Opens the dialog unless it is open; again clears the PIN typed and the last status.
        /// </summary>
        public void Show(bool again)
        {
            SetBusy(false);
            if (again)
            {
                PinEntry.Text = "";
                StatusLabel.IsVisible = false;
            }
            _closed = false;
            if (!PopupNavigation.Instance.PopupStack.Contains(this))
                PopupNavigation.Instance.PushAsync(this);
        }

        /// <summary>
        /// Ends the wait: a success closes the dialog, a failure leaves it open for another PIN.
        /// </summary>
        public void SetAuthStatus(bool success)
        {
            SetAuthStatus(success, null);
        }

        /// <summary>
        /// As SetAuthStatus(success); the second flag of the payment callers changes nothing here.
        /// </summary>
        public void SetAuthStatus(bool success, bool animate)
        {
            SetAuthStatus(success, null);
        }

        /// <summary>
        /// As SetAuthStatus(success), showing message when the dialog stays open.
        /// </summary>
        public void SetAuthStatus(bool success, string message)
        {
            SetBusy(false);
            if (success)
            {
                _closed = true;
                PopupNavigation.Instance.RemovePageAsync(this);
                return;
            }
            PinEntry.Text = "";
            StatusLabel.Text = message;
            StatusLabel.IsVisible = !string.IsNullOrEmpty(message);
        }

        void SetBusy(bool busy)
        {
            Busy.IsVisible = Busy.IsRunning = busy;
            OkButton.IsEnabled = PinEntry.IsEnabled = !busy;
        }

        void Ok_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(PinEntry.Text) || Busy.IsRunning)
                return;
            SetBusy(true);
            AuthCallback?.Invoke(this, new AuthCallbackArgs { Pin = PinEntry.Text, PinDialog = this });
        }

        void Cancel_Clicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.RemovePageAsync(this);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (!_closed)
            {
                _closed = true;
                AuthCallback?.Invoke(this, new AuthCallbackArgs { PinDialog = this });
            }
        }

        /// <summary>
        /// Asks for a new PIN twice and saves it: with oldPin through change_pin, with reset through reset_pin,
        /// else through set_pin. True once the server has taken it, false when the dialog is closed first or the server refuses it.
        /// b3 (true where a payment or a phone change found no PIN) and b4 change nothing here.
        /// </summary>
        public static Task<bool> DoSetupPin(string oldPin = null, bool reset = false, bool b3 = false, object b4 = null)
        {
            var result = new TaskCompletionSource<bool>();
            var dialog = new PinDialogView();
            string first = null;
            dialog.Setup(oldPin != null ? "Ubah PIN" : reset ? "Reset PIN" : "Atur PIN", NewPinText);
            dialog.AuthCallback += async (s, e) =>
            {
                if (string.IsNullOrEmpty(e.Pin))
                {
                    result.TrySetResult(false);
                    return;
                }
                if (first == null)
                {
                    first = e.Pin;
                    dialog.Setup(null, "Ulangi PIN baru");
                    dialog.Show(true);
                    return;
                }
                string message = "PIN tidak sama, silakan ulangi.";
                if (e.Pin == first)
                {
                    try
                    {
                        var api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
                        LoginModel r = oldPin != null ? await api.ChangePin(new { old_pin_validation = oldPin, new_pin_validation = e.Pin }, Constants.Authorization)
                            : reset ? await api.ResetPin(new { new_pin_validation = e.Pin }, Constants.Authorization)
                            : await api.SetupPin(new { new_pin_validation = e.Pin }, Constants.Authorization);
                        if (r.Status.Code == 200)
                        {
                            dialog.SetAuthStatus(true);
                            DependencyService.Get<IMessage>().ShortAlert(r.Status.Message[0]);
                            result.TrySetResult(true);
                            return;
                        }
                        // The server refused the change: its message, and the dialog ends.
                        dialog.SetAuthStatus(true);
                        await Application.Current.MainPage.DisplayAlert("KESALAHAN", r.Status.Message[0], "OK");
                        result.TrySetResult(false);
                        return;
                    }
                    catch (Exception ex)
                    {
                        Utils.Utils.SendErrReport(ex);
                        message = "Terjadi kesalahan tak terduga. " + ex.Message;
                    }
                }
                first = null;
                dialog.Setup(null, NewPinText);
                dialog.SetAuthStatus(false, message);
            };
            dialog.Show(false);
            return result.Task;
        }
    }
}
