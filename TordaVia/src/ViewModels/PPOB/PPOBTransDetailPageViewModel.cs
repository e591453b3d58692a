/*
 * Shows the detail of one PPOB transaction. OnNavigatedTo reads a transaction id from the
 * navigation parameters, and LoadTransData fetches the report through the Refit client. It then
 * turns the transaction's detail fields into key/value rows in PPOBData, sets a status colour and
 * a logo, and appends point and profit rows. The view must hand itself over through SetPage,
 * because a one-shot timer after loading calls back into that page. Tapping a row copies its value
 * to the clipboard, and in the designer the constructor fills the same rows from a built-in sample
 * response.
 */
using System;
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using TordaVia.Models;
using TordaVia.Models.APIModels.PPOB;
using Prism.Services;
using TordaVia.Services.API;
using Refit;
using Xamarin.Forms;
using TordaVia.Services;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using TordaVia.Utils;

namespace TordaVia.ViewModels.PPOB
{
    public class PPOBTransDetailPageViewModel : BindableBase, INavigatedAware
    {
        /// <summary>
        /// Navigation parameter key under which the caller passes the transaction id as a string;
        /// OnNavigatedTo reads it.
        /// </summary>
        public static readonly string PPOB_TRANS_ID = "ppob.tans.id";

        DelegateCommand<PPOBKeyValue> _itemSelected;
        private string _period;
        private string _name;
        private PPOBDetailsTransactions _curTrans;
        private IGrassAPI _api;
        /// <summary>
        /// Set only through SetPage; LoadTransData's timer dereferences it, so it must be assigned
        /// before a load finishes.
        /// </summary>
        private Views.PPOB.PPOBTransDetailPage CurrentPage;
        private readonly IPageDialogService _dialogService;
        private Color _statusColor = Color.White;

