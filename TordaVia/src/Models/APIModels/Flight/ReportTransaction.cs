/*
 * Plain Newtonsoft.Json models describe flight transaction reports, refund and rebook list and
 * detail responses, and a refund request body. Read-only properties on top of the mapped fields
 * produce display values: status labels and colors, opacities, countdown text, airline names and
 * logos, and localized titles. These getters recompute on every read from the raw fields and the
 * current clock, so a bound view sees the time at which it reads. Many of them call Equals or
 * Substring on mapped strings, so those strings must be non-null before the getter is read, or a
 * NullReferenceException follows.
 */
using TordaVia.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using System.Linq;

namespace TordaVia.Models.APIModels.Flight
{
    /// <summary>
    /// One flight transaction row in a report, combining server fields with UI state (IsExpanded,
    /// which drives RotArrow and BookNowVisible) and derived status and timing values.
    /// </summary>
    public class ReportTransaction
    {
        public bool IsExpanded { get; set; }
        /// <summary>
        /// These status flags compare Status with fixed values using exact, case-sensitive
        /// String.Equals, so Status must be set; an unlisted value leaves every flag false.
        /// </summary>
        public bool IsBooking => Status.Equals("booking");
        public bool IsIssued => Status.Equals("issued");
        /// <summary>
        /// With bookings present, the result is true only when Status is "issued", IsInternational
        /// is 0, and at least one booking departs three or more hours after DateTime.Now. For
        /// example, a departure 3.5 hours away gives true, but 1.5 hours away gives false unless
        /// another booking qualifies. With Booking null or empty, only the status and domestic
        /// check applies, with no time test.
        /// </summary>
        public bool IsIssuedDomestic
        {
            get
            {
                if (Booking != null && Booking.Count > 0)
                {
                    // Writes the departure dates as JSON to the console on every read, before the
                    // status check runs.
                    Console.WriteLine("DETAIL REPORT IS ISSUED: "+ JsonConvert.SerializeObject(Booking.Select(x => x.DepartureDate)));
                    if ( Status.Equals("issued") && IsInternational == 0)
                    {
                        // Past departures give negative hours and never qualify.
                        return Booking.Any(x =>
                            (x.DepartureDate - DateTime.Now).TotalHours >= 3
                            );
                    }
                    return false;
                } else
                {
                    return (Status.Equals("issued") && IsInternational == 0);
                }
            }
        }
            
        public bool IsWaitingIssued => Status.Equals("waiting-issued");
        public bool IsProcessing => Status.Equals("process");
        public bool IsCancelled => Status.Equals("canceled");
        /// <summary>
        /// Rotation in degrees for the expand arrow: 180 while expanded, 0 otherwise.
        /// </summary>
        public int RotArrow
        {
            get
            {
                if (IsExpanded)
                {
                    return 180;
                }
                return 0;
            }
        }
        /// <summary>
        /// When ExpiredReal is null, Expired lies 100 years ahead, so this stays false.
        /// </summary>
        public bool IsExpired => Expired <= Constants.DateNowJkt;
        
