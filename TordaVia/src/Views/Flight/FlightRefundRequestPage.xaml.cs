/*
 * Builds a refund or rebook request in code around the XAML controls: one check box per passenger,
 * and a Leg each for departure and return, filtered from the booking's itineraries. For a rebook,
 * choosing a new date on a leg runs LoadFares, which searches the domestic or international
 * schedule for the same flights and lets the user tap one class per flight into Leg.Picked.
 * Send_Clicked validates the ticks, fares and password, asks for confirmation, posts a
 * FlightRefundReq to the refund or rebook endpoint and pops the page on success.
 * setDepRefundEnable and setRetRefundEnable can be chained after construction to lock a leg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Acr.UserDialogs;
using Refit;
using TordaVia.Models.APIModels.Flight;
using TordaVia.Models.Flight;
using TordaVia.Services;
using TordaVia.Services.API;
using TordaVia.Views.Help;
using Xamarin.Forms;

namespace TordaVia.Views.Flight
{
    /// <summary>
    /// A refund or rebook request for a transaction (opened from FlightDetailReportPage): the passengers and legs it is
    /// for, for a rebook each leg's new date and class on the same flights, confirmed with the password; sent through
    /// /airlines/refund or /airlines/rebook.
    /// </summary>
    public partial class FlightRefundRequestPage : ContentPage
    {
        /// <summary>
        /// One Refit client per page instance, shared by LoadFares and Send_Clicked.
        /// </summary>
        private readonly IGrassAPI _api = RestService.For<IGrassAPI>(Constants.API_ENDPOINT);
        private readonly ReportTransaction _tx;
        private readonly bool _isRefund;
        private readonly Leg _dep;
        private readonly Leg _ret;

        /// <summary>
        /// When depFlightNos or retFlightNos is empty, the Leg uses its own flight numbers joined
        /// with commas.
        /// </summary>
        public FlightRefundRequestPage(ReportTransaction tx, bool isRefund, string depFlightNos, string retFlightNos)
        {
            InitializeComponent();
            _tx = tx;
            _isRefund = isRefund;
            Title = isRefund ? "Refund Tiket" : "Rebook Tiket";
            SendButton.Text = isRefund ? "AJUKAN REFUND" : "AJUKAN REBOOK";
            TrxLabel.Text = $"Kode Booking: {tx.Pnr} · No. Transaksi: {tx.Id}";
            foreach (var p in tx.Passengers)
            {
                // The tick state lives on the passenger objects, so it is reset here to match the
                // new, unticked box.
                p.IsChecked = false;
                var check = new CheckBox();
                // Only the model follows the box; nothing sets the box from IsChecked.
                check.CheckedChanged += (s, e) => p.IsChecked = e.Value;
                PassengerList.Children.Add(Row(check, $"{p.Title} {p.FullName} ({p.Umur})"));
            }
            // Itineraries of every booking are flattened, then split by DepartReturnId: "d" marks
            // a departure leg and "r" a return leg.
            var itineraries = tx.Booking.SelectMany(b => b.Itineraries).ToList();
            _dep = new Leg(this, DepLeg, "Pergi", itineraries.Where(i => i.DepartReturnId == "d").ToList(), depFlightNos);
            _ret = new Leg(this, RetLeg, "Pulang", itineraries.Where(i => i.DepartReturnId == "r").ToList(), retFlightNos);
        }

        /// <summary>
        /// Returns the page so that both setters can be chained onto the constructor call.
        /// </summary>
        public FlightRefundRequestPage setDepRefundEnable(bool enable)
        {
            _dep.Enable(enable);
            return this;
        }

        public FlightRefundRequestPage setRetRefundEnable(bool enable)
        {
            _ret.Enable(enable);
            return this;
        }

        /// <summary>
        /// A check box with its text; a tap on the text turns it too.
        /// </summary>
        private static View Row(CheckBox check, string text)
        {
            var row = new StackLayout { Orientation = StackOrientation.Horizontal };
            row.Children.Add(check);
            row.Children.Add(new Label { Text = text, TextColor = Color.FromHex("#333333"), VerticalOptions = LayoutOptions.Center });
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                // A box disabled by Leg.Enable ignores taps on its text as well.
                if (check.IsEnabled)
                    check.IsChecked = !check.IsChecked;
            };
            row.GestureRecognizers.Add(tap);
            return row;
        }

        /// <summary>
        /// One direction of the trip: whether it is asked for and, for a rebook, the new date and the class picked on each
        /// of its flights.
        /// </summary>
        private sealed class Leg
        {
            public readonly CheckBox Check = new CheckBox();
            public readonly DatePicker Date = new DatePicker { Format = "dd MMM yyyy", MinimumDate = DateTime.Today };
            public readonly StackLayout Fares = new StackLayout();
            public readonly Dictionary<string, RebookAirForm> Picked = new Dictionary<string, RebookAirForm>();
            public readonly string Name;
            public readonly string FlightNos;
            public readonly string Org;
            public readonly string Des;
            private readonly Label _note = new Label { TextColor = Color.Red, IsVisible = false };

            public Leg(FlightRefundRequestPage page, StackLayout host, string name, List<ReportItinerary> its, string flightNos)
            {
                Name = name;
                // A direction with no itineraries is hidden and returns early, leaving FlightNos,
                // Org and Des null and its check box outside the page.
                host.IsVisible = its.Count > 0;
                if (its.Count == 0)
                    return;
                // For example, flights A1 then B2 give "A1,B2". That string is later matched whole
                // against a schedule entry.
                FlightNos = string.IsNullOrEmpty(flightNos) ? string.Join(",", its.Select(i => i.FlightNumber)) : flightNos;
                Org = its[0].Std;
                // Origin is the first flight's departure and destination is the last flight's
                // arrival, so a connecting trip is searched as one route.
                Des = its[its.Count - 1].Sta;
                host.Children.Add(Row(Check, $"{name}: {FlightNos} ({Org} → {Des}, {its[0].Etd:dd MMM yyyy})"));
                host.Children.Add(_note);
                // A refund needs only the check box, so the date picker and class list are built
                // only for a rebook.
                if (page._isRefund)
                    return;
                Date.AutomationId = name + "Date";
                // The picker starts on the original departure date, and MinimumDate keeps it from
                // going before today.
                Date.Date = its[0].Etd.Date;
                var rebook = new StackLayout { IsVisible = false, Children = { new Label { Text = "Tanggal baru" }, Date, Fares } };
                Check.CheckedChanged += (s, e) => rebook.IsVisible = e.Value;
                // Each newly chosen date reloads the classes and drops the picks made for the
                // previous date.
                Date.DateSelected += (s, e) => page.LoadFares(this, e.NewDate);
                host.Children.Add(rebook);
            }

            /// <summary>
            /// The fare ids of the new classes in flight order (an international fare covers them all), or null while a
            /// flight has none picked.
            /// </summary>
            public string FareId => Picked.TryGetValue(FlightNos, out var all) ? all.FareId
                : FlightNos.Split(',').All(Picked.ContainsKey) ? string.Join(",", FlightNos.Split(',').Select(n => Picked[n].FareId)) : null;

            /// <summary>
            /// Disabling unticks the leg and shows the note under it. Enabling only turns the box
            /// back on and leaves any note that is already shown.
            /// </summary>
            public void Enable(bool enable)
            {
                Check.IsEnabled = enable;
                if (enable)
                    return;
                Check.IsChecked = false;
                _note.Text = $"Penerbangan {Name.ToLower()} tidak dapat direfund";
                _note.IsVisible = true;
            }
        }

        /// <summary>
        /// The classes of the leg's flights on the new date, each a tap to pick.
        /// </summary>
        private async void LoadFares(Leg leg, DateTime date)
        {
            // Picks and rows from a previous date are cleared before the search, so an old class
            // cannot stay in Picked.
            leg.Picked.Clear();
            leg.Fares.Children.Clear();
            var query = new SearchDomestic
            {
                ClientId = Constants.ClientId, Origin = leg.Org, Destination = leg.Des, Flight = FlightModes.OneWay,
                DepartDate = date, Adult = _tx.Adt, Child = _tx.Chd, Infant = _tx.Inf,
            };
            UserDialogs.Instance.ShowLoading("Mencari jadwal...");
            var fares = new List<RebookAirForm>();
            string message = null;
            try
            {
                // An IsInternational of 0 selects the domestic schedule search; any other value
                // selects the international one.
                if (_tx.IsInternational == 0)
                {
                    var res = await _api.GetScheduleDomestic(query, Constants.Authorization, CancellationToken.None);
                    message = res.Status.Code != 200 ? res.Status.Message.FirstOrDefault() : null;
                    // Only the schedule entry whose FlightNo equals the leg's whole FlightNos
                    // string is used, and its classes across all its flights become the choices.
                    // If no entry matches, fares stays empty.
                    var ticket = res.Details?.Schedule?.Departure?.Select(x => new FlightTicket(x)).FirstOrDefault(t => t.FlightNo == leg.FlightNos);
                    fares.AddRange(ticket?.FlightsDom.SelectMany(f => f.Fares).Select(f => new RebookAirForm
                    {
                        Ac = f.Ac, FlightNo = f.FlightNo, ClassLabel = f.ClassLabel, SubClass = f.SubClass, SeatAvb = f.SeatAvb,
                        TotalFare = f.TotalFare, EstimationPrice = f.EstimationPrice, FareId = f.SelectedIDdep,
                    }) ?? new RebookAirForm[0]);
                }
                else
                {
                    var intl = new SearchIntl
                    {
                        ClientId = query.ClientId, Origin = query.Origin, Destination = query.Destination, AirlineCode = "",
                        Flight = query.Flight, DepartDate = date, Adult = query.Adult, Child = query.Child, Infant = query.Infant,
                    };
                    // The international response is read as raw content and parsed with
                    // ScheduleIntlModel.FromJson.
                    var res = ScheduleIntlModel.FromJson(await (await _api.GetScheduleIntl(intl, Constants.Authorization, CancellationToken.None)).Content.ReadAsStringAsync());
                    message = res.Status.Code != 200 ? res.Status.Message.FirstOrDefault() : null;
                    var ticket = res.Details?.Schedule?.Departure?.Select(x => new FlightTicket(x)).FirstOrDefault(t => t.FlightNo == leg.FlightNos);
                    // Every international fare is keyed by the ticket's FlightNo, which equals
                    // leg.FlightNos, so Leg.FareId finds the pick under the whole string.
                    fares.AddRange(ticket?.FlightObjIntl.Fares.Select(f => new RebookAirForm
                    {
                        Ac = ticket.AirlineCode, FlightNo = ticket.FlightNo, ClassLabel = "Ekonomi", SeatAvb = f.SeatAvl,
                        TotalFare = f.TotalFare, EstimationPrice = f.EstimationPrice, FareId = f.FareID,
                    }) ?? new RebookAirForm[0]);
                }
            }
            catch (Exception e)
            {
                Utils.Utils.SendErrReport(e);
                message = "Gagal memuat jadwal. " + e.Message;
            }
            // Runs after both success and failure, because the catch does not return.
            UserDialogs.Instance.HideLoading();
            if (fares.Count == 0)
            {
                // A server message or exception text is shown if there is one; otherwise the
                // flight is reported as unavailable on that date.
                leg.Fares.Children.Add(new Label { Text = message ?? $"Penerbangan {leg.FlightNos} tidak tersedia pada tanggal ini", TextColor = Color.Red });
                return;
            }
            var labels = new List<(RebookAirForm fare, Label label)>();
            foreach (var f in fares)
            {
                // For example, flight A1, class Ekonomi, sub-class Y gives "A1 · Ekonomi (Y) · "
                // followed by RealPrice in rupiah.
                f.Label = $"{f.FlightNo} · {f.ClassLabel}{(string.IsNullOrEmpty(f.SubClass) ? "" : " (" + f.SubClass + ")")} · {PaymentMethodSelector.ToRupiah(f.RealPrice)}";
                var label = new Label { Text = f.Label, Padding = new Thickness(0, 6) };
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) =>
                {
                    // A flight keeps one pick: a tap replaces any earlier class for the same
                    // flight number. Every label is then redrawn, with a tick on each fare still
                    // in Picked.
                    leg.Picked[f.FlightNo] = f;
                    foreach (var (x, l) in labels)
                        l.Text = (leg.Picked.ContainsValue(x) ? "✓ " : "") + x.Label;
                };
                label.GestureRecognizers.Add(tap);
                labels.Add((f, label));
                leg.Fares.Children.Add(label);
            }
        }

        private async void Send_Clicked(object sender, EventArgs e)
        {
            var word = _isRefund ? "refund" : "rebook";
            // Returns null when the leg is unticked; otherwise it joins the ids of ticked
            // passengers whose ticket is issued on that leg. If passengers 11 and 12 are ticked
            // and only 12 is issued, the result is "12", and an empty string means none qualify.
            string Ids(Leg leg, Func<ReportPassenger, bool> issued) => leg.Check.IsChecked
                ? string.Join(",", _tx.Passengers.Where(p => p.IsChecked && issued(p)).Select(p => p.Id)) : null;
            var depIds = Ids(_dep, p => p.IsDepartIssued);
            var retIds = Ids(_ret, p => p.IsReturnIssued);
            // For a rebook, this finds the first ticked leg whose FareId is still null so the
            // error can name it.
            var pending = new[] { _dep, _ret }.FirstOrDefault(l => l.Check.IsChecked && l.FareId == null);
            string error = null;
            // Checks run in order and only the first failing one is shown: passengers, legs,
            // issued tickets, new fares, then password.
            if (!_tx.Passengers.Any(p => p.IsChecked))
                error = "Pilih penumpang yang akan di" + word;
            else if (depIds == null && retIds == null)
                error = "Pilih penerbangan yang akan di" + word;
            else if (depIds == "" || retIds == "")
                error = "Tiket penumpang yang dipilih tidak dapat di" + word;
            else if (!_isRefund && pending != null)
                error = "Pilih jadwal baru penerbangan " + pending.Name.ToLower();
            else if (string.IsNullOrEmpty(PasswordEntry.Text))
                error = "Masukkan password Anda untuk konfirmasi";
            if (error != null)
            {
                await DisplayAlert("KESALAHAN", error, "OK");
                return;
            }
            // The two-button DisplayAlert returns true only for "Ya".
            if (!await DisplayAlert("Konfirmasi", $"Ajukan {word} tiket {_tx.Pnr}?", "Ya", "Tidak"))
                return;
            // When the return leg is unticked, ReturnPassengerId stays null while
            // DeparturePassengerId falls back to an empty string. Fare ids go only with a rebook
            // and only for legs with ids, and both picker dates are always sent.
            var req = new FlightRefundReq
            {
                ClientId = Constants.ClientId,
                Password = PasswordEntry.Text,
                TransactionId = _tx.Id.ToString(),
                DeparturePassengerId = depIds ?? "",
                ReturnPassengerId = retIds,
                DepFareId = _isRefund || depIds == null ? null : _dep.FareId,
                RetFareId = _isRefund || retIds == null ? null : _ret.FareId,
                TglDep = _dep.Date.Date,
                TglRet = _ret.Date.Date,
            };
            UserDialogs.Instance.ShowLoading("Memproses...");
            try
            {
                var res = _isRefund ? await _api.FlightRefundRequest(req, Constants.Authorization, CancellationToken.None)
                    : await _api.FlightRebookRequest(req, Constants.Authorization, CancellationToken.None);
                // Loading is hidden before any alert, so the alert is not drawn under the dialog.
                UserDialogs.Instance.HideLoading();
                if (res.Status.Code != 200)
                {
                    await DisplayAlert("GAGAL", res.Status.Message.FirstOrDefault() ?? "", "OK");
                    return;
                }
                // res.Details.Id is the number of the created request, and the page closes after
                // the alert is dismissed.
                await DisplayAlert(Title, $"Permintaan {word} nomor {res.Details.Id} terkirim dan sedang diproses.", "OK");
                await Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                // Loading is hidden here as well, because the try's HideLoading is skipped when a
                // call throws.
                UserDialogs.Instance.HideLoading();
                Utils.Utils.SendErrReport(ex);
                await DisplayAlert("KESALAHAN", $"Gagal mengirim permintaan {word}. " + ex.Message, "OK");
            }
        }
    }
}
