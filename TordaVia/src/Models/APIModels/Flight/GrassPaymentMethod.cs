/*
 * Defines the JSON shapes of a payment-method response and the date handling used to read and
 * write them. A response holds a status and details; the details hold a payment list, a balance
 * kept as text, a service id and a numeric field. Shared serializer settings ignore metadata
 * properties, leave date-like strings unparsed on read, and treat ISO dates without a zone as UTC.
 * A custom converter maps between nullable DateTime and JSON, using DateTime.MinValue for a
 * missing date in both directions.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TordaVia.Models.APIModels.Flight
{
    public class GrassPaymentMethod
    {
        [JsonProperty("status")]
        public StatusDom Status { get; set; }

        [JsonProperty("details")]
        public PaymentDetails Details { get; set; }
    }

    public class PaymentDetails
    {
        [JsonProperty("payments")]
        public ObservableCollection<PaymentPayment> Payments { get; set; }

        [JsonProperty("saldo_grass")]
        public string SaldoGrass { get; set; }

        [JsonProperty("service_id")]
        public long ServiceId { get; set; }

        [JsonProperty("t")]
        public long T { get; set; }
    }

    internal static class Converter
    {
        /// <summary>
        /// With DateParseHandling.None, date-looking strings stay strings in the reader, so
        /// converters receive the raw text; AssumeUniversal makes a zone-less ISO string read as
        /// UTC.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters =
            {
                new IsoDateTimeConverter { DateTimeStyles = DateTimeStyles.AssumeUniversal }
            }
        };
    }

    public class DateTimeConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter jsonWriter, object inputObject, JsonSerializer jsonSerializer)
        {
            DateTime? inputDateTime = inputObject as DateTime?;
            jsonWriter.Formatting = Formatting.Indented;
            // ReadJson turns null or empty input into MinValue, so writing MinValue as JSON null
            // returns a missing date to its original form.
            if (inputDateTime == DateTime.MinValue)
            {
                jsonWriter.WriteValue((DateTime?)null);
            }
            else
            {
                jsonWriter.WriteValue(inputDateTime);
            }
        }

        public override object ReadJson(
            JsonReader reader,
            Type objectType,
            object existingValue,
            JsonSerializer serializer)
        {
            object rawValue = reader.Value;
            DateTime? fetchedDate;
            // Null tokens and empty strings both count as no date.
            if (rawValue == null || string.Empty.Equals(rawValue))
            {
                fetchedDate = null;
            }
            else if (rawValue is DateTimeOffset)
            {
                // The offset is dropped and the clock time is kept; for example, 10:00+02:00
                // becomes 10:00.
                fetchedDate = ((DateTimeOffset)rawValue).DateTime;
            }
            else
            {
                // Other values, such as date strings, are parsed with the reader's culture, and
                // text that cannot be parsed throws FormatException.
                fetchedDate = Convert.ToDateTime(rawValue, reader.Culture);
            }
            if (fetchedDate == null)
            {
                // Returns MinValue rather than null, so even a DateTime? property receives a
                // non-null value.
                return DateTime.MinValue;
            }
            return fetchedDate;
        }

        public override bool CanConvert(Type objectType)
        {
            // This is true for both DateTime and DateTime?, because a nullable type accepts its
            // underlying type.
            return typeof(DateTime?).IsAssignableFrom(objectType);
        }
    }
}
