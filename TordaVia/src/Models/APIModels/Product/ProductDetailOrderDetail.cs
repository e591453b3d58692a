/*
 * One line of a product order as read from JSON: quantity, price, courier, status and buyer note,
 * plus a nested snapshot of the product itself. CourierLabel is the only derived value. Several
 * fields are typed as object, so they keep whatever JSON kind arrives. ExpiredAt in the nested
 * product is a non-nullable DateTime, so a JSON null there makes Newtonsoft deserialization fail.
 */
using Newtonsoft.Json;
using System;

namespace TordaVia.Models.APIModels.Product
{
    public class ProductDetailOrderDetail
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("quantity")]
        public long Quantity { get; set; }

        [JsonProperty("price")]
        public double Price { get; set; }

        [JsonProperty("courier_id")]
        public string CourierId { get; set; }

        [JsonProperty("courier_service_id")]
        public string CourierServiceId { get; set; }

        [JsonProperty("courier_cost")]
        public long CourierCost { get; set; }

        /// <summary>
        /// Unlike PackageTracking.Expedition this has no fallback. For example, CourierId "jne"
        /// with CourierServiceId "reg" gives "JNE REG", and null parts leave only the space.
        /// </summary>
        public string CourierLabel
        {
            get
            {
                return $"{CourierId} {CourierServiceId}".ToUpper();
            }
        }

        /// <summary>
        /// Typed as object, so it accepts null, a string or a nested JSON structure. Readers must
        /// check the type before using it.
        /// </summary>
        [JsonProperty("awb")]
        public object Awb { get; set; }

        [JsonProperty("last_status")]
        public string LastStatus { get; set; }

        /// <summary>
        /// A string, while Price is a double. It must be parsed before doing any arithmetic.
        /// </summary>
        [JsonProperty("total_price")]
        public string TotalPrice { get; set; }

        [JsonProperty("note_buyer")]
        public string NoteBuyer { get; set; }

        /// <summary>
        /// Numeric flags from the JSON, kept as long. This class gives them no meaning.
        /// </summary>
        [JsonProperty("claim_receive_merchant")]
        public long ClaimReceiveMerchant { get; set; }

        [JsonProperty("claim_receive_buyyer")]
        public long ClaimReceiveBuyyer { get; set; }

        [JsonProperty("time_confirmation")]
        public object TimeConfirmation { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("product_detail")]
        public OrderDetailProductDetail ProductDetail { get; set; }
    }
    /// <summary>
    /// Product data nested in an order line, with prices as double, counts and flags as long or
    /// int, and images as an array.
    /// </summary>
    public class OrderDetailProductDetail
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("specification")]
        public string Specification { get; set; }

        [JsonProperty("stock")]
        public long Stock { get; set; }

        [JsonProperty("normal_price")]
        public double NormalPrice { get; set; }

        [JsonProperty("real_price")]
        public double RealPrice { get; set; }

        [JsonProperty("point")]
        public long Point { get; set; }

        [JsonProperty("weight")]
        public long Weight { get; set; }

        [JsonProperty("term")]
        public object Term { get; set; }

        [JsonProperty("confirmed")]
        public long Confirmed { get; set; }

        [JsonProperty("open")]
        public long Open { get; set; }

        [JsonProperty("suspended")]
        public long Suspended { get; set; }

        [JsonProperty("photo_path")]
        public ProductPhotoPath PhotoPath { get; set; }

        /// <summary>
        /// Mapped from "url_image", not from a key named after the property. It is null when the
        /// key is absent.
        /// </summary>
        [JsonProperty("url_image")]
        public String[] Imgs { get; set; }

        /// <summary>
        /// Despite the Is prefix, these are ints copied from "sender" and "fsb_limit". No bool
        /// conversion happens here.
        /// </summary>
        [JsonProperty("sender")]
        public int IsSender { get; set; }

        [JsonProperty("tipe_transaksi")]
        public int TipeTrx { get; set; }

        [JsonProperty("fsb_limit")]
        public int IsFsbLimit { get; set; }

        /// <summary>
        /// DateTime is not nullable. A missing key leaves DateTime.MinValue, and a JSON null makes
        /// deserialization fail.
        /// </summary>
        [JsonProperty("expired")]
        public DateTime ExpiredAt { get; set; }
    }
}
