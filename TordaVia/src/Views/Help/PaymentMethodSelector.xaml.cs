/*
 * Shows a payment screen for a transaction: a rendered snapshot of a view as a summary image, the
 * total fare in rupiah, an optional countdown, and payment methods fetched from the API or passed
 * in. The nested view model keeps the transaction and service ids, the fetched payment groups and
 * references to the page's total label, options view, paxpaid switch and admin fee label. Picking
 * a service or flipping the switch rewrites those controls with the chosen price. Confirming
 * pushes a payment web page with the checked service. The constructors wire the controls into the
 * view model before any of these handlers can run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Models.Flight;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Views.Flight;
using Prism;
using Prism.Ioc;
using Refit;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TordaVia.Views.Help
{
    public partial class PaymentMethodSelector : Xamarin.Forms.ContentPage
    {

        /// <summary>
        /// Filled from either constructor. The ReportPassenger overload copies only each
        /// passenger's full name. Read by the passenger list popup.
        /// </summary>
        public ObservableCollection<FlightTraveler> Travelers { get; }

        IGrassAPI _api;

        MyViewModel vm;

        public PaymentMethodSelector()
        {
            InitializeComponent();

        }

        /// <summary>
        /// The traveler count both sets the passenger label and is kept for the popup. The
        /// struck-through price label gets text only when it is shown. Pass loadpayment false when
        /// the caller will supply methods through SetPaymentMethod.
        /// </summary>
        public PaymentMethodSelector(View vstream, string trxid, double totalfare, double corets, bool coretvisible, ObservableCollection<FlightTraveler> travelers, bool loadpayment = true)
        {
            isTimerRunning = true;
            InitializeComponent();
            Travelers = travelers;

            Totalfare.Text = ToRupiah(totalfare);
            Totalfare1.Text = ToRupiah(totalfare);
            if (coretvisible)
            {
                Totalfarecoret.Text = ToRupiah(corets);
            }
            SwPaxpaid.Toggled += ToggleChanged;

            Totalfarecoret.IsVisible = coretvisible;

            Passcount.Text = travelers.Count.ToString() + " penumpang";
            BindingContext = vm = new MyViewModel();
            // The page keeps its own API client for loading methods. The view model creates
            // another one for its calls.
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            // The snapshot is rendered asynchronously on the main thread, so the image fills in
            // after construction returns. The stream factory wraps the same bytes in a new
            // MemoryStream on each call, so the image can be read again.
            Device.BeginInvokeOnMainThread(async () =>
            {
                byte[] ms = await DependencyService.Get<ILocalFileProvider>().SaveImageFromView("", vstream);
                summary.Source = ImageSource.FromStream(() => new MemoryStream(ms));
            });
            // Must run before any toggle or item click, because PaxpaidSwitch and OnItemClick
            // write straight into these controls.
            vm.SetViewControls(Totalfare1, SwOpts, SwPaxpaid, Adminfee);
            if (loadpayment)
            {
                LoadPaymentMethod(trxid);
            }
            


        }

        /// <summary>
        /// Same setup as the other constructor, but builds FlightTraveler entries from report
        /// passengers, carrying only the name.
        /// </summary>
        public PaymentMethodSelector(View vstream, string trxid, double totalfare, double corets, bool coretvisible, List<ReportPassenger> travelers, bool loadpayment = true)
        {
            isTimerRunning = true;
            InitializeComponent();
            Travelers = new ObservableCollection<FlightTraveler>();
            foreach(ReportPassenger p in travelers)
            {
                Travelers.Add(new FlightTraveler()
                {
                    Name = p.FullName
                });
            }

            Totalfare.Text = ToRupiah(totalfare);
            Totalfare1.Text = ToRupiah(totalfare);
            if (coretvisible)
            {
                Totalfarecoret.Text = ToRupiah(corets);
            }
            SwPaxpaid.Toggled += ToggleChanged;

            Totalfarecoret.IsVisible = coretvisible;

            Passcount.Text = travelers.Count.ToString() + " penumpang";
            BindingContext = vm = new MyViewModel();
            _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            Device.BeginInvokeOnMainThread(async () =>
            {
                byte[] ms = await DependencyService.Get<ILocalFileProvider>().SaveImageFromView("", vstream);
                summary.Source = ImageSource.FromStream(() => new MemoryStream(ms));
            });
            vm.SetViewControls(Totalfare1, SwOpts, SwPaxpaid, Adminfee);
            if (loadpayment)
            {
                LoadPaymentMethod(trxid);
            }



        }

        /// <summary>
        /// Controls the countdown started by SetExpired. The timer callback's return value keeps
        /// the timer going while true and stops it at the next tick once false.
        /// </summary>
        bool isTimerRunning = true;
        /// <summary>
        /// Ticks once a second. At expiry it hides the timer view and stops. Otherwise it shows the
        /// remaining time, with a day prefix only when days are above zero: 1 day 2 h 3 m 4 s shows
        /// 1:02:03:04, and 2 h 3 m 4 s shows 02:03:04.
        /// </summary>
        public void SetExpired(DateTime exp)
        {
           
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (exp <= DateTime.Now)
                {
                    isTimerRunning = false;
                    timerview.IsVisible = false;
                    return isTimerRunning;
                }
                else
                {
                    var ts = exp - DateTime.Now;
                    txtexp.Text = (ts.Days > 0 ? ts.Days.ToString() + ":" : "") + ts.Hours.ToString("D2") + ":" + ts.Minutes.ToString("D2") + ":" + ts.Seconds.ToString("D2");
                    return isTimerRunning;
                }
            });
        }

        /// <summary>
        /// Leaving the page makes the next tick return false, which ends the timer.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            isTimerRunning = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            isTimerRunning = true;
        }

        /// <summary>
        /// Forwards the switch state so the view model can swap between the nta price (off) and the
        /// paxpaid price (on).
        /// </summary>
        void ToggleChanged(object sender, ToggledEventArgs e)
        {
            vm.PaxpaidSwitch(e.Value);
        }
        
        /// <summary>
        /// Formats with the id-ID currency format, lowercases it, strips the "rp" symbol and
        /// prefixes "IDR", so grouping follows that culture's separators.
        /// </summary>
        public static string ToRupiah(double d)
        {
            return "IDR " + d.ToString("C", new CultureInfo("id-ID")).ToLower().Replace("rp", "").Trim();
        }

        /// <summary>
        /// Builds a numbered list such as "1. Name" per line. TrimEnd drops the newline after the
        /// last entry.
        /// </summary>
        async void ViewPassengerTapped(object sender, EventArgs e)
        {
            string phltr = "";
            int ix = 1;
            foreach (FlightTraveler flt in Travelers)
            {
                phltr += ix.ToString() + ". " + flt.Name + "\n";
                ix++;
            }
            await DisplayAlert("Penumpang", phltr.TrimEnd(), "OK");
        }

        /// <summary>
        /// Does the same preparation as LoadPaymentMethod, but for a response the caller already
        /// fetched. Only the group with Id "00" starts expanded, and services flagged IsGrass start
        /// checked, which is what CheckedService later reports. The spinner is hidden here too.
        /// </summary>
        public void SetPaymentMethod(GrassPaymentMethod res, string ids)
        {
            vm.SetTrxServiceId(ids, res.Details.ServiceId.ToString() ?? "");
            var pymts = res.Details.Payments.Select(x =>
            {
                x.IsExpanded = x.Id.Equals("00");
                return x;
            }).ToList();
            pymts.ForEach((x) =>
            {
                x.Services.ToList().ForEach((c) =>
                {
                    c.IsChecked = c.IsGrass;
                });
            });
            BindableLayout.SetItemsSource(ListPayment, pymts);
            BusyIndicator.IsVisible = false;
            vm.SetData(pymts);

        }

        /// <summary>
        /// Async void, so the constructor does not wait for it. Requests the methods for this
        /// client and transaction id with the authorization header, then prepares and binds them
        /// like SetPaymentMethod.
        /// </summary>
        async void LoadPaymentMethod(string ids)
        {
            try
            {
                var data = new
                {
                    grassclient = Constants.ClientId,
                    trxid = ids
                };
                BusyIndicator.IsVisible = true;
                var res = await _api.GetPaymentForAirline(data, Constants.Authorization);
                vm.SetTrxServiceId(ids, res.Details.ServiceId.ToString() ?? "");
                var pymts = res.Details.Payments.Select(x =>
                {
                    x.IsExpanded = x.Id.Equals("00");
                    return x;
                }).ToList();
                pymts.ForEach((x) =>
                {
                    x.Services.ToList().ForEach((c) =>
                    {
                        c.IsChecked = c.IsGrass;
                    });
                });
                BindableLayout.SetItemsSource(ListPayment, pymts);
                BusyIndicator.IsVisible = false;
                vm.SetData(pymts);

            }
            catch (Exception)
            {
                // On any failure the spinner is hidden, the list stays empty and a message is
                // shown.
                BusyIndicator.IsVisible = false;
                vm.SetData(new List<PaymentPayment>());
                await DisplayAlert("KESALAHAN", "Gagal memuat metode pembayaran.", "OK");
            }

        }

        /// <summary>
        /// Closes the page by popping the modal stack of the application's main page.
        /// </summary>
        void ClosePage(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopModalAsync();
        }

        /// <summary>
        /// Holds no controls of its own. It reads and writes the page's controls handed over by
        /// SetViewControls. _p3 is cast to Switch wherever it is used, so it must be a Switch.
        /// </summary>
        public class MyViewModel : INotifyPropertyChanged
        {
            string _trxid, _serviceid;
            IGrassAPI _api;
            List<PaymentPayment> _payments;
            Label _p1;
            View _p2;
            View _p3;
            Label _adminfee;
            public event PropertyChangedEventHandler PropertyChanged;

            void OnPropertyChanged([CallerMemberName] string propertyName = null)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

            public void SetTrxServiceId(string trxid, string serviceid)
            {
                _trxid = trxid;
                _serviceid = serviceid;
            }
            public MyViewModel()
            {
                _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
            }

            public void SetData(List<PaymentPayment> payments)
            {
                _payments = payments;
            }

            public void SetViewControls(Label p1, View p2, View p3, Label adminfee)
            {
                _p1 = p1;
                _p2 = p2;
                _p3 = p3;
                _adminfee = adminfee;
            }

            /// <summary>
            /// Set to 0.8 when the chosen service carries an admin fee and to 0 otherwise. It is
            /// the only property here that raises PropertyChanged.
            /// </summary>
            double _IsFeeShow;
            public double IsFeeShow
            {
                get { return _IsFeeShow; }
                set
                {
                    _IsFeeShow = value;
                    OnPropertyChanged("IsFeeShow");
                }
            }

            /// <summary>
            /// Sends the payment with status "paxpaid" or "nta" taken from the switch, and shows a
            /// processing message around the call.
            /// </summary>
            async void PaywithGrasspay(string trxid, string paymentid, string serviceid)
            {
                try
                {
                    var data = new
                    {
                        grassclient = Constants.ClientId,
                        trxid,
                        paymentid,
                        serviceid,
                        status = ((Switch)_p3).IsToggled ? "paxpaid" : "nta",
                    };
                    DependencyService.Get<IMessage>().Show("Memproses...");

                    await Task.Delay(600);

                    var res = await _api.CreatePayment(data, Constants.Authorization);

                    DependencyService.Get<IMessage>().Hide();
                    // On a 200 code the report page is pushed first. Then every stacked page whose
                    // title contains "Metode Pembayaran" or equals "Pembayaran" is removed, so
                    // going back skips the payment screens. Any other code shows the first status
                    // message.
                    if (res.Status.Code == 200)
                    {
                        await Application.Current.MainPage.Navigation.PushAsync(new FlightDetailReportPage(new ReportPayment()
                        {
                            Name = trxid
                        }));
                        Application.Current.MainPage.Navigation.NavigationStack.ToList().ForEach((f) =>
                        {
                            if (f.Title.Contains("Metode Pembayaran") || f.Title.Equals("Pembayaran"))
                            {
                                Application.Current.MainPage.Navigation.RemovePage(f);
                            }
                        });
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("KESALAHAN", "Gagal melakukan pembayaran, " + res.Status.Message[0], "OK");
                    }

                }
                catch (Exception ex)
                {
                    await Application.Current.MainPage.DisplayAlert("KESALAHAN", "Gagal melakukan pembayaran. " + ex.Message, "OK");
                }
            }

            /// <summary>
            /// The selected service: the first checked one found across all groups, or null when
            /// none is checked.
            /// </summary>
            PaymentService CheckedService => _payments?.FirstOrDefault(x => x.Services.Any(c => c.IsChecked))?.Services.FirstOrDefault(c => c.IsChecked);

            internal void PaxpaidSwitch(bool value)
            {
                // The selected service's paxpaid price sits at index 1 and its nta price at index
                // 0, but the admin fee is always read from index 0. For example, with index 0 at
                // 500000/admin 5000 and index 1 at 550000, switching on shows IDR 555.000.
                var cmethod = CheckedService;
                _p1.Text = ToRupiah(cmethod.PriceServicePayment[value ? 1 : 0].Price + cmethod.PriceServicePayment[0].Admin);
                _adminfee.Text = ToRupiah(cmethod.PriceServicePayment[0].Admin);
                IsFeeShow = cmethod.PriceServicePayment[0].Admin > 0 ? 0.8 : 0;
            }

            /// <summary>
            /// The getter builds a new Command on each read. After the user confirms, the checked
            /// service's Id, the stored ids and the switch state go to the payment web page.
            /// </summary>
            public ICommand OnBayarClicked
            {
                get
                {
                    return new Command(async () =>
                    {
                        if (!await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("KONFIRMASI", "Pastikan metode pembayaran yang anda pilih sudah sesuai. Lanjutkan transaksi?", "Ya", "Tidak"))
                        {
                            return;
                        }
                        // SetPaymentMethod and LoadPaymentMethod preselect the IsGrass services.
                        // If none is checked, the agent is asked to choose a method.
                        var cmethod = CheckedService;
                        if (cmethod == null)
                        {
                            await Application.Current.MainPage.DisplayAlert("KESALAHAN", "Silakan pilih metode pembayaran.", "OK");
                            return;
                        }
                        await Application.Current.MainPage.Navigation.PushAsync(new PaymentWebPage(_trxid, cmethod.Id, _serviceid, ((Switch)_p3).IsToggled ? "paxpaid" : "nta"));
                    });
                }
            }
            /// <summary>
            /// Clicks are ignored until a transaction id is stored, which happens when methods are
            /// loaded or set, and for unavailable services.
            /// </summary>
            public ICommand OnItemClick
            {
                get
                {
                    return new Command<PaymentService>((xo) =>
                    {
                        if (string.IsNullOrEmpty(_trxid))
                        {
                            return;
                        }
                        if (xo.IsNotAvailable)
                        {
                            return;
                        }
                        // The total always restarts from the nta price plus admin fee: price
                        // 500000 with admin 5000 shows IDR 505.000.
                        _p1.Text = ToRupiah(xo.PriceServicePayment[0].Price + xo.PriceServicePayment[0].Admin);
                        _adminfee.Text = ToRupiah(xo.PriceServicePayment[0].Admin);
                        IsFeeShow = xo.PriceServicePayment[0].Admin > 0 ? 0.8 : 0;
                        var cmethod = CheckedService;
                        // Clicking the service whose method is already checked stops here, after
                        // the price refresh but before the selection and switch reset.
                        if (cmethod != null && cmethod.PaymentMethodId.Equals(xo.PaymentMethodId))
                        {
                            return;
                        }
                        // The options view appears only when the service has more than one price
                        // entry, meaning both nta and paxpaid prices exist.
                        _p2.IsVisible = xo.PriceServicePayment.Count > 1;
                        foreach (var i in _payments.ToList())
                        {
                            var cm = i.Services.FirstOrDefault(x => x.IsChecked);
                            if (cm != null)
                            {
                                // The service is taken out and put back at the same index around
                                // the flag change. It keeps its position while its group's list
                                // registers a removal and insertion there.
                                var ix = i.Services.IndexOf(cm);
                                i.Services.RemoveAt(ix);
                                cm.IsChecked = false;
                                i.Services.Insert(ix, cm);
                            }

                            // Only a group holding a service with the clicked method id gets the
                            // clicked service checked, re-inserted the same way.
                            if (i.Services.Any(c => c.PaymentMethodId.Equals(xo.PaymentMethodId)))
                            {
                                var itm = i.Services.IndexOf(xo);
                                i.Services.RemoveAt(itm);
                                xo.IsChecked = true;
                                i.Services.Insert(itm, xo);
                            }
                        }
                        ((Switch)_p3).IsToggled = false;
                    });
                }
            }
        }
    }
}
