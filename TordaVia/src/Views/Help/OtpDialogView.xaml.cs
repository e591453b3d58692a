using System;
using System.Linq;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Help
{
    /// <summary>
    /// The OTP entry dialog. KIRIM closes it and reports the code (OK); BATAL reports CANCEL and leaves closing
    /// to the caller; KIRIM ULANG reports RESEND once the countdown has run out.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtpDialogView : PopupPage
    {
        public enum CallbackType
        {
            OK,
            CANCEL,
            RESEND
        }

        public class OtpCallbackArgs : EventArgs
        {
            public CallbackType Type { get; set; }
            public string Otp { get; set; }
        }

        public event EventHandler<OtpCallbackArgs> OtpCallback;

        DateTime _expired;
        TimeSpan _serverDiff;
        bool _counting;

        public OtpDialogView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null title or message keeps the one shown.
        /// </summary>
        public void SetMessage(string title, string message)
        {
            if (title != null)
                TitleLabel.Text = title;
            if (message != null)
                MessageLabel.Text = message;
        }

        /// <summary>
        /// Opens the dialog unless it is open; again (after a wrong code) clears the code typed.
        /// </summary>
        public void Show(bool again)
        {
            if (again)
                OtpEntry.Text = "";
            if (!PopupNavigation.Instance.PopupStack.Contains(this))
                PopupNavigation.Instance.PushAsync(this);
        }

        /// <summary>
        /// Counts down to expired in the server's time (serverTime is the server's now).
        /// </summary>
        public void StartCountdown(DateTime serverTime, DateTime expired)
        {
            _serverDiff = serverTime - DateTime.Now;
            _expired = expired;
            if (!_counting && Tick())
                Device.StartTimer(TimeSpan.FromSeconds(1), Tick);
        }

        bool Tick()
        {
            TimeSpan left = _expired - (DateTime.Now + _serverDiff);
            _counting = left > TimeSpan.Zero;
            TimerLabel.Text = _counting ? "(" + left.ToString(@"mm\:ss") + ")" : "";
            ResendLabel.Opacity = _counting ? 0.4 : 1;
            return _counting;
        }

        void Resend_Tapped(object sender, EventArgs e)
        {
            if (!_counting)
                OtpCallback?.Invoke(this, new OtpCallbackArgs { Type = CallbackType.RESEND });
        }

        void Cancel_Clicked(object sender, EventArgs e)
        {
            OtpCallback?.Invoke(this, new OtpCallbackArgs { Type = CallbackType.CANCEL });
        }

        async void Ok_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.RemovePageAsync(this);
            OtpCallback?.Invoke(this, new OtpCallbackArgs { Type = CallbackType.OK, Otp = OtpEntry.Text });
        }
    }
}
