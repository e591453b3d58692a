/*
 * Holds the JSON shapes for ship travel calls: a schedule search query, schedule results, a
 * booking issue result, and report list and detail responses, all mapped with Newtonsoft.Json
 * attributes. Each response type is an envelope of a ShipScheduleStatus plus a details payload
 * whose shape depends on the call. ShipScheduleSearch carries the query under the same keys that
 * ShipScheduleQueries reads back, and raises PropertyChanged from its setters so a bound form
 * stays current. Some types add read-only label properties computed from deserialized fields,
 * recomputed on every read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using TordaVia.Models.APIModels.Flight;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Ship
{
    /// <summary>
    /// Only a container for the nested types; it holds no data of its own, so each model is named
    /// as ShipModel.X from outside.
    /// </summary>
    public class ShipModel
    {
        public ShipModel()
        {
        }

        /// <summary>
        /// Envelope for one report entry: Details.Transactions is a single object holding bookings,
        /// passengers and buyer together.
        /// </summary>
        public class ShipReportDetailModel
        {
            [JsonProperty("status")]
            public ShipScheduleStatus Status { get; set; }

            [JsonProperty("details")]
            public ShipRepDetails Details { get; set; }
        }

        public class ShipRepDetails
        {
            [JsonProperty("transactions")]
            public ShipDetailTransactions Transactions { get; set; }
        }

        public class ShipDetailTransactions
        {
            [JsonProperty("id")]
            public long Id { get; set; }

            [JsonProperty("created_at")]
            public DateTimeOffset CreatedAt { get; set; }

            [JsonProperty("updated_at")]
            public DateTimeOffset UpdatedAt { get; set; }

            [JsonProperty("user_id")]
            public long UserId { get; set; }

            [JsonProperty("buyer_id")]
            public long BuyerId { get; set; }

            [JsonProperty("trip_type_id")]
            public string TripTypeId { get; set; }

            [JsonProperty("adt")]
            public long Adt { get; set; }

            [JsonProperty("chd")]
            public long Chd { get; set; }

            [JsonProperty("inf")]
            public long Inf { get; set; }

            [JsonProperty("total_fare")]
            public long TotalFare { get; set; }

            [JsonProperty("device")]
            public string Device { get; set; }

            /// <summary>
            /// Typed object so whatever JSON value arrives, including null, binds without a
            /// conversion error; callers must check its runtime type before use.
            /// </summary>
            [JsonProperty("deleted_at")]
            public object DeletedAt { get; set; }

            /// <summary>
            /// Bookings and Passengers stay null, not empty, when the keys are absent from the
            /// JSON.
            /// </summary>
            [JsonProperty("bookings")]
            public List<ShipDetailBooking> Bookings { get; set; }

            [JsonProperty("passengers")]
            public List<ShipPassenger> Passengers { get; set; }

            [JsonProperty("buyer")]
            public ShipBuyer Buyer { get; set; }
        }

        public class ShipDetailBooking
        {
            [JsonProperty("created_at")]
            public DateTimeOffset CreatedAt { get; set; }

            [JsonProperty("updated_at")]
            public DateTimeOffset UpdatedAt { get; set; }

            [JsonProperty("pelni_transaction_id")]
            public long PelniTransactionId { get; set; }

            [JsonProperty("depart_return_id")]
            public string DepartReturnId { get; set; }

            [JsonProperty("origin")]
            public long Origin { get; set; }

            [JsonProperty("destination")]
            public long Destination { get; set; }

            [JsonProperty("ship_name")]
            public string ShipName { get; set; }

            [JsonProperty("ship_number")]
            public string ShipNumber { get; set; }

            [JsonProperty("class")]
            public string Class { get; set; }

            [JsonProperty("subclass")]
            public string Subclass { get; set; }

            /// <summary>
            /// Recomputed on each read; for example Class "2" and Subclass "A" give "2 - A", and a
            /// null part contributes nothing, leaving " - A".
            /// </summary>
            public string ClassLabel => Class + " - " + Subclass;

            [JsonProperty("etd")]
            public DateTimeOffset Etd { get; set; }

            [JsonProperty("eta")]
            public DateTimeOffset Eta { get; set; }

            [JsonProperty("paxpaid")]
            public long Paxpaid { get; set; }

            [JsonProperty("nta")]
            public long Nta { get; set; }

            [JsonProperty("nra")]
            public long Nra { get; set; }

            [JsonProperty("pr")]
            public long Pr { get; set; }

            [JsonProperty("admin")]
            public long Admin { get; set; }

            [JsonProperty("status")]
            public string Status { get; set; }

            [JsonProperty("pnr")]
            public string Pnr { get; set; }

            /// <summary>
            /// Builds a Code128 barcode image address from Pnr on each read, with Pnr placed as the
            /// data value; a null Pnr yields an empty data value.
            /// </summary>
            public string BarcodeUrl => "https://barcode.tec-it.com/barcode.ashx?data=" + Pnr + "&code=Code128&multiplebarcodes=false&translate-esc=false&unit=Fit&dpi=96&imagetype=Png&rotation=0&color=%23000000&bgcolor=%23ffffff&qunit=Mm&quiet=0";

            [JsonProperty("family")]
            public string Family { get; set; }

            [JsonProperty("destination_detail")]
            public NDetail DestinationDetail { get; set; }

            [JsonProperty("origin_detail")]
            public NDetail OriginDetail { get; set; }

            [JsonProperty("commission")]
            public ShipBookingCommission Commission { get; set; }

            [JsonProperty("adult")]
            public long Adult { get; set; }

            [JsonProperty("child")]
            public long Child { get; set; }

            [JsonProperty("infant")]
            public long Infant { get; set; }
        }

        public class ShipBuyer
        {
            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("email")]
            public string Email { get; set; }

            [JsonProperty("phone")]
            public string Phone { get; set; }

            /// <summary>
            /// Concatenation treats null as empty, so a buyer with no phone shows "Name - ".
            /// </summary>
            public string NameAndPhone => Name + " - " + Phone;
        }

        public class ShipPassenger
        {
            [JsonProperty("id")]
            public long Id { get; set; }

            [JsonProperty("created_at")]
            public DateTimeOffset CreatedAt { get; set; }

            [JsonProperty("updated_at")]
            public DateTimeOffset UpdatedAt { get; set; }

            [JsonProperty("pelni_transaction_id")]
            public long PelniTransactionId { get; set; }

            [JsonProperty("title")]
            public string Title { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }

            [JsonProperty("type")]
            public string Type { get; set; }

            /// <summary>
            /// The age group shown on the ticket: Bayi for an infant ("inf"), else Dewasa.
            /// </summary>
            [JsonIgnore]
            public string Ages => Type == "inf" ? "Bayi" : "Dewasa";

            /// <summary>
            /// The passenger's number among those of the same age group, from 1; set by the report detail.
            /// </summary>
            [JsonIgnore]
            public int Index { get; set; }

            [JsonProperty("identity_number")]
            public string IdentityNumber { get; set; }

            /// <summary>
            /// Falls back to the parsed birth date when the identity number is null or empty; if
            /// birth_date cannot be parsed, BirthDate is DateTime.MinValue and the label reads
            /// "01-01-0001".
            /// </summary>
            public string UserNumberLabel => !string.IsNullOrEmpty(IdentityNumber) ? IdentityNumber : BirthDate.ToString("dd-MM-yyyy");

            /// <summary>
            /// Typed object so a phone sent as a number, a string or null all bind.
            /// </summary>
            [JsonProperty("phone")]
            public object Phone { get; set; }

            /// <summary>
            /// The raw birth_date text; BirthDate parses it on every read and writes back into it,
            /// so this string is what is serialized.
            /// </summary>
            [JsonProperty("birth_date")]
            public string BirthDateS { get; set; }

            /// <summary>
            /// JsonIgnore keeps this from being written as a second key next to birth_date.
            /// </summary>
            [JsonIgnore]
            public DateTime BirthDate
            {
                get
                {
                    try
                    {
                        // DateTime.Parse uses the current culture, so the same text can read
                        // differently on devices with other culture settings.
                        return DateTime.Parse(BirthDateS);
                    }
                    catch
                    {
                        // Any parse failure, including a null or empty BirthDateS, is swallowed
                        // and reported as DateTime.MinValue instead of throwing to the UI.
                        return DateTime.MinValue;
                    }
                }
                set
                {
                    // Stored with the current culture's general format, which Parse in the getter
                    // reads back under the same culture.
                    BirthDateS = value.ToString();
                }
            }
        }

        /// <summary>
        /// Envelope for the report list: Details is a list of bookings and is null if the key is
        /// missing.
        /// </summary>
        public class ShipReportModel
        {
            [JsonProperty("status")]
            public ShipScheduleStatus Status { get; set; }

            [JsonProperty("details")]
            public List<ShipReportDetail> Details { get; set; }
        }

        /// <summary>
        /// Carries the same keys and types as ShipDetailBooking but none of its computed label or
        /// barcode properties.
        /// </summary>
        public class ShipReportDetail
        {
            [JsonProperty("created_at")]
            public DateTimeOffset CreatedAt { get; set; }

            [JsonProperty("updated_at")]
            public DateTimeOffset UpdatedAt { get; set; }

            [JsonProperty("pelni_transaction_id")]
            public long PelniTransactionId { get; set; }

            [JsonProperty("depart_return_id")]
            public string DepartReturnId { get; set; }

            [JsonProperty("origin")]
            public long Origin { get; set; }

            [JsonProperty("destination")]
            public long Destination { get; set; }

            [JsonProperty("ship_name")]
            public string ShipName { get; set; }

            [JsonProperty("ship_number")]
            public string ShipNumber { get; set; }

            [JsonProperty("class")]
            public string Class { get; set; }

            [JsonProperty("subclass")]
            public string Subclass { get; set; }

            [JsonProperty("etd")]
            public DateTimeOffset Etd { get; set; }

            [JsonProperty("eta")]
            public DateTimeOffset Eta { get; set; }

            [JsonProperty("paxpaid")]
            public long Paxpaid { get; set; }

            [JsonProperty("nta")]
            public long Nta { get; set; }

            [JsonProperty("nra")]
            public long Nra { get; set; }

            [JsonProperty("pr")]
            public long Pr { get; set; }

            [JsonProperty("admin")]
            public long Admin { get; set; }

            [JsonProperty("status")]
            public string Status { get; set; }

            [JsonProperty("pnr")]
            public string Pnr { get; set; }

            [JsonProperty("family")]
            public string Family { get; set; }

            [JsonProperty("destination_detail")]
            public NDetail DestinationDetail { get; set; }

            [JsonProperty("origin_detail")]
            public NDetail OriginDetail { get; set; }

            [JsonProperty("commission")]
            public ShipBookingCommission Commission { get; set; }

            [JsonProperty("adult")]
            public long Adult { get; set; }

            [JsonProperty("child")]
            public long Child { get; set; }

            [JsonProperty("infant")]
            public long Infant { get; set; }
        }
        /// <summary>
        /// Envelope returned when a booking is issued; Details pairs the transaction with a booking
        /// that holds only a departure leg.
        /// </summary>
        public class PelniBookingIssuedModel
        {
            [JsonProperty("status")]
            public ShipScheduleStatus Status { get; set; }

            [JsonProperty("details")]
            public BookingDetails Details { get; set; }
        }

        public class BookingDetails
        {
            [JsonProperty("transaction")]
            public ShipBookingTransaction Transaction { get; set; }

            [JsonProperty("booking")]
            public ShipBookings Booking { get; set; }
        }

        public class ShipBookings
        {
            [JsonProperty("departure")]
            public ShipBookingDeparture Departure { get; set; }
        }

        public class ShipBookingDeparture
        {
            [JsonProperty("origin")]
            public string Origin { get; set; }

            [JsonProperty("destination")]
            public string Destination { get; set; }

            [JsonProperty("paxpaid")]
            public long Paxpaid { get; set; }

            [JsonProperty("pr")]
            public long Pr { get; set; }

            [JsonProperty("admin")]
            public long Admin { get; set; }

            [JsonProperty("ship_name")]
            public string ShipName { get; set; }

            [JsonProperty("ship_number")]
            public string ShipNumber { get; set; }

            [JsonProperty("class")]
            public string Class { get; set; }

            [JsonProperty("subclass")]
            public string Subclass { get; set; }

            [JsonProperty("etd")]
            public DateTimeOffset Etd { get; set; }

            [JsonProperty("eta")]
            public DateTimeOffset Eta { get; set; }

            /// <summary>
            /// String here while the same key is long in the report types; Json.NET converts a JSON
            /// number into a string property, so either form binds.
            /// </summary>
            [JsonProperty("pelni_transaction_id")]
            public string PelniTransactionId { get; set; }

            [JsonProperty("updated_at")]
            public DateTimeOffset UpdatedAt { get; set; }

            [JsonProperty("created_at")]
            public DateTimeOffset CreatedAt { get; set; }

            /// <summary>
            /// String here while nra just below is long, so code reading both must parse this one.
            /// </summary>
            [JsonProperty("nta")]
            public string Nta { get; set; }

            [JsonProperty("nra")]
            public long Nra { get; set; }

            [JsonProperty("status")]
            public string Status { get; set; }

            [JsonProperty("pnr")]
            public string Pnr { get; set; }

            [JsonProperty("destination_detail")]
            public NDetail DestinationDetail { get; set; }

            [JsonProperty("origin_detail")]
            public NDetail OriginDetail { get; set; }

            [JsonProperty("commission")]
            public ShipBookingCommission Commission { get; set; }

            [JsonProperty("adult")]
            public long Adult { get; set; }

            [JsonProperty("child")]
            public long Child { get; set; }

            [JsonProperty("infant")]
            public long Infant { get; set; }
        }

        /// <summary>
        /// Commission split for one booking; the same type is reused by report, detail and issued
        /// booking shapes.
        /// </summary>
        public class ShipBookingCommission
        {
            [JsonProperty("pelni_booking_id")]
            public long PelniBookingId { get; set; }

            [JsonProperty("nra")]
            public long Nra { get; set; }

            [JsonProperty("np")]
            public string Np { get; set; }

            [JsonProperty("pusat")]
            public long Pusat { get; set; }

            [JsonProperty("nrc")]
            public long Nrc { get; set; }

            [JsonProperty("fsb")]
            public long Fsb { get; set; }

            [JsonProperty("member")]
            public long Member { get; set; }

            [JsonProperty("share")]
            public long Share { get; set; }

            [JsonProperty("upline")]
            public long Upline { get; set; }
        }

        /// <summary>
        /// Code is long here, while PortModel.Code is a string, so converting between the two needs
        /// explicit formatting or parsing.
        /// </summary>
        public class NDetail
        {
            [JsonProperty("code")]
            public long Code { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }
        }

        /// <summary>
        /// Id, Adt and Inf are strings while Chd and the totals are long, so arithmetic on
        /// passenger counts needs parsing.
        /// </summary>
        public class ShipBookingTransaction
        {
            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("user_id")]
            public long UserId { get; set; }

            [JsonProperty("trip_type_id")]
            public string TripTypeId { get; set; }

            [JsonProperty("adt")]
            public string Adt { get; set; }

            [JsonProperty("chd")]
            public long Chd { get; set; }

            [JsonProperty("inf")]
            public string Inf { get; set; }

            [JsonProperty("total_fare")]
            public long TotalFare { get; set; }

            [JsonProperty("device")]
            public string Device { get; set; }

            [JsonProperty("buyer_id")]
            public long BuyerId { get; set; }

            [JsonProperty("updated_at")]
            public DateTimeOffset UpdatedAt { get; set; }

            [JsonProperty("created_at")]
            public DateTimeOffset CreatedAt { get; set; }
        }

        /// <summary>
        /// The port choice held by ShipScheduleSearch; its Code becomes the org and des keys of the
        /// query.
        /// </summary>
        public class PortModel
        {
            [JsonProperty("code")]
            public string Code { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }
        }
        /// <summary>
        /// Envelope for a schedule search: Details echoes the query and lists the departures found.
        /// </summary>
        public class ShipScheduleModel
        {
            [JsonProperty("status")]
            public ShipScheduleStatus Status { get; set; }

            [JsonProperty("details")]
            public ShipScheduleDetails Details { get; set; }
        }

        public class ShipScheduleDetails
        {
            [JsonProperty("queries")]
            public ShipScheduleQueries Queries { get; set; }

            [JsonProperty("schedules")]
            public ShipSchedule Schedules { get; set; }
        }

        /// <summary>
        /// Reads back the same keys ShipScheduleSearch sends, so the response can be matched
        /// against the query.
        /// </summary>
        public class ShipScheduleQueries
        {
            [JsonProperty("trip")]
            public string Trip { get; set; }

            [JsonProperty("org")]
            public string Org { get; set; }

            [JsonProperty("des")]
            public string Des { get; set; }

            [JsonProperty("tgl_dep")]
            public DateTimeOffset TglDep { get; set; }

            [JsonProperty("adt_m")]
            public long AdtM { get; set; }

            [JsonProperty("adt_f")]
            public long AdtF { get; set; }

            [JsonProperty("inf")]
            public long Inf { get; set; }
        }

        public class ShipSchedule
        {
            [JsonProperty("departure")]
            public List<ShipScheduleDeparture> Departure { get; set; }
        }

        /// <summary>
        /// Keys here are PascalCase or upper case, unlike the snake_case keys elsewhere, so each
        /// attribute names the exact key.
        /// </summary>
        public class ShipScheduleDeparture
        {
            [JsonProperty("ShipNo")]
            public string ShipNo { get; set; }

            [JsonProperty("ShipName")]
            public string ShipName { get; set; }

            /// <summary>
            /// Std and Sta stay as raw text while ETD and ETA are parsed into DateTime.
            /// </summary>
            [JsonProperty("STD")]
            public string Std { get; set; }

            [JsonProperty("STA")]
            public string Sta { get; set; }

            [JsonProperty("ETD")]
            public DateTime Etd { get; set; }

            [JsonProperty("ETA")]
            public DateTime Eta { get; set; }

            [JsonProperty("Fares")]
            public List<ShipScheduleFare> Fares { get; set; }
        }

        /// <summary>
        /// One bookable class on a departure, with prices and seat counts.
        /// </summary>
        public class ShipScheduleFare
        {
            /// <summary>
            /// These four have no JsonProperty, so Json.NET binds them by property name if a fare
            /// object carries such keys; otherwise they keep null or DateTime.MinValue until code
            /// assigns them.
            /// </summary>
            public string ShipNo { get; set; }

            public string ShipName { get; set; }

            public DateTime Etd { get; set; }

            public DateTime Eta { get; set; }

            [JsonProperty("Class")]
            public string Class { get; set; }

            [JsonProperty("SubClass")]
            public string SubClass { get; set; }

            /// <summary>
            /// Separate seat counts matching the separate adt_m and adt_f counts in the query.
            /// </summary>
            [JsonProperty("SeatAvb_m")]
            public int SeatAvbM { get; set; }

            [JsonProperty("SeatAvb_f")]
            public int SeatAvbF { get; set; }

            [JsonProperty("TotalFare")]
            public long TotalFare { get; set; }

            /// <summary>
            /// Per-passenger prices arrive as strings while TotalFare is long, so sums need parsing
            /// first.
            /// </summary>
            [JsonProperty("priceAdt")]
            public string PriceAdt { get; set; }

            [JsonProperty("priceChd")]
            public string PriceChd { get; set; }

            [JsonProperty("priceInf")]
            public string PriceInf { get; set; }

            [JsonProperty("admin")]
            public long Admin { get; set; }

            [JsonProperty("commission")]
            public long Commission { get; set; }

            [JsonProperty("fare_id")]
            public string FareId { get; set; }

            /// <summary>
            /// Same rule as ShipDetailBooking.ClassLabel: "2" and "A" give "2 - A".
            /// </summary>
            public string ClassLabel => Class + " - " + SubClass;

            /// <summary>
            /// No attribute, so it serializes as "IsAvailable"; it defaults to false and raises no
            /// change notification, so a bound view sees new values only when it rebinds.
            /// </summary>
            public bool IsAvailable { get; set; }

            /// <summary>
            /// 0.5 while IsAvailable is false, its default, and 1 once it is true.
            /// </summary>
            public double AvailabilityShift => !IsAvailable ? .5 : 1;
        }

        /// <summary>
        /// Status block shared by all ship envelopes; Message is a list, so several messages can
        /// come back at once.
        /// </summary>
        public class ShipScheduleStatus
        {
            [JsonProperty("code")]
            public long Code { get; set; }

            [JsonProperty("confirm")]
            public string Confirm { get; set; }

            [JsonProperty("message")]
            public List<string> Message { get; set; }
        }

        /// <summary>
        /// Query for a schedule search, bound to a form through INotifyPropertyChanged and
        /// serialized into the request body.
        /// </summary>
        public class ShipScheduleSearch : INotifyPropertyChanged
        {
            /// <summary>
            /// Backing fields for the notifying properties below.
            /// </summary>
            [JsonIgnore]
            private DateTimeOffset _tglDep;

            [JsonIgnore]
            private long _adtm;

            [JsonIgnore]
            private long _adtf;

            [JsonIgnore]
            private long _inf;

            [JsonIgnore]
            private PortModel _dest;

            [JsonIgnore]
            private PortModel _origin;

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// CallerMemberName fills in the caller's name when none is passed; the setters here
            /// pass nameof explicitly, so the result is the same either way.
            /// </summary>
            public void OnPropertyChanged([CallerMemberName]string propertyName = null)
            {
                // The null-conditional call keeps a set from throwing when nothing has subscribed
                // yet.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

            [JsonProperty("client_id")]
            public string ClientId { get; set; }

            /// <summary>
            /// Defaults to "O" so a new query carries a trip value before the form touches it.
            /// </summary>
            [JsonProperty("trip")]
            public string Trip { get; set; } = "O";

            /// <summary>
            /// Computed and read-only, so deserializing ignores org; serializing with Origin unset
            /// fails because Origin.Code dereferences null, so Origin must be set before the query
            /// is sent.
            /// </summary>
            [JsonProperty("org")]
            public string Org => Origin.Code;

            /// <summary>
            /// Same rule as Org: Destination must be set before serialization. Changing Destination
            /// notifies only Destination, not Des.
            /// </summary>
            [JsonProperty("des")]
            public string Des => Destination.Code;

            /// <summary>
            /// The converter controls the text format of tgl_dep in the request; the property
            /// itself keeps a full DateTimeOffset.
            /// </summary>
            [JsonProperty("tgl_dep")]
            [JsonConverter(typeof(YMDDateTimeConverter))]
            public DateTimeOffset TglDep
            {
                get => _tglDep;
                set
                {
                    _tglDep = value;
                    // Raised on every set, even when the value is unchanged.
                    OnPropertyChanged(nameof(TglDep));
                }
            }

            /// <summary>
            /// Sum of the three counts, e.g. AdtF 1, AdtM 2 and Inf 1 give 4; it raises no
            /// notification of its own, so a view bound to it does not refresh when a count
            /// changes.
            /// </summary>
            [JsonIgnore]
            public long TotalPsgr => AdtF + AdtM + Inf;

            [JsonProperty("adt_m")]
            public long AdtM
            {
                get => _adtm;
                set
                {
                    _adtm = value;
                    OnPropertyChanged(nameof(AdtM));
                }
            }

            [JsonProperty("adt_f")]
            public long AdtF
            {
                get => _adtf;
                set
                {
                    _adtf = value;
                    OnPropertyChanged(nameof(AdtF));
                }
            }

            [JsonProperty("inf")]
            public long Inf
            {
                get => _inf;
                set
                {
                    _inf = value;
                    OnPropertyChanged(nameof(Inf));
                }
            }

            /// <summary>
            /// No JsonIgnore or JsonProperty, so Json.NET also writes the whole PortModel under
            /// "Destination" next to the des code.
            /// </summary>
            public PortModel Destination
            {
                get => _dest;
                set
                {
                    _dest = value;
                    OnPropertyChanged(nameof(Destination));
                }
            }

            /// <summary>
            /// Serialized as an "Origin" object as well as feeding org; changing it notifies only
            /// Origin.
            /// </summary>
            public PortModel Origin
            {
                get => _origin;
                set
                {
                    _origin = value;
                    OnPropertyChanged(nameof(Origin));
                }
            }
        }
    }
}
