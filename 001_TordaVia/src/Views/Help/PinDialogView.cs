using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace TordaVia.Views.Help
{
    /// <summary>
    /// Asks for the user's PIN to authorize a transaction. Each PIN entered is handed to AuthCallback; the caller
    /// answers with SetAuthStatus.
    /// </summary>
    public class PinDialogView : PopupPage
    {
        public event EventHandler<AuthCallbackArgs> AuthCallback;

        readonly Entry _pin = new Entry { IsPassword = true, Keyboard = Keyboard.Numeric, MaxLength = 6, Placeholder = "PIN" };
        readonly Label _error = new Label { TextColor = Color.Red, IsVisible = false };

        /// <summary>
        /// The callers pass 1 when a transaction waits for the PIN.
        /// </summary>
        public PinDialogView(int type)
        {
            var cancel = new Button { Text = "BATAL" };
            cancel.Clicked += async (s, e) => await PopupNavigation.Instance.RemovePageAsync(this);
            var ok = new Button { Text = "OK", BackgroundColor = (Color)Application.Current.Resources["Accent"], TextColor = Color.White };
            ok.Clicked += (s, e) => AuthCallback?.Invoke(this, new AuthCallbackArgs { Pin = _pin.Text, PinDialog = this });
            Content = new StackLayout
            {
                Padding = 20,
                Margin = 20,
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    new Label { Text = "Masukkan PIN", FontAttributes = FontAttributes.Bold, FontSize = 18 },
                    _pin,
                    _error,
                    new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End, Children = { cancel, ok } }
                }
            };
        }

        public void Show(bool animate)
        {
            PopupNavigation.Instance.PushAsync(this, animate);
        }

        /// <summary>
        /// An accepted PIN closes the dialog; a refused one is shown as wrong and cleared for another try.
        /// </summary>
        public async void SetAuthStatus(bool accepted, bool wrong)
        {
            _error.Text = "PIN salah";
            _error.IsVisible = wrong;
            if (wrong)
                _pin.Text = "";
            if (accepted)
                await PopupNavigation.Instance.RemovePageAsync(this);
        }

        public class AuthCallbackArgs : EventArgs
        {
            public string Pin { get; set; }
            public PinDialogView PinDialog { get; set; }
        }
    }
}
