/*
 * Shipment tracking data as read from JSON, plus display helpers. PackageTracking derives a
 * courier label, a combined waybill timestamp and a delivery sentence from its raw fields. Each
 * TrackingManifest entry exposes an icon and a colour chosen by its IsTop flag, which is not in
 * the JSON and must be set by code. Warna reads the running Xamarin.Forms application's resources,
 * so it needs Application.Current.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace TordaVia.Models.APIModels.Product
{
    public class PackageTracking
    {
        [JsonProperty("courier_code")]
        public string CourierCode { get; set; }

        [JsonProperty("courier_id")]
        public string CourierId { get; set; }

        [JsonProperty("courier_service_id")]
        public string CourierServiceId { get; set; }

        /// <summary>
        /// Uses CourierCode when it is non-empty and otherwise falls back to CourierId, then
        /// appends the service and uppercases the result. Example: code null, id "jne", service
        /// "reg" gives "JNE REG".
        /// </summary>
        public string Expedition { get { return $"{(string.IsNullOrEmpty(CourierCode) ? CourierId : CourierCode)} {CourierServiceId}".ToUpper(); } }

        [JsonProperty("waybill_number")]
        public string WaybillNumber { get; set; }

        [JsonProperty("waybill_date")]
        public string WaybillDate { get; set; }

        [JsonProperty("waybill_time")]
        public string WaybillTime { get; set; }

        /// <summary>
        /// Joined with a space and no checks, so when both parts are null the result is a single
        /// space.
        /// </summary>
        public string WaybillDateTime { get { return WaybillDate + " " + WaybillTime; } }

        [JsonProperty("weight")]
        public long Weight { get; set; }

        [JsonProperty("receiver_name")]
        public string ReceiverName { get; set; }

        [JsonProperty("receiver_address")]
        public string ReceiverAddress { get; set; }

        [JsonProperty("receiver_city")]
        public string ReceiverCity { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("pod_receiver")]
        public string PodReceiver { get; set; }

        [JsonProperty("pod_date")]
        public string PodDate { get; set; }

        [JsonProperty("pod_time")]
        public string PodTime { get; set; }

        [JsonProperty("manifests")]
        public List<TrackingManifest> Manifests { get; set; }

        /// <summary>
        /// Returns an empty string until PodDate is set. Reading it also writes "-" into
        /// PodReceiver when that is empty, so the getter changes the object's state.
        /// </summary>
        public string StatusTerima
        {
            get
            {
                if (string.IsNullOrEmpty(PodDate)) return "";

                if (string.IsNullOrEmpty(PodReceiver)) PodReceiver = "-";

                return $"Diterima oleh {PodReceiver} pada {PodDate} pukul {PodTime}";
            }
        }
    }

    public class TrackingManifest
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("time")]
        public string Time { get; set; }

        [JsonProperty("city_name")]
        public string CityName { get; set; }

        /// <summary>
        /// Not mapped from JSON, so it is false after deserialization until code sets it.
        /// </summary>
        public bool IsTop { get; set; }

        /// <summary>
        /// The top entry gets the empty-check icon and every other entry the filled one. This is
        /// the reverse of PProduct.Thumb's selected mapping.
        /// </summary>
        public string Icon
        {
            get
            {
                if (IsTop) return "icon_check_null.png";
                return "icon_check_fill.png";
            }
        }

        public Color Warna
        {
            get
            {
                // The cast needs an "Accent" entry of type Color in the application resources.
                // Without one, the lookup or the cast fails.
                if (IsTop) return (Color)Xamarin.Forms.Application.Current.Resources["Accent"];
                return Color.FromHex("#ddd");
            }
        }
    }
}
