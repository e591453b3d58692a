// Stand-in for Acr.UserDialogs (namespace Acr.UserDialogs): the loading overlay is told to the device as
// "[loading] text" / "[loading] off" lines; alerts, prompts and action sheets go through Xamarin.Forms' own
// page dialogs on Application.Current.MainPage, which the device shows and answers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Acr.UserDialogs
{
    /// <summary>
    /// The library has many more input types, such as email, password and phone; this stub has two,
    /// and Prompt gives every value but Number the default keyboard.
    /// </summary>
    public enum InputType
    {
        Default,
        Number
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        public bool Ok { get; }

        public string Text { get; }

        public string Value => Text;
    }

    public class PromptConfig
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public string Placeholder { get; set; }

        public string OkText { get; set; } = "Ok";

        public string CancelText { get; set; } = "Cancel";

        public InputType InputType { get; set; }

        public Action<PromptResult> OnAction { get; set; }
    }

    public class ActionSheetOption
    {
        public ActionSheetOption(string text, Action action = null)
        {
            Text = text;
            Action = action;
        }

        public string Text { get; set; }

        public Action Action { get; set; }
    }

    public class ActionSheetConfig
    {
        public string Title { get; set; }

        public string Message { get; set; }

        public bool UseBottomSheet { get; set; }

        public ActionSheetOption Cancel { get; set; }

        public IList<ActionSheetOption> Options { get; set; } = new List<ActionSheetOption>();
    }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null);

        void HideLoading();

        void Alert(string message, string title = null, string okText = null);

        Task AlertAsync(string message, string title = null, string okText = null);

        Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null);

        void Prompt(PromptConfig config);

        void ActionSheet(ActionSheetConfig config);
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new UserDialogs();

        private static Page Page => Application.Current.MainPage;

        public void ShowLoading(string title = null)
        {
            MessagingCenter.Send<object, string>(this, "DeviceScreen", "[loading] " + title);
        }

        public void HideLoading()
        {
            MessagingCenter.Send<object, string>(this, "DeviceScreen", "[loading] off");
        }

        public void Alert(string message, string title = null, string okText = null)
        {
            _ = AlertAsync(message, title, okText);
        }

        public Task AlertAsync(string message, string title = null, string okText = null)
        {
            return Page.DisplayAlert(title, message, okText ?? "Ok");
        }

        public async Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null)
        {
            var text = await Page.DisplayPromptAsync(title, message, okText ?? "Ok", cancelText ?? "Cancel");
            return new PromptResult(text != null, text ?? "");
        }

        public async void Prompt(PromptConfig config)
        {
            var keyboard = config.InputType == InputType.Number ? Keyboard.Numeric : Keyboard.Default;
            var text = await Page.DisplayPromptAsync(config.Title, config.Message, config.OkText, config.CancelText, config.Placeholder, -1, keyboard, "");
            config.OnAction?.Invoke(new PromptResult(text != null, text ?? ""));
        }

        public async void ActionSheet(ActionSheetConfig config)
        {
            var options = config.Options ?? new List<ActionSheetOption>();
            // UseBottomSheet is never read, so every sheet is a Xamarin.Forms action sheet,
            // whereas the library can show an Android bottom sheet.
            var chosen = await Page.DisplayActionSheet(config.Title, config.Cancel?.Text, null, options.Select(o => o.Text).ToArray());
            // The tapped button is matched back by its text, so of two options with the same text
            // only the first one's Action runs; the library runs the action of the exact option
            // tapped.
            var option = options.FirstOrDefault(o => o.Text == chosen) ?? (chosen == config.Cancel?.Text ? config.Cancel : null);
            option?.Action?.Invoke();
        }
    }
}