        public PPOBTransDetailPageViewModel(INavigationService navigationService, IPageDialogService dialogService)
        {
            _dialogService = dialogService;
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            // Only the visual designer takes this branch, so the page previews with sample rows;
            // at run time PPOBData starts empty and is filled by LoadTransData.
            if (DesignMode.IsDesignModeEnabled)
            {
                var response = JsonConvert.DeserializeObject<PpobDetailModel>("{\n    \"status\": {\n        \"code\": 200,\n        \"confirm\": \"success\",\n        \"message\": [\n            \"Berhasil mendapatkan detail report\"\n        ]\n    },\n    \"details\": {\n        \"transactions\": {\n            \"id\": 28635,\n            \"service\": 10,\n            \"number\": \"162603400230\",\n            \"qty\": 1,\n            \"nta\": 550550,\n            \"nra\": 500,\n            \"pr\": 0,\n            \"paxpaid\": 556000,\n            \"markup\": 0,\n            \"status\": \"SUCCESS\",\n            \"created_at\": \"2019-03-13 09:11:19\",\n            \"updated_at\": \"2019-03-13 09:11:23\",\n            \"device\": \"web\",\n            \"on_check\": 0,\n            \"detail\": {\n                \"customer_name\": \"SAMPLE FOUNDATION\",\n                \"period\": \"MAR 2019\",\n                \"nominal\": 553000,\n                \"admin\": 3000,\n                \"ref\": \"1302071044\",\n                \"tag_months\": [\n                    {\n                        \"month\": 1,\n                        \"bill\": 553000\n                    }\n                ]\n            },\n            \"product_name\": \"Speedy\",\n            \"commission\": {\n                \"nra\": 2450,\n                \"pusat\": 1025,\n                \"nrc\": 225,\n                \"np\": \"0.11250\",\n                \"fsb\": 1200,\n                \"member\": 1200,\n                \"upline\": 0,\n                \"share\": 0\n            },\n            \"parent_product_name\": \"Internet\",\n            \"sip_service\": {\n                \"id\": 44,\n                \"name\": \"Speedy\",\n                \"code\": \"speedy\"\n            }\n        }\n    }\n}");
                // Keys containing name, token, nominal or period are marked Focused, e.g.
                // "customer_name" matches and "ref" does not.
                var rg = new Regex(".*(name|token|nominal|period).*");
                CurTrans = response.Details.Transactions;
                foreach (var value in response.Details.Transactions.Detail)
                {
                    if (value.Value is string)
                    {
                        PPOBData.Add(new PPOBKeyValue()
                        {
                            Key = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(value.Key.Replace("_", " ")),
                            Focused = rg.Match(value.Key).Success,
                            Value = value.Value != null ? value.Value.ToString() : "",
                            Divider = true
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Runs as async void from OnNavigatedTo, so the caller does not wait. Every failure inside
        /// the try, including a non-200 status, ends in an alert rather than an exception.
        /// </summary>
        public async void LoadTransData(string transid)
        {
            DependencyService.Get<IMessage>().Show("Memuat Detail...");
            try
            {
                // The request pairs the client id with the transaction id.
                var body = new PostRequest<string, string>(Constants.ClientId, transid);
                Console.WriteLine("LOAD DETAIL TRANS: " + JsonConvert.SerializeObject(body));
                var response = await _api.GetPPOBReportDetail(body, Constants.Authorization);
                DependencyService.Get<IMessage>().Hide();
                // A non-200 status shows only the first server message and leaves PPOBData,
                // CurTrans and StatusColor untouched.
                if (response.Status.Code != 200)
                {
                    await _dialogService.DisplayAlertAsync("KESALAHAN", response.Status.Message[0] ?? "", "OK");
                    return;
                }

                // Same focus pattern as the design-time sample, so live and preview rows highlight
                // the same keys.
                var rg = new Regex(".*(name|token|nominal|period).*");
                CurTrans = response.Details.Transactions;
                // "SUCCESS" maps to green and "FAILED" to red; any other status, such as a pending
                // one, falls through to amber. The comparison is case-sensitive, so "success"
                // would also get amber.
                StatusColor = CurTrans.Status.Equals("SUCCESS") ? Color.FromHex("#17c158") : CurTrans.Status.Equals("FAILED") ? Color.Red : Color.FromHex("#f4c242");
                // Service 6 takes its logo from the phone number's prefix; every other service
                // builds an image path from the sip service code.
                CurTrans.Logo = CurTrans.Service == 6 ? PhoneToLogo(CurTrans.Number) : "http://api.example/testing/dev/assets/ppob/" + CurTrans.SipService.Code + ".png";
                Console.WriteLine("logo>> " + CurTrans.SipService.Code);
                // With no detail dictionary, the page shows only the point and profit rows.
                if (response.Details.Transactions.Detail == null)
                {
                    if ((bool)Application.Current.Resources["ShowNp"])
                    {
                        PPOBData.Add(new PPOBKeyValue()
                        {
                            Key = "NILAI POIN",
                            Value = CurTrans.Commission.Np,
                            Divider = false
                        });
                    }
                    // Profit is the member commission formatted as currency in the id-ID culture,
                    // so the rupiah symbol and Indonesian digit grouping are used.
                    PPOBData.Add(new PPOBKeyValue()
                    {
                        Key = "PROFIT",
                        Focused = true,
                        Value = CurTrans.Commission.Member.ToString("C", System.Globalization.CultureInfo.GetCultureInfo("id-ID")),
                        Divider = false
                    });
                }
                else
                {
                    // Each detail entry becomes one row, in the dictionary's enumeration order,
                    // followed by the point and profit rows below.
                    foreach (var value in response.Details.Transactions.Detail)
                    {
                        // Only string values become rows; numbers, nested objects and nulls are
                        // skipped.
                        if (value.Value is string)
                        {
                            // Values that are empty once spaces are trimmed are left out, so blank
                            // fields produce no row.
                            if (!string.IsNullOrEmpty(Utils.Utils.TrimSpacesBetweenString(value.Value != null ? value.Value.ToString() : "")))
                            {
                                // Any key containing "period" also feeds the Period property; if
                                // several match, the last one read wins.
                                if (value.Key.Contains("period"))
                                {
                                    this.Period = value.Value != null ? value.Value.ToString() : "";
                                }
                                // The key title-cased with underscores turned to spaces, e.g.
                                // "customer_name" becomes "Customer Name".
                                PPOBData.Add(new PPOBKeyValue()
                                {
                                    Key = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(value.Key.Replace("_", " ")),
                                    Focused = rg.Match(value.Key).Success,
                                    Value = value.Value != null ? value.Value.ToString() : "",
                                    Divider = true
                                });
                            }
                        }
                    }

                    // The point-value row depends on the ShowNp flag in the application resources,
                    // cast directly to bool.
                    if ((bool)Application.Current.Resources["ShowNp"])
                    {
                        PPOBData.Add(new PPOBKeyValue()
                        {
                            Key = "NILAI POIN",
                            Value = CurTrans.Commission.Np,
                            Divider = false
                        });
                    }
                    PPOBData.Add(new PPOBKeyValue()
                    {
                        Key = "PROFIT",
                        Focused = true,
                        Value = CurTrans.Commission.Member.ToString("C", System.Globalization.CultureInfo.GetCultureInfo("id-ID")),
                        Divider = false
                    });
                }

                // The timer callback returns false, so SetScale runs once, one second after the
                // rows are added, giving the list time to lay out.
                Device.StartTimer(new TimeSpan(0, 0, 1), () =>
                 {
                     this.CurrentPage.SetScale();
                     return false;
                 });

            }
            catch (Exception e)
            {
                // Clears the loading message first so the error alert is not left behind it; the
                // exception message is appended straight after the fixed text.
                DependencyService.Get<IMessage>().Hide();
                await _dialogService.DisplayAlertAsync("KESALAHAN", "GAGAL MEMUAT DETAIL TRANSAKSI" + e.Message, "OK");
            }
        }

        public DelegateCommand<PPOBKeyValue> ItemSelected
        {
            // Created lazily on first access and then reused.
            get { return _itemSelected ?? (_itemSelected = new DelegateCommand<PPOBKeyValue>(OnItemSelectedExecuted)); }
        }

        /// <summary>
        /// The clipboard write is started but not awaited, so the "Disalin" toast can show before
        /// the copy completes. A null value is copied as an empty string.
        /// </summary>
        void OnItemSelectedExecuted(PPOBKeyValue ppob)
        {
            Xamarin.Essentials.Clipboard.SetTextAsync(ppob.Value ?? "");
            DependencyService.Get<IMessage>().ShortAlert("Disalin");
        }

        /// <summary>
        /// Maps a phone number to a local operator logo file name, using the five digits after the
        /// leading 0.
        /// </summary>
        private string PhoneToLogo(string value)
        {
            var logo = "";
            Regex respati = new Regex("^(823|852|853|851|821|822|813|811|812)");
            Regex indosat = new Regex("^(815|816|858|856|857|814|855)");
            Regex xl = new Regex("^(817|818|819|877|878|859)");
            Regex three = new Regex("^(897|898|899|896|895)");
            Regex axis = new Regex("^(838|831|832|833|834)");
            Regex bolt = new Regex("(999|998)");
            Regex byu = new Regex("^(85155|85156|85157|85158)");
            Regex smartfren = new Regex("^(881|882|883|884|885|886|887|888|889)");
            if (value == null)
            {
                return "";
            }

            // The length check of more than 5 keeps Substring(1, 5) in range. Numbers not starting
            // with 0 get "blank_logo", and a null number returns an empty string.
            if (value.Trim().StartsWith("0") && value.Length > 5)
            {
                var head = value.Substring(1, 5);
                // The five-digit patterns are tried before the three-digit ones. For example,
                // "085155..." gives head "85155", which matches here even though the next pattern
                // also accepts "851", so the order of these branches decides the result.
                if (byu.Match(head).Success)
                {
                    logo = "operator_seluler_byu.png";
                }
                else if (respati.Match(head).Success)
                {
                    logo = "operator_seluler_tsel.png";
                }
                else if (indosat.Match(head).Success)
                {
                    logo = "operator_seluler_indosat.png";
                }
                else if (xl.Match(head).Success)
                {
                    logo = "operator_seluler_xl.png";
                }
                else if (three.Match(head).Success)
                {
                    logo = "operator_seluler_tri.png";
                }
                else if (axis.Match(head).Success)
                {
                    logo = "operator_selular_axis.png";
                }
                else if (smartfren.Match(head).Success)
                {
                    logo = "operator_seluler_smartfren.png";
                }
                else if (bolt.Match(head).Success)
                {
                    logo = "operator_seluler_bolt.png";
                }
                else
                {
                    // Used when the number starts with 0 but no prefix pattern matches.
                    logo = "operator_seluler_null.png";
                }
            }
            else
            {
                logo = "blank_logo";
            }
            return logo;
        }

        public Color StatusColor
        {
            get => _statusColor;
            set => SetProperty(ref _statusColor, value);
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {

        }

        public string Period { get => _period; set => SetProperty(ref _period, value); }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // A missing or empty id leaves the page without any load.
            var transid = parameters.GetValue<string>(PPOB_TRANS_ID);
            if (!string.IsNullOrEmpty(transid))
            {
                LoadTransData(transid);
            }
        }

        /// <summary>
        /// Called by the view to give this model the page whose SetScale runs after loading.
        /// </summary>
        internal void SetPage(Views.PPOB.PPOBTransDetailPage pPOBTransDetailPage)
        {
            this.CurrentPage = pPOBTransDetailPage;
        }

        public string Name { get => _name; set => SetProperty(ref _name, value); }
        public PPOBDetailsTransactions CurTrans { get => _curTrans; set => SetProperty(ref _curTrans, value); }

        ObservableCollection<PPOBKeyValue> _ppobData = new ObservableCollection<PPOBKeyValue>();
        /// <summary>
        /// Rows bound by the view; LoadTransData appends to this same collection instance.
        /// </summary>
        public ObservableCollection<PPOBKeyValue> PPOBData { get => _ppobData; set => SetProperty(ref _ppobData, value); }
    }
}
