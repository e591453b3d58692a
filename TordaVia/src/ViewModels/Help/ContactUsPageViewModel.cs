/*
 * Turns each tapped contact entry into an action: dialing a number, a WhatsApp link, an email, a
 * fixed map link, a web page, a feedback page or a modal chat page. Each command is created on
 * first read and cached in its backing field. TapAction gets the entry's text as its parameter and
 * follows the first rule that matches.
 */
using System;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using TordaVia.Helpers;
using TordaVia.Services.API;
using TordaVia.Services;
using TordaVia.Views.Help;
using System.Net.Http;

namespace TordaVia.ViewModels.Help
{
    /// <summary>
    /// Routes each tapped contact entry to the matching app, link or chat page.
    /// </summary>
    public class ContactUsPageViewModel : BindableBase
    {
        private INavigationService _navigationService;
        private IPageDialogService _dialogService;

        public ContactUsPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
        }

        private DelegateCommand _startChat;
        /// <summary>
        /// Created once on first read and reused afterwards.
        /// </summary>
        public DelegateCommand StartChat =>
            _startChat ?? (_startChat = new DelegateCommand(OnStartChatExecuted));

        private async void OnStartChatExecuted()
        {
            // Pushed modally on MainPage's own navigation rather than through Prism navigation.
            await Prism.PrismApplicationBase.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new ChatWithCSPage()));
        }

        private DelegateCommand _tapFeedbackAction;
        public DelegateCommand TapFeedbackAction =>
            _tapFeedbackAction ?? (_tapFeedbackAction = new DelegateCommand(OnTapFeedbackActionExecuted));

        async void OnTapFeedbackActionExecuted()
        {
            // Goes through Prism navigation by registered page name, unlike the modal chat pushes.
            await _navigationService.NavigateAsync("FeedbackFormPop");
        }

        private DelegateCommand<string> _tapAction;
        public DelegateCommand<string> TapAction =>
            _tapAction ?? (_tapAction = new DelegateCommand<string>(OnTapActiExecuted));

        private async void OnTapActiExecuted(string param)
        {
            // Every space is removed, not only those at the ends, so "+62 812 3" dials "+628123".
            var contact = param.Trim().Replace(" ", "");
            if (contact.StartsWith("+", StringComparison.Ordinal))
            {
                PhoneDialer.Open(contact);
            }
            else if (contact.StartsWith("wa:", StringComparison.Ordinal))
            {
                // "wa: 62 812" becomes "wa:62812" and is then sent as phone=62812.
                Device.OpenUri(new System.Uri("https://api.whatsapp.com/send?phone=" + contact.Replace("wa:", "")));
            }
            else if (contact.Contains("@"))
            {
                Device.OpenUri(new System.Uri("mailto:" + contact));
            }
            else if (contact.Contains("viewmap"))
            {
                // The tapped text is not used here. Any entry containing "viewmap" opens the same
                // fixed link.
                Device.OpenUri(new System.Uri("https://www.google.com/maps?cid=1000000000000000000&hl=id&gl=ID&shorturl=1"));
            }
            else if (contact.Contains("www."))
            {
                await Browser.OpenAsync("http://" + contact);
            }
            else if (contact.Equals("chat"))
            {
                // Only an exact, case-sensitive "chat" matches. It opens the same modal page as
                // StartChat.
                await Prism.PrismApplicationBase.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(new ChatWithCSPage()));
            }
        }
    }
}