        /// <summary>
        /// Remaining time as "(hours:minutes)", with whole days folded into hours and minutes not
        /// padded. For example, 1 day, 2 hours and 5 minutes gives "(26:5)". The difference is
        /// computed before the checks, so a malformed ExpiredReal throws even for non-booking rows.
        /// </summary>
        public string TimeLeft { get {
                var x = Expired - Constants.DateNowJkt;
                if (IsExpired || !IsBooking)
                {
                   return "";
                }
                else
                {
                    return $"({x.Days * 24 + x.Hours}:{x.Minutes})";
                }
            }
    }
        /// <summary>
        /// Matches exactly the case where TimeLeft is non-empty; BookNowVisible also requires the
        /// row to be expanded.
        /// </summary>
        public bool TimeLeftVisible { get { return IsBooking && !IsExpired; } }
        public bool BookNowVisible { get { return TimeLeftVisible && IsExpanded; } }
        /// <summary>
        /// Passes the first two characters of FirstFlightNumber, which must be non-null and at
        /// least two characters long.
        /// </summary>
        public string AirlineLogo { get { return Constants.GetAirlineLogo(FirstFlightNumber.Substring(0, 2)); } }
        public string AirlineName { get { return Constants.AcToAirlineName(AirlinesCode, null); } }
        /// <summary>
        /// Shows "EXPIRED" only for a booking past its expiry; any other row shows its raw Status.
        /// </summary>
        public string StatusLabel {get {
                if (IsExpired && IsBooking)
                {
                    return "EXPIRED";
                }
                else
                {
                    return Status;
                }
            }
        }
        /// <summary>
        /// Green only for an unexpired booking or issued row; red for every expired row and for all
        /// other statuses. For example, an issued row whose ExpiredReal is in the past is red.
        /// JsonIgnore keeps the Color out of JSON.
        /// </summary>
        [JsonIgnore]
        public Color StatusLabelColor
        {
            get
            {
                if (!IsExpired)
                {
                    if (!IsBooking && !IsIssued)
                    {
                        return Color.Red;
                    }
                    return Color.Green;
                }
                return Color.Red;
            }
        }
        /// <summary>
        /// Id, Adt, Chd, Inf and TotalFare are read through ParseStringConverter, unlike the other
        /// long fields.
        /// </summary>
        [JsonProperty("id")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Id { get; set; }

        [JsonProperty("user_id")]
        public long UserId { get; set; }

        [JsonProperty("trip_type_id")]
        public string TripTypeId { get; set; }

        /// <summary>
        /// Held as a number; IsIssuedDomestic treats 0 as domestic.
        /// </summary>
        [JsonProperty("international")]
        public long IsInternational { get; set; }

        [JsonProperty("adt")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Adt { get; set; }

        [JsonProperty("chd")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Chd { get; set; }

        [JsonProperty("inf")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Inf { get; set; }

        [JsonProperty("total_fare")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long TotalFare { get; set; }

        /// <summary>
        /// Sums Nta over all bookings; an empty list gives 0, but a null Booking throws here.
        /// </summary>
        [JsonIgnore]
        public double TotalNta { get { return Booking.Sum(x => x.Nta); } }

        [JsonProperty("expired")]
        public string ExpiredReal { get; set; }

        [JsonProperty("server_time")]
        public DateTime ServerTime { get; set; }

        /// <summary>
        /// A null ExpiredReal maps to DateTime.Now plus 100 years. Any other value must match
        /// "yyyy-MM-dd HH:mm:ss" exactly under the invariant culture; an empty string or a
        /// different layout throws FormatException.
        /// </summary>
        public DateTime Expired { get {
                if (ExpiredReal == null)
                {
                    return DateTime.Now.AddYears(100);
                }
                else
                {
                    var expired = DateTime.ParseExact(ExpiredReal, "yyyy-MM-dd HH:mm:ss",
                        System.Globalization.CultureInfo.InvariantCulture);
                    return expired;
                }
            } }

        [JsonProperty("device")]
        public string Device { get; set; }

        [JsonProperty("buyer_id")]
        public long BuyerId { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("origin")]
        public string Origin { get; set; }

        [JsonProperty("destination")]
        public string Destination { get; set; }

        [JsonProperty("airlines_code")]
        public string AirlinesCode { get; set; }

        [JsonProperty("pnr")]
        public string Pnr { get; set; }

        [JsonProperty("commission")]
        public ReportCommission Commission { get; set; }

        [JsonProperty("first_flight_number")]
        public string FirstFlightNumber { get; set; }

        /// <summary>
        /// Allowed to be null for IsIssuedDomestic, but not for TotalNta.
        /// </summary>
        [JsonProperty("booking")]
        public List<ReportBooking> Booking { get; set; }

        [JsonProperty("passengers")]
        public List<ReportPassenger> Passengers { get; set; }

        [JsonProperty("buyer")]
        public ReportBuyer Buyer { get; set; }

        [JsonProperty("payment")]
        public ReportPayment Payment { get; set; }
    }

    public class ReportPassenger
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("airlines_transaction_id")]
        public long AirlinesTransactionId { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
        /// <summary>
        /// Maps "adt" to "Dewasa" and "chd" to "Anak"; every other Type, including "inf", falls
        /// through to "Bayi". Type must be non-null.
        /// </summary>
        public string Umur { get { if (Type.Equals("adt"))
                {
                    return "Dewasa";
                } else
                {
                    if (Type.Equals("chd"))
                    {
                        return "Anak";
                    }
                    else
                    {
                        return "Bayi";
                    }
                } } }

        [JsonProperty("title")]
        public string Title { get; set; }
        /// <summary>
        /// MISS or MS gives "Nona", MR or MSTR gives "Tuan", and any other title gives "Nyonya".
        /// Title must be non-null.
        /// </summary>
        public string TitleInd
        {
            get
            {
                if (!Title.Equals("MISS") && !Title.Equals("MS"))
                {
                    if (!Title.Equals("MR") && !Title.Equals("MSTR"))
                    {
                        return "Nyonya";
                    }
                    return "Tuan";
                }
                else
                {
                    return "Nona";
                }
            }
        }

        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        /// <summary>
        /// Joins the two names with one space; a null part becomes empty, so a null LastName leaves
        /// a trailing space.
        /// </summary>
        public string FullName { get { return FirstName + " " + LastName; } }

        [JsonProperty("birth_date")]
        public string BirthDate { get; set; }

        [JsonProperty("national")]
        public string National { get; set; }

        [JsonProperty("pivot")]
        public PassengerPivot Pivot { get; set; }
        /// <summary>
        /// UI selection state, not mapped by an attribute.
        /// </summary>
        public bool IsChecked { get; set; }
        /// <summary>
        /// Requires Pivot and its DepartureStatus to be non-null.
        /// </summary>
        public bool IsDepartIssued
        {
            get
            {
                return Pivot.DepartureStatus.Equals("issued");
            }
        }
        /// <summary>
        /// A null ReturnStatus reads as false, but Pivot itself must still be set.
        /// </summary>
        public bool IsReturnIssued
        {
            get
            {
                if (Pivot.ReturnStatus != null)
                {
                    return Pivot.ReturnStatus.Equals("issued");
                } else
                {
                    return false;
                }
                
            }
        }
    }

    public class PassengerPivot
    {
        [JsonProperty("airlines_transaction_id")]
        public long AirlinesTransactionId { get; set; }

        [JsonProperty("passenger_id")]
        public long PassengerId { get; set; }

        [JsonProperty("departure_status")]
        public string DepartureStatus { get; set; }
        [JsonProperty("departure_ticket")]
        public string DepartureTickets { get; set; }
        [JsonProperty("return_ticket")]
        public string ReturnTickets { get; set; }
        /// <summary>
        /// DepartureTicket and ReturnTicket substitute "-" when the raw ticket text is null or
        /// empty.
        /// </summary>
        public string DepartureTicket { get {
                if (!String.IsNullOrEmpty(DepartureTickets))
                {
                    return DepartureTickets;

                }
                return "-";
                 } }

        public string ReturnTicket { get {
                if (!String.IsNullOrEmpty(ReturnTickets))
                {
                    return ReturnTickets;
                }
                return "-";
            } }

        [JsonProperty("return_status")]
        public string ReturnStatus { get; set; }

        /// <summary>
        /// Null-safe: an empty or missing DepartureStatus gives false instead of throwing.
        /// </summary>
        public bool IsDeparture
        {
            get
            {
                if (String.IsNullOrEmpty(DepartureStatus))
                {
                    return false;
                } else
                {
                    return DepartureStatus.Equals("issued");
                }
            }
        }

        /// <summary>
        /// True when ReturnStatus is null or empty. This is the same condition under which IsReturn
        /// is false and ReturnModeOpacity is 0.
        /// </summary>
        public bool IsReturnMode
        {
            get
            {
                return String.IsNullOrEmpty(ReturnStatus);
            }
        }

        public bool IsReturn
        {
            get
            {
                if (String.IsNullOrEmpty(ReturnStatus))
                {
                    return false;
                }
                return ReturnStatus.Equals("issued");
            }
        }
        /// <summary>
        /// Three levels: 0 when there is no return status, 0.85 when issued, and 0.2 for any other
        /// return status.
        /// </summary>
        public double ReturnModeOpacity
        {
            get
            {
                if (String.IsNullOrEmpty(ReturnStatus))
                {
                    return 0;
                } else
                {
                    if (ReturnStatus.Equals("issued"))
                    {
                        return 0.85;
                    }
                    return 0.2;
                }
            }
        }
        /// <summary>
        /// Two levels only, with no empty check. A null DepartureStatus throws here, although
        /// IsDeparture tolerates it.
        /// </summary>
        public double DepartureModeOpacity
        {
            get
            {
                if (!DepartureStatus.Equals("issued"))
                {
                    return 0.2;
                }
                return 0.85;
            }
        }
    }

    public class ReportBuyer
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }
    }

    public class ReportCommission
    {
        [JsonProperty("nrc")]
        public double Nrc { get; set; }

        [JsonProperty("np")]
        public double Np { get; set; }

        [JsonProperty("fsb")]
        public long Fsb { get; set; }

        [JsonProperty("member")]
        public long Member { get; set; }
    }

    public class MessageDetails
    {
        [JsonProperty("error_code")]
        public string ErrorCode { get; set; }

        [JsonProperty("error_msg")]
        public string ErrorMsg { get; set; }
    }
    /// <summary>
    /// Response envelope: a StatusDom plus one details object. The report and detail models below
    /// reuse this shape with a list or a richer detail object.
    /// </summary>
    public class FlightRefundRespModel
    {
        [JsonProperty("status")]
        public StatusDom Status { get; set; }

        [JsonProperty("details")]
        public RefundRespDetails Details { get; set; }
    }

    public class RefundRespDetails
    {
        [JsonProperty("airlines_transaction_id")]
        public long AirlinesTransactionId { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("id")]
        public long Id { get; set; }
    }

    public class FlightRefundReportModel
    {
        [JsonProperty("status")]
        public StatusDom Status { get; set; }

        [JsonProperty("details")]
        public List<FlightRefundReportDetail> Details { get; set; }
    }

    /// <summary>
    /// One row of the refund and rebook list, shared by both flows; labels and amounts are chosen
    /// from whichever identifier or total is present.
    /// </summary>
    public class FlightRefundReportDetail
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("rebook_id")]
        public string RebookId { get; set; }

