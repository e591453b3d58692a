/*
 * Response model for an international schedule search, read and written with the shared
 * ConverterIntl.Settings. FromJson and ToJson both use those settings, so their converters apply
 * in both directions, and dates stay as text unless a property asks for a date type. Details holds
 * the echoed search parameters and a Schedule of departure and return options. Each option is a
 * list of flight legs plus a list of fares.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TordaVia.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TordaVia.Models.APIModels.Flight
{
    public class ScheduleIntlModel
    {
        [JsonProperty("status")] public StatusIntl Status { get; set; }
        [JsonProperty("details")] public DetailsIntl Details { get; set; }

        /// <summary>
        /// A plain DeserializeObject without these settings would use the default date parsing and
        /// would not register the settings' converters.
        /// </summary>
        public static ScheduleIntlModel FromJson(string json) => JsonConvert.DeserializeObject<ScheduleIntlModel>(json, ConverterIntl.Settings);
    }

    public class DetailsIntl
    {
        [JsonProperty("org")] public string Org { get; set; }
        [JsonProperty("des")] public string Des { get; set; }
        [JsonProperty("flight")] public string Flight { get; set; }
        /// <summary>
        /// With DateParseHandling.None the value arrives as a string, and the IsoDateTimeConverter
        /// from the settings parses it, treating a time without an offset as UTC.
        /// </summary>
        [JsonProperty("tgl_dep")] public DateTimeOffset TglDep { get; set; }
        /// <summary>
        /// This is kept as a string, so the response text passes through unparsed, because the
        /// settings turn off automatic date parsing.
        /// </summary>
        [JsonProperty("tgl_ret")] public string TglRet { get; set; }
        [JsonProperty("adt"),      JsonConverter(typeof(ParseStringConverter))]  public long Adt { get; set; }
        [JsonProperty("chd"),      JsonConverter(typeof(ParseStringConverter))]  public long Chd { get; set; }
        [JsonProperty("inf"),      JsonConverter(typeof(ParseStringConverter))]  public long Inf { get; set; }
        [JsonProperty("cabin")] public string Cabin { get; set; }
        
        [JsonProperty("schedule")] public ScheduleIntl Schedule { get; set; }
        public string ScheduleRaw { get; set; }
    }

    public class ScheduleIntl
    {
        [JsonProperty("departure")] public List<FlightObjIntl> Departure { get; set; }
        [JsonProperty("return")] public List<FlightObjIntl> Return { get; set; }
    }

    public class DepartureIntl
    {
        [JsonProperty("ac")] public string Ac { get; set; }
        [JsonProperty("food")] public bool Food { get; set; }
        [JsonProperty("tax")] public bool Tax { get; set; }
        [JsonProperty("baggage")] public string Baggage { get; set; }
        [JsonProperty("durasi"), JsonConverter(typeof(ParseStringConverter))]  public long Durasi { get; set; }
        [JsonProperty("Flights")] public List<FlightIntl> Flights { get; set; }
        [JsonProperty("Fares")] public List<ReturnFareIntl> Fares { get; set; }
    }

    /// <summary>
    /// One flight leg. IsLast, StdAir, StaAir, Fares and AirlineLogo carry no JsonProperty, so
    /// Newtonsoft matches them by their own property names.
    /// </summary>
    public class FlightIntl
    {
        [JsonProperty("ac")] public string Ac { get; set; }
        /// <summary>
        /// Computed from Ac on each read, so it follows any change to Ac.
        /// </summary>
        public string AirlineName => Constants.AcToAirlineName(Ac);
        [JsonProperty("FlightNo")] public string FlightNo { get; set; }
        [JsonProperty("STD")] public string Std { get; set; }
        [JsonProperty("STA")] public string Sta { get; set; }
        /// <summary>
        /// Std and Sta stay as text, but ETD and ETA are parsed into DateTime by the settings'
        /// IsoDateTimeConverter.
        /// </summary>
        [JsonProperty("ETD")] public DateTime Etd { get; set; }
        [JsonProperty("Durasi")] public int Dur { get; set; }
        [JsonProperty("ETA")] public DateTime Eta { get; set; }
        public bool IsLast { get; set; }
        public Constants.IndoAirport StdAir { get; set; }
        public Constants.IndoAirport StaAir { get; set; }
        public ReturnFareIntl Fares { get; set; }
        public string AirlineLogo { get; set; }
    }

    public class FlightObjIntl
    {
        [JsonProperty("ac")] public string Ac { get; set; }
        [JsonProperty("food")] public bool Food { get; set; }
        [JsonProperty("tax")] public bool Tax { get; set; }
        [JsonProperty("baggage")] public string Baggage { get; set; }
        [JsonProperty("durasi"), JsonConverter(typeof(ParseStringConverter))]  public long Durasi { get; set; }
        [JsonProperty("Flights")] public List<FlightIntl> Flights { get; set; }
        [JsonProperty("Fares")] public List<ReturnFareIntl> Fares { get; set; }
    }

    /// <summary>
    /// One fare offer. Price, TotalFare and EstimationPrice have no converter, so they rely on the
    /// serializer's default conversion to long.
    /// </summary>
    public class ReturnFareIntl
    {
        [JsonProperty("seatAvl"),JsonConverter(typeof(ParseStringConverter))]          public long SeatAvl { get; set; }
        [JsonProperty("price")]          public long Price { get; set; }
        [JsonProperty("fare_id")]        public string FareID { get; set; }
        [JsonProperty("TotalFare")]      public long TotalFare { get; set; }
        [JsonProperty("EstimationPrice")]public long EstimationPrice { get; set; }
        [JsonProperty("NTA"),      JsonConverter(typeof(ParseStringConverter))]       public long Nta { get; set; }
        /// <summary>
        /// Accepts a number or numeric string; anything else throws, and null is read as the
        /// default value of long.
        /// </summary>
        [JsonProperty("price_return")] [JsonConverter(typeof(DecodingChoiceConverter))]  public long PriceReturn { get; set; }
    }

    public class ReturnFareElement
    {
        [JsonProperty("selectedIDdep"), JsonConverter(typeof(ParseStringConverter))] public long SelectedIDdep { get; set; }
        [JsonProperty("price")] public long Price { get; set; }
    }

    public class StatusIntl
    {
        [JsonProperty("code")] public long Code { get; set; }
        [JsonProperty("confirm")] public string Confirm { get; set; }
        [JsonProperty("message")] public List<string> Message { get; set; }
    }

    /// <summary>
    /// Holds one of two shapes: an implicit conversion fills only the matching field and leaves the
    /// other null. Its JSON handling comes from ReturnFareUnionConverter, which is registered in
    /// ConverterIntl.Settings.
    /// </summary>
    public struct ReturnFareUnion
    {
        public List<ReturnFareElement> ReturnFareElementArray;
        public string String;

        public static implicit operator ReturnFareUnion(List<ReturnFareElement> ReturnFareElementArray) => new ReturnFareUnion { ReturnFareElementArray = ReturnFareElementArray };
        public static implicit operator ReturnFareUnion(string String) => new ReturnFareUnion { String = String };
    }

    public static class SerializeIntl
    {
        /// <summary>
        /// Uses the same settings as FromJson, so a model is written back with the same converters
        /// it was read with.
        /// </summary>
        public static string ToJson(this ScheduleIntlModel self) => JsonConvert.SerializeObject(self, ConverterIntl.Settings);
    }

    static class ConverterIntl
    {
        /// <summary>
        /// A single shared static settings object. MetadataPropertyHandling.Ignore makes keys such
        /// as $type or $id plain data instead of serializer instructions. DateParseHandling.None
        /// keeps dates as strings until a property's type asks for a date.
        /// </summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            DateParseHandling = DateParseHandling.None,
            Converters = {
                ReturnFareUnionConverter.Singleton,
                new IsoDateTimeConverter { DateTimeStyles = DateTimeStyles.AssumeUniversal }
            },
        };
    }

    /// <summary>
    /// Attached by attribute to PriceReturn; it reads a long from a JSON integer or from a digit
    /// string.
    /// </summary>
    class DecodingChoiceConverter : JsonConverter
    {
        public static readonly DecodingChoiceConverter Singleton = new DecodingChoiceConverter();

        public override bool CanConvert(Type t) => t == typeof(long) || t == typeof(long?);

        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer)
        {
            // A JSON null becomes null; for a plain long target it becomes the default value of
            // long.
            if (reader.TokenType == JsonToken.Null) return t == typeof(long) ? (object)default(long) : null;
            // Integers are read directly. Strings, and the Date tokens that other reader settings
            // can produce, go through long.TryParse, so "150000" gives 150000, while "12.5" or a
            // float token falls through to the exception.
            switch (reader.TokenType)
            {
                case JsonToken.Integer:
                    return serializer.Deserialize<long>(reader);
                case JsonToken.String:
                case JsonToken.Date:
                    if (long.TryParse(serializer.Deserialize<string>(reader), out var l)) return l;
                    break;
            }
            throw new Exception("Cannot unmarshal type long");
        }
        /// <summary>
        /// Always writes a number, never a string: a PriceReturn read from "150000" is written back
        /// as 150000, and null is written as JSON null.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer)
        {
            if (untypedValue == null) { serializer.Serialize(writer, null); return; }
            var value = (long)untypedValue;
            serializer.Serialize(writer, value);
        }
    }
}
