/*
 * Shows one top-up ticket, counts down to its expiry, and uploads a photo of the transfer receipt
 * as confirmation. OnNavigatedTo receives the ticket in one of two forms: a TicketHistory under
 * TICKET_ID, copied into a TopupTicket, or the TopupModel sent by the top-up form under
 * TICKET_MODEL_ID. It then starts a one-second timer that compares the expiry with the device
 * clock shifted to the ticket's ServerTime. The confirm command asks for camera or gallery, checks
 * the matching permission and passes the photo to TopupConfirmation. TopupConfirmation previews
 * the photo, posts it with the ticket id through PostMultiPartForm, and on success removes the
 * top-up pages and opens DepositeDataTopupPage. Two copy commands put the account number or amount
 * on the clipboard.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using TordaVia.Models.APIModels.Deposite;
using TordaVia.Services;
using TordaVia.Utils;
using TordaVia.Views;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Prism;
using Prism.Commands;
using Prism.Common;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Permission = Plugin.Permissions.Abstractions.Permission;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;
namespace TordaVia.ViewModels.Deposite
{
    public class TopupDetailPageViewModel : BindableBase, INavigatedAware
    {
        #region ----- Variables -----

        readonly IPageDialogService _dialogService;
        readonly INavigationService _navigationService;

        /// <summary>
        /// Navigation parameter keys: TICKET_ID carries a TicketHistory and TICKET_MODEL_ID a
        /// TopupModel; both are read in OnNavigatedTo.
        /// </summary>
        public static readonly string TICKET_ID = "topup.ticket.id";
        public static readonly string TICKET_MODEL_ID = "topup.ticket.model.id";

        private TopupTicket _currentTopup;
        /// <summary>
        /// True while the ticket status contains "waiting-t" or "waiting t"; the live countdown in
        /// OnNavigatedTo only starts in that state.
        /// </summary>
        private bool _isWaitingTransfer;

        private DelegateCommand _onConfirmAction;

        #endregion

        #region ----- Properties -----

        public TopupTicket CurrentTopup
        {
            get => _currentTopup;
            set => SetProperty(ref _currentTopup, value);
        }

        public bool IsWaitingTransfer
        {
            get => _isWaitingTransfer;
            set => SetProperty(ref _isWaitingTransfer, value);
        }

        #endregion

        #region ----- Init -----

        public TopupDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;

            // Designer previews get an embedded sample ticket. Unlike OnNavigatedTo, this
            // countdown compares against Constants.DateNowJkt rather than a server-clock offset.
            if (DesignMode.IsDesignModeEnabled)
            {
                var topup = JsonConvert.DeserializeObject<TopupModel>(
                    "{\n    \"status\": {\n        \"code\": 200,\n        \"confirm\": \"success\",\n        \"message\": [\n            \"Tiket deposit berhasil\"\n        ]\n    },\n    \"details\": {\n        \"ticket\": {\n            \"nominal_request\": \"100000\",\n            \"unique_code\": 2347,\n            \"nominal\": 102347,\n            \"note\": \"ini hanya demo development, jangan ditanggepin ya\",\n            \"updated_at\": \"2018-10-17 09:10:42\",\n            \"created_at\": \"2019-01-09 13:10:42\",\n            \"id\": 15,\n            \"bank\": {\n                \"id\": 1,\n                \"bank_name\": \"MANDIRI\",\n                \"number\": \"165-0000-313-131\",\n                \"owner_name\": \"PEMILIK CONTOH SATU\",\n                \"status\": 1\n            }\n        }\n    }\n}");
                CurrentTopup = topup.Details.Ticket;
                IsWaitingTransfer = CurrentTopup.Status.Contains("waiting-t") ||
                                    CurrentTopup.Status.Contains("waiting t");
                if (!CurrentTopup.IsExpired)
                {
                    // Ticks every second; returning true keeps the timer alive, and false stops it
                    // once the expiry is reached.
                    Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                    {
                        var diff = CurrentTopup.Expired - Constants.DateNowJkt;

                        // TimeSpan.Hours excludes whole days and the parts are not zero-padded: 1
                        // h 5 min 9 s shows as 1:5:9, and 1 day 2 h shows as 2:0:0.
                        TimeLeft = $"{diff.Hours}:{diff.Minutes}:{diff.Seconds}";
                        if (CurrentTopup.Expired <= Constants.DateNowJkt)
                        {
                            TimeLeft = "EXPIRED";
                            return false;
                        }

                        return true;
                    });
                }
                else
                {
                    TimeLeft = "EXPIRED";
                }
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Shown until OnNavigatedTo replaces it.
        /// </summary>
        string _timeLeft = "...";

        public string TimeLeft
        {
            get => _timeLeft;
            set => SetProperty(ref _timeLeft, value);
        }

        #endregion

        #region ----- Binding's Command Callback -----

        public DelegateCommand OnConfirmAction =>
            _onConfirmAction ?? (_onConfirmAction = new DelegateCommand(OnOnConfirmActionExecuted));

        async void OnOnConfirmActionExecuted()
        {
            // Resolves to the text of the tapped button; only the two option labels start a
            // picker, and anything else, including "Batal", does nothing.
            var action = await _dialogService.DisplayActionSheetAsync("Pilih Bukti Transfer", "Batal", null,
                "Dari Kamera", "Dari Galeri");

            switch (action)
            {
                case "Dari Kamera":
                    await CameraPhotoPicker();
                    break;
                case "Dari Galeri":
                    await PhotoPicker();
                    break;
            }
        }

        private async Task CameraPhotoPicker()
        {
            // Requests camera access only when it is not already granted, then uses the status
            // returned for that one permission.
            var permission = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            if (permission != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Camera });
                permission = results[Permission.Camera];
            }

            if (permission == PermissionStatus.Granted)
            {
                // Looks up the directory of the cached "bukti_transfer" file and logs it.
                var dir = Directory.GetParent(DependencyService.Get<ILocalFileProvider>().SetCachedFile("bukti_transfer"));

                Console.WriteLine("DIR CAM: " + dir.FullName);

                // Takes a small, croppable JPEG at quality 80; SaveToAlbum also keeps a copy in
                // the device gallery.
                var photo = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                {
                    Name = "bukti_transfer.jpg",


                    AllowCropping = true,
                    CompressionQuality = 80,
                    PhotoSize = PhotoSize.Small,
                    SaveToAlbum = true
                });

                // A null result means the user left the camera without a photo.
                if (photo != null)
                {
                    Console.WriteLine("CHOOOSED: " + photo.Path);
                    // TopupConfirmation is async void, so this method returns before the preview
                    // and upload finish.
                    TopupConfirmation(CurrentTopup.Id, photo);
                }
            }
            else
            {
                await _dialogService.DisplayAlertAsync("Permissions Denied", "Unable to take photos.", "OK");
            }
        }

        private async Task PhotoPicker()
        {
            // Gallery access needs the storage permission, checked and requested the same way as
            // the camera permission.
            var permission = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            if (permission != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(new[] { Permission.Storage });
                permission = results[Permission.Storage];
            }

            if (permission == PermissionStatus.Granted)
            {
                var dir = Directory
                    .GetParent(DependencyService.Get<ILocalFileProvider>().SetCachedFile("bukti_transfer")).FullName;

                Console.WriteLine("DIR CAM: " + dir);

                // Picked photos are scaled to medium size at quality 90.
                var photo = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
                {
                    PhotoSize = PhotoSize.Medium,
                    CompressionQuality = 90
                });
                if (photo != null)
                {
                    Console.WriteLine("CHOOOSED: " + photo.Path);
                    TopupConfirmation(CurrentTopup.Id, photo);
                }
            }
            else
            {
                await _dialogService.DisplayAlertAsync("Permissions Denied", "Unable to choose photos.", "OK");
            }
        }

        /// <summary>
        /// Deletes and disposes the media file both when the preview is declined and after the
        /// upload call returns.
        /// </summary>
        private async void TopupConfirmation(string ticketid, MediaFile path)
        {
            var pop = new PopImageViewer(path, "Kirim", "Batal", "Pertinjau");
            // The upload only proceeds when Preview returns true.
            var resp = await pop.Preview();
            if (!resp)
            {
                // On decline the local photo is removed, and any error while deleting or disposing
                // is ignored.
                try
                {
                    if (File.Exists(path.Path))
                        File.Delete(path.Path);

                    path.Dispose();
                }
                catch
                {
                }
            }
            else
            {
                DependencyService.Get<IMessage>().Show("Mengirim bukti transfer...");
                try
                {
                    var auth = new Dictionary<string, object>();
                    // The only form field sent with the image is the ticket id.
                    var dataauth = new Dictionary<string, object>
                    {
                        {"id", ticketid}
                    };

                    // Encrypts the JSON of the id dictionary, using the UTF-8 bytes of
                    // HTTPEncryptionMiddleware.globalkey as the key, and stores the result under
                    // "keychain".
                    auth.Add("keychain",
                        HTTPEncryptionMiddleware.EncryptString(JsonConvert.SerializeObject(dataauth),
                            Encoding.UTF8.GetBytes(HTTPEncryptionMiddleware.globalkey)));

                    // The whole photo is read into memory and sent as the "image" part with type
                    // image/jpeg and the local path as file name; the id entry becomes its own
                    // text part.
                    var response = await PostMultiPartForm(Constants._API_ENDPOINT + "/deposits/ticket/transfer",
                        File.ReadAllBytes(path.Path), "image", "image/jpeg", dataauth, path.Path);

                    if (File.Exists(path.Path))
                        File.Delete(path.Path);

                    path.Dispose();

                    DependencyService.Get<IMessage>().Hide();

                    Console.WriteLine("TRF CONFIRM: " + response);

                    // The response is parsed as a TopupModel only for its status; code 200 means
                    // the confirmation was accepted.
                    var resp1 = JsonConvert.DeserializeObject<TopupModel>(response);
                    if (resp1.Status.Code == 200)
                    {
                        await _dialogService.DisplayAlertAsync("BERHASIL",
                            "Konfirmasi Transfer sudah dikirim", "OK");


                        // Iterates over a copy because RemovePage changes NavigationStack. Every
                        // page whose Title contains "Topup", such as the "Topup Saldo" form, is
                        // removed so back navigation cannot return to it once
                        // DepositeDataTopupPage is pushed.
                        foreach (var page in Prism.PrismApplicationBase.Current.MainPage.Navigation.NavigationStack.ToList())
                        {
                            if (page.Title.Contains("Topup"))
                                Prism.PrismApplicationBase.Current.MainPage.Navigation.RemovePage(page);
                        }
                        await _navigationService.NavigateAsync("DepositeDataTopupPage");
                    }
                    else
                    {
                        // Shows the first server message; an empty message list makes First throw,
                        // which lands in the catch block below.
                        await _dialogService.DisplayAlertAsync("KESALAHAN", resp1.Status.Message.First() ?? "",
                            "OK");
                    }
                }
                catch (Exception e)
                {
                    DependencyService.Get<IMessage>().Hide();

                    // The error report is tagged with the serialized Constants.Me.
                    var props = new Dictionary<string, string>
                    {
                        {"SAP USER", JsonConvert.SerializeObject(Constants.Me)}
                    };

                    Crashes.TrackError(e, props);
                    await _dialogService.DisplayAlertAsync("KESALAHAN",
                        "Gagal cancel topup, errcode: " + e.Message,
                        "OK");
                }
            }
        }

        private DelegateCommand _onRekCopied;

        public DelegateCommand OnRekCopied =>
            _onRekCopied ?? (_onRekCopied = new DelegateCommand(OnOnRekCopiedExecuted));

        void OnOnRekCopiedExecuted()
        {
            // Copies the account number without dashes, e.g. "123-456" becomes "123456"; a null
            // number copies an empty string. The clipboard write is not awaited, so the toast
            // appears at once.
            Clipboard.SetTextAsync(CurrentTopup.Bank.Number?.Replace("-", "") ?? "");
            DependencyService.Get<IMessage>().LongAlert("Nomor Rekening Disalin");
        }

        private DelegateCommand _onNomCopied;

        public DelegateCommand OnNomCopied =>
            _onNomCopied ?? (_onNomCopied = new DelegateCommand(OnOnNomCopiedExecuted));

        void OnOnNomCopiedExecuted()
        {
            // Copies the amount as its plain ToString text, with no currency formatting or
            // separators.
            Clipboard.SetTextAsync(CurrentTopup.Nominal.ToString() ?? "");
            DependencyService.Get<IMessage>().LongAlert("Nominal Transfer Disalin");
        }

        /// <summary>
        /// Builds a multipart/form-data body by hand: each nvc entry becomes a text part, then file
        /// is written as one part named paramName with path as its file name. For nvc {"id": 15}
        /// and boundary B the body is CRLF--B CRLF, the id header, 15, CRLF--B CRLF, the file
        /// header, the bytes and CRLF--B--CRLF. Returns the response text, or an empty string when
        /// getting or reading the response throws.
        /// </summary>
        public async Task<string> PostMultiPartForm(string url, byte[] file, string paramName, string contentType,
            Dictionary<string, object> nvc, string path)
        {
            // The boundary is a run of dashes plus the current tick count in hex, so it changes
            // with every call.
            var boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");
            // Every part is preceded by CRLF, two dashes and the boundary; the leading CRLF before
            // the first part is treated as preamble by the multipart format.
            var boundarybytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "\r\n");

            var wr = (HttpWebRequest) WebRequest.Create(url);
            wr.ContentType = "multipart/form-data; boundary=" + boundary;
            wr.Method = "POST";
            // Sends the same Constants.Authorization value that the Refit calls pass.
            wr.Headers["Authorization"] = Constants.Authorization;

            var rs = await wr.GetRequestStreamAsync();

            var formitem = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
            foreach (var key in nvc.Keys)
            {
                rs.Write(boundarybytes, 0, boundarybytes.Length);

                // Values go through string.Format, so each object's ToString text is what gets
                // sent.
                var formitems = string.Format(formitem, key, nvc[key]);
                var formitembytes = Encoding.UTF8.GetBytes(formitems);
                rs.Write(formitembytes, 0, formitembytes.Length);
            }

            rs.Write(boundarybytes, 0, boundarybytes.Length);

            var headerTemplate =
                "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
            var header = string.Format(headerTemplate, paramName, path, contentType);
            var headerbytes = Encoding.UTF8.GetBytes(header);
            rs.Write(headerbytes, 0, headerbytes.Length);

            rs.Write(file, 0, file.Length);

            // The closing boundary carries two extra dashes to mark the end of the body.
            var trailer = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
            rs.Write(trailer, 0, trailer.Length);

            var responseString = string.Empty;
            WebResponse wresp = null;
            try
            {
                // GetResponseAsync throws WebException for error status codes as well as for
                // network failures, so both end in the catch below and return an empty string.
                wresp = await wr.GetResponseAsync();
                var stream2 = wresp.GetResponseStream();
                var reader2 = new StreamReader(stream2);
                responseString = reader2.ReadToEnd();
            }
            catch (Exception)
            {
                if (wresp != null)
                {
                    wresp = null;
                }
            }
            finally
            {
                wr = null;
            }

            return responseString;
        }

        #endregion

        /// <summary>
        /// If both keys are present, the TICKET_MODEL_ID branch runs last and its values overwrite
        /// those set by the first branch.
        /// </summary>
        public void OnNavigatedTo(INavigationParameters parameters)
        {
            var ticket = parameters.GetValue<TicketHistory>(TICKET_ID);
            var ticketmodel = parameters.GetValue<TopupModel>(TICKET_MODEL_ID);

            Console.WriteLine("tiket: " + ticket);

            if (ticket != null)
            {
                    // Copies the history entry field by field into a TopupTicket so both sources
                    // bind to one type.
                    CurrentTopup = new TopupTicket
                    {
                        Expired = ticket.Expired,
                        ServerTime = ticket.ServerTime,
                        NominalRequest = ticket.NominalRequest,
                        UniqueCode = ticket.UniqueCode,
                        Nominal = ticket.Nominal,
                        Note = ticket.Note,
                        Status = ticket.Status,
                        UpdatedAt = ticket.UpdatedAt,
                        IsConfirmed = ticket.IsConfirmed,
                        CreatedAt = ticket.CreatedAt,
                        Id = ticket.Id,
                        Total = ticket.Total,
                        Bank = ticket.Bank,
                        Admin = ticket.Admin
                    };

                Console.WriteLine("cur oke: "+ CurrentTopup.ServerTime.ToString());
                IsWaitingTransfer = CurrentTopup.Status.Contains("waiting-t") ||
                                    CurrentTopup.Status.Contains("waiting t");
               

                // Offset of the server clock from the device clock at navigation time; adding it
                // to DateTime.Now estimates server time. For example, ServerTime 10:00:00 with the
                // device at 09:58:00 gives +2 min, so 30 s later date is 10:00:30.
                var difftime = CurrentTopup.ServerTime - DateTime.Now;
                Console.WriteLine("diff oke: "+ difftime.ToString());
                TimeLeft = "joss";
                // Shows the expiry date until the first tick replaces it with the countdown.
                TimeLeft = CurrentTopup.Expired.ToString("dd/MM/yyyy HH:mm",
                    new CultureInfo("id-ID"));

                var date = DateTime.Now + difftime;
                // The countdown runs only for a ticket still awaiting transfer and not yet
                // expired. Otherwise the text is "EXPIRED" for a waiting ticket, or the expiry
                // date for any other status.
                if (CurrentTopup.Expired > date && IsWaitingTransfer)
                {
                    Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                    {
                        date = DateTime.Now + difftime;
                        var diff = CurrentTopup.Expired - date;

                        TimeLeft = $"{diff.Hours}:{diff.Minutes}:{diff.Seconds}";
                        Console.WriteLine($"CUR EXP:: {CurrentTopup.Expired} {CurrentTopup.ServerTime} - {date}");
                        if (CurrentTopup.Expired <= date)
                        {
                            // IsWaitingTransfer was true when the timer started, so this shows
                            // "EXPIRED" unless the property changed meanwhile.
                            TimeLeft = IsWaitingTransfer
                                ? "EXPIRED"
                                : CurrentTopup.Expired.ToString("dd/MM/yyyy HH:mm",
                                    new CultureInfo("id-ID"));
                            return false;
                        }

                        return true;
                    });
                }
                else
                {
                    TimeLeft = IsWaitingTransfer
                        ? "EXPIRED"
                        : CurrentTopup.Expired.ToString("dd/MM/yyyy HH:mm",
                            new CultureInfo("id-ID"));
                }
            }

            if (ticketmodel != null)
            {
                // The ticket from the top-up form's response; the same offset and countdown logic
                // as the first branch follows.
                CurrentTopup = ticketmodel.Details.Ticket;
                TimeLeft = CurrentTopup.Expired.ToString("dd/MM/yyyy HH:mm",
                    new CultureInfo("id-ID"));

                IsWaitingTransfer = CurrentTopup.Status.Contains("waiting-t") ||
                                    CurrentTopup.Status.Contains("waiting t");
                var difftime = CurrentTopup.ServerTime - DateTime.Now;

                var date = DateTime.Now + difftime;
                if (CurrentTopup.Expired > date && IsWaitingTransfer)
                {
                    Device.StartTimer(TimeSpan.FromSeconds(1), () =>
                    {
                        date = DateTime.Now + difftime;
                        var diff = CurrentTopup.Expired - date;

                        TimeLeft = $"{diff.Hours}:{diff.Minutes}:{diff.Seconds}";
                        if (CurrentTopup.Expired <= date)
                        {
                            TimeLeft = IsWaitingTransfer
                                ? "EXPIRED"
                                : CurrentTopup.Expired.ToString("dd/MM/yyyy HH:mm",
                                    new CultureInfo("id-ID"));
                            return false;
                        }

                        return true;
                    });
                }
                else
                {
                    TimeLeft = IsWaitingTransfer
                        ? "EXPIRED"
                        : CurrentTopup.Expired.ToString("dd/MM/yyyy HH:mm",
                            new CultureInfo("id-ID"));
                }
            }
        }
    }
}