        [JsonProperty("refund_id")]
        public string RefundId { get; set; }
        /// <summary>
        /// Prefers RefundId, then RebookId, and otherwise gives "-". An empty string counts as
        /// present and is returned as it is.
        /// </summary>
        public string RebookRefundId { get {
                if (RefundId == null && RebookId == null)
                {
                    return "-";
                }
                else
                {
                    return RefundId != null ? RefundId : RebookId != null ? RebookId : "-";
                }
            } }

        [JsonProperty("total_refund")]
        public long TotalRefund { get; set; }

        [JsonProperty("refund_date")]
        public string RefundDateOri { get; set; }

        /// <summary>
        /// Parses with DateTime.Parse under the current culture. A null or unparsable value is
        /// caught and replaced by now plus 10 years.
        /// </summary>
        [JsonIgnore]
        public DateTime RefundDate
        {
            get
            {
                try
                {
                    return DateTime.Parse(RefundDateOri);
                } catch
                {
                    return DateTime.Now.AddYears(10);
                }
            }
        }

        [JsonProperty("total_rebook")]
        public long TotalRebook { get; set; }
        /// <summary>
        /// Returns TotalRefund when it is above 1, otherwise TotalRebook when it is above 1,
        /// otherwise 0. For example, a refund of 1 and a rebook of 50000 give 50000, while 1 and 1
        /// give 0.
        /// </summary>
        public long TotalRefundRebook
        {
            get
            {
                if (TotalRefund > 1)
                {
                    return TotalRefund;
                } else
                {
                    if (TotalRebook > 1)
                    {
                        return TotalRebook;
                    }
                    return 0;
                }
            }
        }

