/*
 * Deserialization targets for the single-order detail response. ProductReportDetailModel wraps the
 * shared status and an OrderProductDetails. The order references its courier, tracking, receiver
 * address, member, line items and payment, and some of these types come from the Flight and other
 * model namespaces. A few computed members shape the raw values for display: a courier label, an
 * uppercased status, and an expiry date parsed from a string with a fallback value.
 */
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Collections.Generic;
using Prism;
using Prism.Ioc;
using Xamarin.Essentials;
using Prism.Mvvm;
using System;
using TordaVia.Models.APIModels.Login;
using TordaVia.Models.APIModels.Flight;
using TordaVia.ViewModels;

namespace TordaVia.Models.APIModels.Product
{
    public class ProductReportDetailModel
    {
        [JsonProperty("status")]
        public ProductRespStatus Status { get; set; }

        [JsonProperty("details")]
        public OrderProductDetails Details { get; set; }
    }

    /// <summary>
    /// The JSON key "courier" maps to Kurir here.
    /// </summary>
    public class PackageCourier
    {
        [JsonProperty("courier")]
        public string Kurir { get; set; }

        [JsonProperty("service")]
        public string Service { get; set; }

        /// <summary>
        /// Example: courier "X" and service "REG" give "X - REG".
        /// </summary>
        public string Expedition => Kurir + " - " + Service;
    }

    public class OrderProductDetails
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Replaces every hyphen with a space and uppercases using the current culture, e.g. "a-b"
        /// becomes "A B".
        /// </summary>
        public string StatusUpper => Status.Replace("-", " ").ToUpper();

        [JsonProperty("status_text")]
        public string StatusLabel { get; set; }

        [JsonProperty("tracking")]
        public PackageTracking Tracking { get; set; }

        [JsonProperty("courier")]
        public PackageCourier Kurir { get; set; }

        [JsonProperty("awb")]
        public string Awb { get; set; }

        [JsonProperty("member")]
        public OrderProductDetailsMember Member { get; set; }

        [JsonProperty("address")]
        public PackageReceiverAddress Address { get; set; }

        [JsonProperty("payment_method")]
        public string PaymentMethod { get; set; }

        /// <summary>
        /// These DateTimeOffset fields need parseable date values in the JSON. Otherwise
        /// deserialization of the whole response fails.
        /// </summary>
        [JsonProperty("payment_date")]
        public DateTimeOffset PaymentDate { get; set; }

        [JsonProperty("admin_note")]
        public object AdminNote { get; set; }

        [JsonProperty("total_payment")]
        public double TotalPayment { get; set; }

        [JsonProperty("time_confirmation")]
        public object TimeConfirmation { get; set; }

        /// <summary>
        /// Bound by property name. Unlike the integer flags that follow, it has no JsonProperty
        /// attribute.
        /// </summary>
        public int is_pickup {get;set;}
        [JsonProperty("sender")]
        public int IsSender { get; set; }

        [JsonProperty("open")]
        public int IsOpen { get; set; }

        [JsonProperty("tipe_transaksi")]
        public int TipeTrx { get; set; }

        [JsonProperty("fsb_limit")]
        public int IsFsbLimit { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        /// <summary>
        /// The expiry is kept as a string so that a malformed value cannot break deserialization.
        /// Expired parses it on demand.
        /// </summary>
        [JsonProperty("expired")]
        public string ExpiredReal { get; set; }

        /// <summary>
        /// Parsed on each read with DateTime.Parse under the current culture. A null or unparseable
        /// ExpiredReal yields DateTime.MinValue, so callers can test for that value instead of
        /// catching exceptions.
        /// </summary>
        [JsonIgnore]
        public DateTime Expired { get{
            try{
                return DateTime.Parse(this.ExpiredReal);
            }catch{
                return DateTime.MinValue;
            }
        } }

        [JsonProperty("details")]
        public List<ProductDetailOrderDetail> OrderDetails { get; set; }

        [JsonProperty("server_time")]
        public DateTimeOffset ServerTime { get; set; }

        [JsonProperty("payment")]
        public ReportPayment Payment { get; set; }
    }

    public class OrderProductDetailsMember
    {
        [JsonProperty("old_username")]
        public string OldUsername { get; set; }

        [JsonProperty("new_username")]
        public object NewUsername { get; set; }

        [JsonProperty("old_role")]
        public string OldRole { get; set; }

        [JsonProperty("new_role")]
        public object NewRole { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("phone_number")]
        public string PhoneNumber { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("bank_name")]
        public string BankName { get; set; }

        [JsonProperty("bank_branch")]
        public string BankBranch { get; set; }

        [JsonProperty("bank_number")]
        public string BankNumber { get; set; }

        [JsonProperty("owner_name")]
        public string OwnerName { get; set; }

        [JsonProperty("error_phone")]
        public long ErrorPhone { get; set; }

        [JsonProperty("error_email")]
        public long ErrorEmail { get; set; }
    }
}
