/*
 * Collects a feedback comment and a positive-or-negative reaction, then posts them through a Refit
 * client to a script endpoint when the send command runs. The view must assign SendBtn before the
 * command can run, because the handler disables that button directly. A 200 status closes the
 * popup and then thanks the user. Any other status shows the returned details and re-enables
 * sending. An exception closes the popup with no message.
 */
using System;
using System.Threading.Tasks;
using TordaVia.Models.APIModels.Login;
using TordaVia.Services;
using TordaVia.Services.API;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Refit;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TordaVia.ViewModels
{
    public class FeedbackFormPopViewModel: ViewModelBase
    {

        private string _feedbackCommand;
        public string FeedbackComment
        {
            get => _feedbackCommand;
            set => SetProperty(ref _feedbackCommand, value);
        }

        /// <summary>
        /// Plain auto-property without change notification; it is sent as 1 when true and 0 when
        /// false.
        /// </summary>
        public bool IsReactPositive { get; set; }

        private IPageDialogService _dialogService;
        private IGrassAPI _trelloapi;

        
        //Submit Button
        private DelegateCommand _sendAction;
        private string _sendBtnTitle = "KIRIM";

        public FeedbackFormPopViewModel(INavigationService navigationService, IPageDialogService dialogService) : base(navigationService)
        {
            _dialogService = dialogService;
            // Each view model instance builds its own client against SCRIPT_ENDPOINT.
            _trelloapi = RestService.For<IGrassAPI>(Constants.SCRIPT_ENDPOINT); 
        }
        
        public string SendBtnTitle
        {
            get { return _sendBtnTitle; }
            set { SetProperty(ref _sendBtnTitle, value); }
        }
        
        public DelegateCommand SendAction =>
            _sendAction ?? (_sendAction = new DelegateCommand(OnSendActionExecuted));

        /// <summary>
        /// The label changes and the button is disabled before the request so it cannot be pressed
        /// again while a send is in flight.
        /// </summary>
        void OnSendActionExecuted()
        {
            SendBtnTitle = "Mengirim...";
            SendBtn.IsEnabled = false;
            // SendFeedback is async void, so the command handler returns as soon as the request
            // has started.
            SendFeedback();
        }
        public Button SendBtn { get; set; }

        public async void SendFeedback()
        {

            try
            {
                // The body lists name, username, device maker and model and app version in bold,
                // followed by the comment in italics. This requires Constants.Me to be set.
                TrelloPosterResponse poster = await _trelloapi.PostToTrello(
                    "Nama: **" + Constants.Me.Name + "**\n" +
                    "ID: **" + Constants.Me.Username +"**\n" +
                    "Device: **" + DeviceInfo.Manufacturer + " " + DeviceInfo.Model + "**\n" +
                    "App Ver: **" + Constants.AppVersion + "**\n\n" +
                    "*"+ FeedbackComment + "*",
                    (IsReactPositive ? 1 : 0));

                if (poster.Status == 200)
                {
                    SendBtn.IsEnabled = true;
                    await NavigationService.GoBackAsync();
                    // Waits half a second after leaving the popup before showing the thank-you
                    // alert over the previous page.
                    await Task.Delay(500);
                    await _dialogService.DisplayAlertAsync("INFO", 
                        "Terima kasih atas masukan Anda", "OK");
                    return;
                }
                await _dialogService.DisplayAlertAsync("INFO",
                    "Masukan Anda gagal dikirim, " + poster.Details, "OK");
                // A non-200 reply restores the original label so the user can retry.
                SendBtnTitle = "KIRIM";
                SendBtn.IsEnabled = true;
            }
            catch (Exception e) {
                // On any exception the button stays disabled and the popup is closed without
                // telling the user.
                SendBtn.IsEnabled = false;
                await NavigationService.GoBackAsync();
            }

            
        }
    }
}