        [JsonProperty("status")]
        public string Status { get; set; }
        /// <summary>
        /// Exact matches are checked first, then substring tests. Any status containing "confirmed"
        /// or "refused" maps, and "confirmed" wins when both appear. Unmatched statuses are shown
        /// raw, and Status must be non-null.
        /// </summary>
        public string StatusLabel
        {
            get
            {
                if (Status.Equals("request-processed"))
                {
                    return "SEDANG DIPROSES";
                } else
                {
                    if (Status.Equals("waiting-confirmation"))
                    {
                        return "MENUNGGU KONFIRMASI";
                    } else
                    {
                        if (Status.Contains("confirmed"))
                        {
                            return "DIKONFIRMASI";
                        } else
                        {
                            if (Status.Contains("refused"))
                            {
                                return "DIBATALKAN";
                            } else
                            {
                                if (Status.Equals("refunded"))
                                {
                                    return "DIREFUND";
                                } else
                                {
                                    return Status;
                                }
                            }
                        }
                    }
                }
            }
        }
        public bool IsWaitingConfirm { get { return Status.Equals("waiting-confirmation"); } }

        /// <summary>
        /// Looks only at TotalRefund, so a rebook-only amount reads as false here; the detail
        /// model's HasAmount uses TotalRefundRebook instead.
        /// </summary>
        public bool HasAmount
        {
            get
            {
                return TotalRefund > 1;
            }
        }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }
    }

    public class FlightRefundDetailModel
    {
        [JsonProperty("status")]
        public StatusDom Status { get; set; }

        [JsonProperty("details")]
        public FlightRefundDetailDetails Details { get; set; }
    }

    /// <summary>
    /// Full detail of one refund or rebook. IsRefundMode switches the wording, while the status,
    /// expiry and note or term logic decide what the view shows.
    /// </summary>
    public class FlightRefundDetailDetails
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("server_time")]
        public DateTime ServerTime { get; set; }

        [JsonProperty("airlines_transaction_id")]
        public long AirlinesTransactionId { get; set; }

        [JsonProperty("rebook_id")]
        public string RebookId { get; set; }

        [JsonProperty("refund_id")]
        public string RefundId { get; set; }
        public string RebookRefundId
        {
            get
            {
                if (RefundId == null && RebookId == null)
                {
                    return "-";
                }
                else
                {
                    return RefundId != null ? RefundId : RebookId != null ? RebookId : "-";
                }
            }
        }

        [JsonProperty("total_amount")]
        public long TotalAmount { get; set; }

        [JsonProperty("admin")]
        public long Admin { get; set; }

        [JsonProperty("total_refund")]
        public long TotalRefund { get; set; }

        [JsonProperty("refund_date")]
        public string RefundDateOri { get; set; }

        [JsonIgnore]
        public DateTime RefundDate
        {
            get
            {
                try
                {
                    return DateTime.Parse(RefundDateOri);
                }
                catch
                {
                    return DateTime.Now.AddYears(10);
                }
            }
        }

        [JsonProperty("total_rebook")]
        public long TotalRebook { get; set; }
        public long TotalRefundRebook
        {
            get
            {
                if (TotalRefund > 1)
                {
                    return TotalRefund;
                }
                else
                {
                    if (TotalRebook > 1)
                    {
                        return TotalRebook;
                    }
                    return 0;
                }
            }
        }

        [JsonProperty("status")]
        public string Status { get; set; }
        /// <summary>
        /// Defaults to refund wording; the label properties below switch on it.
        /// </summary>
        public bool IsRefundMode { get; set; } = true;
        public string StatusLabel
        {
            get
            {
                if (Status.Equals("request-processed"))
                {
                    return "SEDANG DIPROSES";
                }
                else
                {
                    if (Status.Equals("waiting-confirmation"))
                    {
                        return "MENUNGGU KONFIRMASI";
                    }
                    else
                    {
                        if (Status.Contains("confirmed"))
                        {
                            return "DIKONFIRMASI";
                        }
                        else
                        {
                            if (Status.Contains("refused"))
                            {
                                return "DIBATALKAN";
                            }
                            else
                            {
                                if (Status.Equals("refunded"))
                                {
                                    return "DIREFUND";
                                }
                                else
                                {
                                    return Status;
                                }
                            }
                        }
                    }
                }
            }
        }
        public bool IsWaitingConfirm { get { return Status.Equals("waiting-confirmation"); } }
        public bool HasAmount
        {
            get
            {
                // Uses the combined total, so a rebook amount above 1 also counts.
                return TotalRefundRebook > 1;
            }
        }

        public string PssgrLabelDesc { get { return IsRefundMode ? "Penumpang yang di refund" : "Penumpang yang di rebook"; } }
        public string NominalLabel { get { return IsRefundMode ? "NOMINAL REFUND" : "NOMINAL REBOOK"; } }
        /// <summary>
        /// In refund mode, the text is empty while Status is "waiting-refund" and is the refund
        /// description otherwise; rebook mode always gives the rebook text.
        /// </summary>
        public string NominalLabelDesc { get { return IsRefundMode ? Status=="waiting-refund"? "": "Rincian refund yang diperoleh" : "Penambahan biaya untuk rebook"; } }

        public bool IsRefundAndWaiting
        {
            get {
                // Uses the == operator, so a null Status simply gives false here instead of
                // throwing.
                return IsRefundMode && (Status == "waiting-refund" || Status == "waiting-confirmation");
            }
        }

        public string ConfirmInstruction { get { return IsRefundMode ? "Silahkan konfirmasi mengenai detail dan nilai refund diatas" : "Silahkan konfirmasi mengenai detail dan nominal rebook diatas"; } }
        /// <summary>
        /// For the four listed statuses, Note is shown; every other status, including null (LINQ
        /// Contains on the array), shows Term.
        /// </summary>
        public string NoteOrTerm { get {
                if (new string[] { "waiting-refund", "refunded", "rebook", "refund-refused" }.Contains(Status))
                {
                    return Note;
                }
                return Term;
            } }
        
        [JsonProperty("term")]
        public string Term { get; set; }
        [JsonProperty("note")]
        public string Note { get; set; }
        /// <summary>
        /// Null-safe Note for display, giving an empty string when Note is missing.
        /// </summary>
        public string Catatan { get { return Note != null ? Note : ""; } }

        [JsonProperty("expired")]
        public string Expiredd { get; set; }
        /// <summary>
        /// Uses TryParse under the current culture. A null or unparsable Expiredd gives
        /// DateTime.MinValue, which IsExpired then treats as already expired.
        /// </summary>
        [JsonIgnore]
        public DateTime Expired
        {
            get
            {
                DateTime parsedDate;
                if(DateTime.TryParse(Expiredd, out parsedDate))
                {
                    return parsedDate;
                } else
                {
                    return DateTime.MinValue;
                }
            }
        }

        public bool IsExpired => Expired <= Constants.DateNowJkt;

        /// <summary>
        /// Once expired, the text is "EXPIRED" while waiting for confirmation and "-" otherwise.
        /// Before that, it uses the same "(hours:minutes)" format as ReportTransaction, for example
        /// "(26:5)".
        /// </summary>
        public string TimeLeft
        {
            get
            {
                var x = Expired - Constants.DateNowJkt;
                if (IsExpired)
                {
                    if (IsWaitingConfirm)
                    {
                        return "EXPIRED";
                    } else
                    {
                        return "-";
                    }
                }
                else
                {
                    return $"({x.Days * 24 + x.Hours}:{x.Minutes})";
                }
            }
        }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("statuses")]
        public List<StatusElement> Statuses { get; set; }

        [JsonProperty("itineraries")]
        public List<RefundReportItinerary> Itineraries { get; set; }

        [JsonProperty("passengers")]
        public List<RefundReportPassenger> Passengers { get; set; }
    }

    /// <summary>
    /// One flight leg of a refund or rebook. Passengers has no JsonProperty attribute, so only
    /// Newtonsoft's default name matching applies to it.
    /// </summary>
    public class RefundReportItinerary
    {
        public List<RefundReportPassenger> Passengers { get; set; }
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

        [JsonProperty("pivot")]
        public RefundItineraryPivot Pivot { get; set; }
        /// <summary>
        /// Both getters give an empty string for a null FlightNumber. Otherwise they use its first
        /// two characters, so a shorter FlightNumber throws.
        /// </summary>
        public string AirlineName { get { return FlightNumber == null? "" : Constants.AcToAirlineName(FlightNumber.Substring(0, 2), FlightNumber);} }
        public string AirlineLogo { get { return FlightNumber == null ? "" : Constants.GetAirlineLogo(FlightNumber.Substring(0, 2)); } }
    }

    public class RefundItineraryPivot
    {
        [JsonProperty("airlines_refund_id")]
        public long AirlinesRefundId { get; set; }

        [JsonProperty("airlines_itinerary_id")]
        public long AirlinesItineraryId { get; set; }
    }

    public class RefundReportPassenger
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }
        /// <summary>
        /// Gives the male icon only for MR or MSTR; every other title gets the female icon. Title
        /// must be non-null.
        /// </summary>
        public string GenderAvatar { get { return (Title.Equals("MR") || Title.Equals("MSTR")) ? "ic_avatar_male.png": "ic_avatar_female.png"; } }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }
        public string FullName { get { return FirstName + " " + LastName; } }
        public string TitleInd
        {
            get
            {
                if (!Title.Equals("MISS") && !Title.Equals("MS"))
                {
                    if (!Title.Equals("MR") && !Title.Equals("MSTR"))
                    {
                        return "Nyonya";
                    }
                    return "Tuan";
                }
                else
                {
                    return "Nona";
                }
            }
        }
        /// <summary>
        /// Prefixes the mapping from TitleInd, for example "Tuan" followed by the full name.
        /// </summary>
        public string FullNameAndTitle { get { return TitleInd + " " + FullName; } }

        [JsonProperty("birth_date")]
        public string BirthDate { get; set; }

        [JsonProperty("national")]
        public string National { get; set; }

        [JsonProperty("pivot")]
        public RefundPassengerPivot Pivot { get; set; }
        /// <summary>
        /// Defaults to "-" and has no JsonProperty attribute.
        /// </summary>
        public string Pnr { get; set; } = "-";
    }

    public class RefundPassengerPivot
    {
        [JsonProperty("airlines_refund_id")]
        public long AirlinesRefundId { get; set; }

        [JsonProperty("passenger_id")]
        public long PassengerId { get; set; }

        [JsonProperty("is_departure")]
        public long IsDeparture { get; set; }
        /// <summary>
        /// Gives "d" only when IsDeparture is exactly 1; any other value, including 0, gives "r".
        /// </summary>
        public string FlightType { get {
                return IsDeparture == 1 ? "d" : "r";
            } }

        [JsonProperty("is_return")]
        public long IsReturn { get; set; }
        /// <summary>
        /// Maps the two flags: both 1 gives "pulang-pergi", departure only gives "pergi", and
        /// return only gives "pulang". Any other combination, including values other than 0 and 1
        /// such as 2, gives "tidak di refund".
        /// </summary>
        public string PPStatus
        {
            get
            {
                if (IsDeparture == 1 && IsReturn == 1)
                {
                    return "pulang-pergi";
                }
                else
                {
                    if (IsDeparture == 1 && IsReturn == 0)
                    {
                        return "pergi";
                    }
                    else
                    {
                        if (IsDeparture == 0 && IsReturn == 1)
                        {
                            return "pulang";
                        }
                        else
                        {
                            return "tidak di refund";
                        }
                    }
                }
            }
        }
    }

    public class StatusElement
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }
    }

    /// <summary>
    /// Request body for a refund. NullValueHandling.Ignore drops the fare ids and ReturnPassengerId
    /// when they are null, while DeparturePassengerId is always written, as null if unset. TglDep
    /// and TglRet are JsonIgnore and never serialized.
    /// </summary>
    public class FlightRefundReq
    {
        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }

        [JsonProperty("transaction_id")]
        public string TransactionId { get; set; }

        [JsonProperty("departure_fare_id", NullValueHandling = NullValueHandling.Ignore)]
        public string DepFareId { get; set; }

        [JsonProperty("return_fare_id", NullValueHandling = NullValueHandling.Ignore)]
        public string RetFareId { get; set; }

        [JsonIgnore]
        public DateTime TglDep { get; set; }

        [JsonIgnore]
        public DateTime TglRet { get; set; }

        [JsonProperty("departure_passenger_id")]
        public string DeparturePassengerId { get; set; }

        [JsonProperty("return_passenger_id", NullValueHandling = NullValueHandling.Ignore)]
        public string ReturnPassengerId { get; set; }
    }
    
    
}
