/*
 * Defines Newtonsoft.Json shapes for flight report, booking, detail and cancel responses, each an
 * envelope of a status object plus a differently typed details payload. RepDetails turns two raw
 * time strings into DateTime values, falling back to a moment two minutes ahead when parsing
 * fails. ReportItinerary is a Xamarin.Forms bindable leg: its baggage labels are computed from the
 * summed baggage weights and the IsCollapsed flag until the ToggleInfo command stores explicit
 * values through the setters, which raise PropertyChanged so bound views refresh.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Newtonsoft.Json;
using Xamarin.Forms;

namespace TordaVia.Models.APIModels.Flight
{
    /// <summary>
    /// Envelope for a list of report transactions; a missing or null details key leaves Details
    /// null.
    /// </summary>
    public class FlightReportModel
    {
        [JsonProperty("status")]
        public StatusDom Status { get; set; }

        [JsonProperty("details")]
        public List<ReportTransaction> Details { get; set; }
    }

    /// <summary>
    /// Same status envelope as FlightReportModel, but details holds a single transaction paired
    /// with its booking.
    /// </summary>
    public class FlightBookingModel
    {
        [JsonProperty("status")]
        public StatusDom Status { get; set; }

        [JsonProperty("details")]
        public ReportDetails Details { get; set; }
    }

    /// <summary>
    /// Detail variant whose payload also carries the two time strings that RepDetails converts.
    /// </summary>
    public class FlightReportDetailModel
    {
        [JsonProperty("status")]
        public StatusDom Status { get; set; }

        [JsonProperty("details")]
        public RepDetails Details { get; set; }
    }

    public class RepDetails
    {
        [JsonProperty("transactions")]
        public ReportTransaction Transactions { get; set; }

        [JsonProperty("time1")]
        public string Time1 { get; set; }

        [JsonProperty("time2")]
        public string Time2 { get; set; }

        /// <summary>
        /// Parses Time1 with DateTime.Parse under the current culture; a null, empty or unparsable
        /// string throws inside the try and the catch returns local now plus two minutes, so
        /// callers get a time instead of an exception, e.g. a Time1 of "abc" read at 10:00 yields
        /// 10:02 that day.
        /// </summary>
        [JsonIgnore]
        public DateTime TimeBefore
        {
            get
            {
                try
                {
                    return DateTime.Parse(Time1);
                }
                catch
                {
                    return DateTime.Now.AddMinutes(2);
                }
            }
        }

        /// <summary>
        /// Same parsing and fallback as TimeBefore, applied to Time2; the fallback is taken from
        /// the clock on each access, so repeated reads of a bad value return later times.
        /// </summary>
        [JsonIgnore]
        public DateTime TimeAfter
        {
            get
            {
                try
                {
                    return DateTime.Parse(Time2);
                }
                catch
                {
                    return DateTime.Now.AddMinutes(2);
                }
            }
        }
    }

    public class ReportDetails
    {
        [JsonProperty("transaction")]
        public ReportTransaction Transaction { get; set; }

        [JsonProperty("booking")]
        public ReportBooking Booking { get; set; }
    }

    /// <summary>
    /// One flight leg of a booking; besides the JSON fields it implements INotifyPropertyChanged so
    /// the baggage labels and collapse state can refresh bound views.
    /// </summary>
    public class ReportItinerary : INotifyPropertyChanged
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("airlines_booking_id")]
        public long AirlinesBookingId { get; set; }

        [JsonProperty("pnr")]
        public string Pnr { get; set; }

        [JsonProperty("depart_return_id")]
        public string DepartReturnId { get; set; }

        [JsonProperty("leg")]
        public long Leg { get; set; }

        [JsonProperty("flight_number")]
        public string FlightNumber { get; set; }
        /// <summary>
        /// Passes the first two characters of FlightNumber plus the full number to Constants; a
        /// null number gives an empty name.
        /// </summary>
        public string AirlineName {
            get {
                if (FlightNumber == null)
                    return "";
                else
                    return TordaVia.Services.Constants.AcToAirlineName(FlightNumber.Substring(0, 2), FlightNumber);
            }
        }
        /// <summary>
        /// Logo lookup keyed on the first two characters of FlightNumber, empty when the number is
        /// null.
        /// </summary>
        public string AirlineLogo {
            get {
                if (FlightNumber == null)
                    return "";
                else
                    return TordaVia.Services.Constants.GetAirlineLogo(FlightNumber.Substring(0, 2));
            }
        }

        [JsonProperty("class")]
        public string Class { get; set; }

        [JsonProperty("std")]
        public string Std { get; set; }

        [JsonProperty("sta")]
        public string Sta { get; set; }

        [JsonProperty("etd")]
        public DateTimeOffset Etd { get; set; }

        [JsonProperty("eta")]
        public DateTimeOffset Eta { get; set; }

        [JsonProperty("stop")]
        public long Stop { get; set; }

        /// <summary>
        /// Commission and TotalPrice carry no JsonProperty, so Newtonsoft binds them by property
        /// name, matching keys case-insensitively.
        /// </summary>
        public TransactionCommission Commission { get; set; }
        public long TotalPrice { get; set; }

        [JsonProperty("baggages")]
        public List<ReportIterBag> Baggages { get; set; }

        /// <summary>
        /// Stays null until ToggleInfo assigns TotalBag; while null the getter computes the text
        /// instead.
        /// </summary>
        private string _totalBag;
        public string TotalBag {
            get {
                // Computed only when nothing is stored and at least one bag exists; with no bags
                // and nothing stored the result is null. Example: weights 15 and 5 sum to 20, so
                // an uncollapsed leg shows BAGASI TAMBAHAN: 20Kg and a collapsed one shows an
                // empty string.
                if (_totalBag == null && Baggages != null && Baggages.Count > 0)
                {
                    int baggagetotal = Baggages.Sum(p => p.Weight);
                    if (baggagetotal == 0)
                    {
                        if (Baggages.Count != 0)
                            return "TANPA BAGASI";
                        else
                            return "SUDAH TERMASUK BAGASI";
                    }
                    else if (IsCollapsed)
                    {
                        return "";
                    }
                    else
                    {
                        return "BAGASI TAMBAHAN: " + baggagetotal + "Kg";
                    }
                }
                else
                    return _totalBag;
            }
            set
            {
                _totalBag = value;
                OnPropertyChanged("TotalBag");
            }
        }
        private string _detailLabelTxt;
        public string DetailLabelTxt {
            get {
                // Same precondition as TotalBag: a sum of zero or less gives an empty label,
                // otherwise the text follows IsCollapsed, SEMBUNYIKAN ↑ when true and LIHAT DETAIL
                // → when false.
                if (_detailLabelTxt == null && Baggages != null && Baggages.Count > 0)
                {
                    int baggagetotal = Baggages.Sum(p => p.Weight);
                    if (baggagetotal <= 0)
                        return "";
                    else if (IsCollapsed)
                        return "SEMBUNYIKAN ↑";
                    else
                        return "LIHAT DETAIL →";
                }
                else
                    return _detailLabelTxt;
            }
            set
            {
                _detailLabelTxt = value;
                OnPropertyChanged("DetailLabelTxt");
            }
        }
        /// <summary>
        /// True whenever the list holds entries, even if every weight is zero.
        /// </summary>
        [JsonIgnore]
        public bool HasBag => (Baggages != null && Baggages.Count > 0);

        private bool _isCollapsed;
        [JsonIgnore]
        public bool IsCollapsed {
            get { return _isCollapsed; }
            set {
                _isCollapsed = value;
                OnPropertyChanged("IsCollapsed");
            }
        }

        [JsonIgnore]
        public System.Windows.Input.ICommand ToggleInfo {
            get {
                return new Command(() => {
                    int baggagetotal = Baggages.Sum(p => p.Weight);
                    if (baggagetotal < 1)
                        return;
                    IsCollapsed = !IsCollapsed;
                    DetailLabelTxt = (baggagetotal > 0 ? (!IsCollapsed ? "LIHAT DETAIL →" : "SEMBUNYIKAN ↑") : "");
                    if (baggagetotal == 0)
                    {
                        TotalBag = (Baggages.Count == 0 ? "SUDAH TERMASUK BAGASI" : "TANPA BAGASI");
                    }
                    else
                    {
                        TotalBag = (!IsCollapsed ? "BAGASI TAMBAHAN: " + baggagetotal + "Kg" : "");
                    }
                });
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Callers pass the property name explicitly; CallerMemberName only fills it in when the
        /// argument is omitted.
        /// </summary>
        void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Cancel response envelope whose details payload is a MessageDetails object.
    /// </summary>
    public class FlightCancelBooking
    {
        [JsonProperty("status")]
        public StatusDom Status { get; set; }

        [JsonProperty("details")]
        public MessageDetails Details { get; set; }
    }
}
