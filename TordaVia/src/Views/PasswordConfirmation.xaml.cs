/*
 * Shows a password prompt as a popup and hands back what the user typed as an awaited string.
 * GetPasswordInput creates a fresh completion source, pushes the page and returns its task. The
 * button handlers need that source to exist, so it must be called before any tap. Cancel completes
 * the task with null, and confirm completes it with the typed text. Both buttons then pop the
 * page.
 */
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PasswordConfirmation : PopupPage
    {
        /// <summary>
        /// Replaced on every GetPasswordInput call and completed at most once by a button tap.
        /// </summary>
        TaskCompletionSource<string> _result;

        public PasswordConfirmation()
        {
            InitializeComponent();
            BtnCancel.Clicked += (sender, arg) => {
                // SetResult throws if the task is already completed, and the empty catch swallows
                // that so the popup still closes.
                try
                {
                    _result.SetResult(null);
                }
                catch(Exception) { }
                Navigation.PopPopupAsync();
            };
            BtnConform.Clicked += (sender, arg) => {
                // A second tap before the popup closes is ignored, since the task is already
                // completed.
                _result.TrySetResult(PassInput.Text);
                Navigation.PopPopupAsync();
            };
        }

        public PasswordConfirmation(string label, string sublabel)
        {
            InitializeComponent();
            BtnCancel.Clicked += (sender, arg) => {
                try
                {
                    _result.SetResult(null);
                }
                catch (Exception) { }
                Navigation.PopPopupAsync();
            };
            BtnConform.Clicked += (sender, arg) => {
                _result.TrySetResult(PassInput.Text);
                Navigation.PopPopupAsync();
            };
            if (label != null)
                Label.Text = label;
            if (sublabel != null)
                Sublabel.Text = sublabel;
        }

        public PasswordConfirmation(string label, string sublabel, string newpass)
        {
            InitializeComponent();
            // The second field appears only for a non-empty newpass, which becomes its
            // placeholder.
            if(!string.IsNullOrEmpty(newpass))
            {
                PassInput2.Placeholder = newpass;
                PassInput2.IsVisible = true;
            }
            else 
            {
                PassInput2.IsVisible = false;
            }
            BtnCancel.Clicked += (sender, arg) => {
                try
                {
                    _result.SetResult(null);
                }
                catch (Exception) { }
                Navigation.PopPopupAsync();
            };
            BtnConform.Clicked += (sender, arg) => {
                // Both inputs are joined with a separator, so "abc" and "xyz" give "abc||||xyz".
                // An empty second field gives "abc||||".
                _result.TrySetResult(PassInput.Text + "||||" + PassInput2.Text);
                Navigation.PopPopupAsync();
            };
            if (label != null)
                Label.Text = label;
            if (sublabel != null)
                Sublabel.Text = sublabel;
        }

        /// <summary>
        /// Returning false keeps the popup open when the background is tapped.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        /// <summary>
        /// Returning true marks the back press as handled, so only the buttons dismiss the page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        /// <summary>
        /// These write-only setters let a caller restyle the prompt after construction.
        /// </summary>
        public string SetLabel { set { Label.Text = value; } }
        public string SetSubLabel { set { Sublabel.Text = value; } }
        public string NegButton { set { BtnCancel.Text = value; } }
        public string PasButton { set { BtnConform.Text = value; } }

        public Task<string> GetPasswordInput()
        {
            _result = new TaskCompletionSource<string>();
            // The push is not awaited, so the returned task finishes only when a button is tapped.
            App.Current.MainPage.Navigation.PushPopupAsync(this);
            return _result.Task;
        }
    }
}
