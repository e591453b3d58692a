/*
 * Models the hotel transaction detail response, an envelope of a HotelResponseStatus and a single
 * transaction record. The transaction carries stay dates, guest counts, fares, a commission
 * breakdown, booked rooms, the lead guest, a note, expiry and server times, a payment that reuses
 * the flight ReportPayment model, and a voucher; Nights is the only derived value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Hotel
{
    public class HotelTransDetailModel
    {
        [JsonProperty("status")]
        public HotelResponseStatus Status { get; set; }

        [JsonProperty("details")]
        public HotelReportDetails Details { get; set; }
    }
    public class HotelReportDetails
    {

        [JsonProperty("transactions")]
        public HotelReportTransactions Transactions { get; set; }
    }

    public class HotelReportTransactions
    {

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("checkin")]
        public DateTimeOffset Checkin { get; set; }

        [JsonProperty("checkout")]
        public DateTimeOffset Checkout { get; set; }
        /// <summary>
        /// Convert.ToInt64 rounds the day span to the nearest whole number, ties to even, instead
        /// of truncating; e.g. check-in 14:00 and check-out 12:00 two days later is about 1.92
        /// days, giving 2, and a checkout before checkin gives a negative count.
        /// </summary>
        public long Nights {
            get {
                return Convert.ToInt64((Checkout - Checkin).TotalDays);
            }
        }

        [JsonProperty("adt")]
        public long Adt { get; set; }

        [JsonProperty("chd")]
        public long Chd { get; set; }

        [JsonProperty("inf")]
        public long Inf { get; set; }

        [JsonProperty("room")]
        public long Room { get; set; }

        [JsonProperty("total_fare")]
        public long TotalFare { get; set; }

        [JsonProperty("nta")]
        public long Nta { get; set; }

        [JsonProperty("nra")]
        public double Nra { get; set; }

        [JsonProperty("pr")]
        public long Pr { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("device")]
        public string Device { get; set; }

        [JsonProperty("hotel_name")]
        public string HotelName { get; set; }

        [JsonProperty("commission")]
        public HotelCommission Commission { get; set; }

        /// <summary>
        /// Each booked room entry holds only name, bed and board text.
        /// </summary>
        [JsonProperty("hotel_rooms")]
        public List<RespHotelRoom> HotelRooms { get; set; }

        [JsonProperty("hotel_guest")]
        public TransHotelGuest HotelGuest { get; set; }

        [JsonProperty("guest_note")]
        public HotelGuestNote GuestNote { get; set; }

        /// <summary>
        /// Unlike the other timestamps these are DateTime, not DateTimeOffset, so any offset in the
        /// JSON is not kept on the value.
        /// </summary>
        [JsonProperty("expired")]
        public DateTime Expired { get; set; }

        [JsonProperty("server_time")]
        public DateTime ServerTime { get; set; }

        /// <summary>
        /// Payment reuses the flight model's ReportPayment type rather than a hotel-specific one.
        /// </summary>
        [JsonProperty("payment")]
        public Flight.ReportPayment Payment { get; set; }

        [JsonProperty("voucher")]
        public HotelVoucher Voucher { get; set; }
    }

    public class HotelGuestNote
    {
        /// <summary>
        /// Lowercase property without JsonProperty; Newtonsoft matches a note key by name.
        /// </summary>
        public string note { get; set; }
    }

    public class HotelCommission
    {
        [JsonProperty("nra")]
        public double Nra { get; set; }
        [JsonProperty("pusat")]
        public long Pusat { get; set; }

        [JsonProperty("nrc")]
        public long Nrc { get; set; }

        [JsonProperty("np")]
        public string Np { get; set; }

        [JsonProperty("fsb")]
        public long Fsb { get; set; }

        [JsonProperty("member")]
        public long Member { get; set; }

        [JsonProperty("share")]
        public long Share { get; set; }

        [JsonProperty("upline")]
        public long Upline { get; set; }
    }


    public class TransHotelGuest
    {
        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }
    }

    public class RespHotelRoom
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("bed")]
        public string Bed { get; set; }

        [JsonProperty("board")]
        public string Board { get; set; }
    }

    public class HotelVoucher
    {
        [JsonProperty("transaction_number")]
        public string  TransactionNumber { get; set; }

        [JsonProperty("res")]
        public string Res { get; set; }

        /// <summary>
        /// C# does not allow a member named Voucher inside class HotelVoucher, so the voucher key
        /// is bound here through JsonProperty to VoucherVoucher.
        /// </summary>
        [JsonProperty("voucher")]
        public string VoucherVoucher { get; set; }
    }
}
