/*
 * A delivery address read from JSON, plus two read-only strings that format it into multi-line
 * text for display. Null parts are rendered as empty text by the interpolation, so the line breaks
 * and separators still appear.
 */
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Product
{
    public class PackageReceiverAddress
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("detail")]
        public string Detail { get; set; }

        /// <summary>
        /// Example: Detail "Jl. A 1", Subdistrict "X", City "Y", Province "Z" and Postalcode
        /// "12345" give "Jl. A 1\nX, Y\nZ 12345".
        /// </summary>
        public string SuperDetail
        {
            get
            {
                return $"{Detail}\n{this.Subdistrict}, {City}\n{Province} {Postalcode}";
            }
        }

        [JsonProperty("subdistrict_id")]
        public string SubdistrictId { get; set; }

        [JsonProperty("postalcode")]
        public string Postalcode { get; set; }

        [JsonProperty("subdistrict")]
        public string Subdistrict { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("province")]
        public string Province { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        /// <summary>
        /// A shorter form than SuperDetail, with the postal code labelled "Kode pos" and the phone
        /// on the last line. It has no subdistrict, city or province.
        /// </summary>
        public string DetailAddr
        {
            get
            {
                return $"{Detail}\nKode pos {Postalcode}\n{Phone}";
            }
        }
    }
}
