/*
 * Deserialization targets for the order history list. ProductReportModel wraps the shared status
 * and a list of OrderDetail summaries, one per order. These summaries carry the same status,
 * payment, date and flag fields as the single-order detail model, but without line items, address
 * or courier data.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using TordaVia.Models.APIModels.Flight;
using System;
namespace TordaVia.Models.APIModels.Product
{
    public class ProductReportModel
    {
        [JsonProperty("status")]
        public ProductRespStatus Status { get; set; }

        [JsonProperty("details")]
        public List<OrderDetail> Details { get; set; }
    }

    /// <summary>
    /// Summary row of an order. Fetch the detail response to get the tracking, address and item
    /// lists.
    /// </summary>
    public class OrderDetail
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("status_text")]
        public string StatusLabel { get; set; }

        [JsonProperty("payment_method")]
        public string PaymentMethod { get; set; }

        [JsonProperty("payment_date")]
        public DateTimeOffset PaymentDate { get; set; }

        [JsonProperty("admin_note")]
        public object AdminNote { get; set; }

        [JsonProperty("total_payment")]
        public double TotalPayment { get; set; }

        [JsonProperty("time_confirmation")]
        public object TimeConfirmation { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }
        
        /// <summary>
        /// The airway bill is untyped here, while the detail model reads it as a string.
        /// </summary>
        [JsonProperty("awb")]
        public object Awb { get; set; }

        [JsonProperty("sender")]
        public int IsSender { get; set; }

        [JsonProperty("open")]
        public int IsOpen { get; set; }

        [JsonProperty("tipe_transaksi")]
        public int TipeTrx { get; set; }

        [JsonProperty("fsb_limit")]
        public int IsFsbLimit { get; set; }
    }
}
