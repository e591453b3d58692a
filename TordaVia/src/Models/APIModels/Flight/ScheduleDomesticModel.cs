/*
 * Models the domestic flight schedule reply and its JSON conversion.
 * ScheduleDomesticModel.FromJson and the ToJson extension both go through Converter.Settings. The
 * tree runs from DetailsDom to departure and return lists of FlightObjDom, each holding FlightDom
 * segments and nested FareDom lists. FareDom and FlightDom also carry view state beside the mapped
 * fields, such as selection, scroll position, labels and a color. They also compute prices and
 * airline names on read. ParseStringConverter turns numeric strings into longs and back, and
 * DateStringConverter maps null or empty date strings to null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TordaVia.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TordaVia.Models.APIModels.Flight {
     public class ScheduleDomesticModel {
        [JsonProperty("status")]
        public StatusDom Status { get; set; }

        [JsonProperty("details")]
        public DetailsDom Details { get; set; }

        /// <summary>
        /// Uses the same Converter.Settings as Serialize.ToJson, so reading and writing share one
        /// configuration.
        /// </summary>
        public static ScheduleDomesticModel FromJson(string json) => JsonConvert.DeserializeObject<ScheduleDomesticModel>(json, Converter.Settings);
    }

    public class DetailsDom {
        [JsonProperty("ac")]
        public string Ac { get; set; }

        [JsonProperty("org")]
        public string Org { get; set; }

        [JsonProperty("des")]
        public string Des { get; set; }

        [JsonProperty("flight")]
        public string Flight { get; set; }

        /// <summary>
        /// Unlike tgl_ret here and the string dates in FareDetails, tgl_dep is parsed into a
        /// DateTimeOffset during deserialization.
        /// </summary>
        [JsonProperty("tgl_dep")]
        public DateTimeOffset TglDep { get; set; }

        [JsonProperty("tgl_ret")]
        public string TglRet { get; set; }

        [JsonProperty("adt")]
        public long Adt { get; set; }

        [JsonProperty("chd")]
        public long Chd { get; set; }

        [JsonProperty("inf")]
        public long Inf { get; set; }

        [JsonProperty("schedule")]
        public ScheduleDom Schedule { get; set; }
    }

    public class ScheduleDom {
        [JsonProperty("departure")]
        public List<FlightObjDom> Departure { get; set; }

        [JsonProperty("return")]
        public List<FlightObjDom> Return { get; set; }
    }

    public class FlightObjDom {
        [JsonProperty("Flights")]
        public List<FlightDom> Flights { get; set; }

        /// <summary>
        /// Nested lists: each FlightObjDom holds a list of fare lists.
        /// </summary>
        [JsonProperty("Fares")]
        public List<List<FareDom>> Fares { get; set; }
    }

    public class FareDom {
        [JsonProperty("SubClass")]
        public string SubClass { get; set; }

        public string ClassLabel { get; set; }

        public string Ac { get; set; }
        
        
        public string FlightNo { get; set; }

        [JsonProperty("SeatAvb")]
        public long SeatAvb { get; set; }

        [JsonProperty("TotalFare")]
        public double TotalFare { get; set; }
        

        [JsonProperty("selectedIDdep")]
        public string SelectedIDdep { get; set; }

        [JsonProperty("selectedIDret")]
        public string SelectedIDRet { get; set; }

        [JsonProperty("fare_id")]
        public string FareId { get; set; }

        [JsonProperty("NTA")]
        public long Nta { get; set; }

        [JsonProperty("EstimationPrice")]
        public long EstimationPrice { get; set; }

        /// <summary>
        /// Makes the same choice as FareDetails.RealPrice but rounds TotalFare up with
        /// Math.Ceiling. TotalFare 512300.4 gives 512301 unless EstimationPrice is positive and
        /// below it; for example, 480000 is then returned as is.
        /// </summary>
        public long RealPrice {
            get {
                if ((EstimationPrice > 0) && (EstimationPrice < this.TotalFare)) {
                    return EstimationPrice;
                }
                return (long) Math.Ceiling(this.TotalFare);
            }
        }

        /// <summary>
        /// Only when RealPrice takes EstimationPrice does this return the rounded-up TotalFare as
        /// an id-ID currency string; otherwise it returns an empty string.
        /// </summary>
        public string PriceCoret => EstimationPrice > 0 && EstimationPrice < this.TotalFare ? ((long) Math.Ceiling(this.TotalFare)).ToString("C", CultureInfo.GetCultureInfo("id-ID")) : "" ;

        public bool IsSelected { get; set; }

        public bool IsEmpty { get; set; }
    }

    public class DetailPriceDom {
        [JsonProperty("nra")]
        public double Nra { get; set; }

        [JsonProperty("pusat")]
        public long Pusat { get; set; }

        [JsonProperty("nrc")]
        public long Nrc { get; set; }

        [JsonProperty("np")]
        public double Np { get; set; }

        [JsonProperty("fsb")]
        public long Fsb { get; set; }

        [JsonProperty("member")]
        public long Member { get; set; }

        [JsonProperty("share")]
        public long Share { get; set; }

        [JsonProperty("estimation_price")]
        public long EstimationPrice { get; set; }
    }

    public class FlightDom {
        [JsonProperty("FlightNo")]
        public string FlightNo { get; set; }
        
        /// <summary>
        /// Takes the first two characters of FlightNo, so "GA123" gives "GA". A FlightNo shorter
        /// than two characters throws ArgumentOutOfRangeException, and a null one throws
        /// NullReferenceException.
        /// </summary>
        public string AirlineCode => FlightNo.Substring(0, 2);
        
        /// <summary>
        /// Recomputed on each read from the two-letter code plus the full flight number.
        /// </summary>
        public string AirlineName => Constants.AcToAirlineName(AirlineCode, FlightNo);

        
        /// <summary>
        /// ParseStringConverter reads Transit from a JSON string such as "1" and writes it back as
        /// a string.
        /// </summary>
        [JsonProperty("Transit")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Transit { get; set; }

        [JsonProperty("STD")]
        public string Std { get; set; }

        /// <summary>
        /// JsonIgnore keeps AcOri out of both reading and writing JSON.
        /// </summary>
        [JsonIgnore]
        public string AcOri { get; set; }

        [JsonProperty("STA")]
        public string Sta { get; set; }

        [JsonProperty("ETD")]
        public DateTime Etd { get; set; }

        [JsonProperty("ETA")]
        public DateTime Eta { get; set; }

        [JsonProperty("bagfree")]
        public int FreeBaggage { get; set; }

        /// <summary>
        /// Durasi is string-encoded in JSON like Transit and converted the same way.
        /// </summary>
        [JsonProperty("Durasi")]
        [JsonConverter(typeof(ParseStringConverter))]
        public long Durasi { get; set; }

        public List<FareDom> Fares { get; set; }
        
        public string AirlineLogo { get; set; }

        public long SelectedPrice { get; set; }

        public double ScrollX { get; set; }

        public bool IsLast { get; set; }

        public Constants.IndoAirport StdAir { get; set; }

        public Constants.IndoAirport StaAir { get; set; }

        public string DurasiTransitLabel { get; set; }

        public long DurasiTransit { get; set; }

        /// <summary>
        /// Values below 7*60 = 420 use the app's "Accent" color resource, and 420 or more turn red.
        /// For example, 419 gets the accent color and 420 gets red.
        /// </summary>
        public Color DurasiTransitColor => DurasiTransit < 7*60
                                               ? (Color) Application.Current.Resources["Accent"]
                                               : Color.Red;
        }

    /// <summary>
    /// Status block shared by the API replies: a numeric code, confirm text and a list of messages.
    /// </summary>
    public class StatusDom {
        [JsonProperty("code")]
        public long Code { get; set; }

        [JsonProperty("confirm")]
        public string Confirm { get; set; }

        [JsonProperty("message")]
        public List<string> Message { get; set; }
    }

     public static class Serialize {
        /// <summary>
        /// An extension method, so a model can be written with model.ToJson() using the same
        /// settings FromJson reads with.
        /// </summary>
        public static string ToJson(this ScheduleDomesticModel self) => JsonConvert.SerializeObject(self, Converter.Settings);
    }

    internal class DateStringConverter : JsonConverter {
        public override bool CanConvert(Type t) => t == typeof(DateTime) || t == typeof(DateTime?);

        /// <summary>
        /// Returns null for a JSON null or an empty string. Otherwise it returns the deserialized
        /// token unchanged, without converting it into a DateTime. The (string) cast throws
        /// InvalidCastException when the token is not a string.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer) {
            if (reader.TokenType == JsonToken.Null) return null;
            var token = serializer.Deserialize<object>(reader);
            if (string.IsNullOrEmpty((string) token)) return null;
            return token;
        }

        /// <summary>
        /// Writes null for null, for string values, and for anything that is not a DateTimeOffset.
        /// A DateTimeOffset is written as its culture-dependent ToString() form.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer) {
            if (untypedValue == null || untypedValue is string) {
                serializer.Serialize(writer, null);
                return;
            }
            if (untypedValue is DateTimeOffset dateToWrite) {
                serializer.Serialize(writer, dateToWrite.ToString());
            } else {
                serializer.Serialize(writer, null);
            }
        }
    }

    internal class ParseStringConverter : JsonConverter {
        public override bool CanConvert(Type t) => t == typeof(long) || t == typeof(long?);

        /// <summary>
        /// A JSON null returns null. Otherwise the token is read as a string and parsed with
        /// long.TryParse: "125" gives 125, while "12a" or "" throws an Exception with "Cannot
        /// unmarshal type long".
        /// </summary>
        public override object ReadJson(JsonReader reader, Type t, object existingValue, JsonSerializer serializer) {
            if (reader.TokenType == JsonToken.Null) return null;
            var value = serializer.Deserialize<string>(reader);
            if (long.TryParse(value, out long l)) {
                return l;
            }
            throw new Exception("Cannot unmarshal type long");
        }

        /// <summary>
        /// Writes the long as a JSON string, so 125 becomes "125". This mirrors ReadJson, so values
        /// round-trip in the same form.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object untypedValue, JsonSerializer serializer) {
            if (untypedValue == null) {
                serializer.Serialize(writer, null);
                return;
            }
            var value = (long) untypedValue;
            serializer.Serialize(writer, value.ToString());
        }

        /// <summary>
        /// A shared instance; the JsonConverter attributes above name the type and get their own
        /// instances.
        /// </summary>
        public static readonly ParseStringConverter Singleton = new ParseStringConverter();
    }
}
