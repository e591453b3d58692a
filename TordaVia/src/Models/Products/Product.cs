/*
 * Maps product records whose JSON keys differ from the property names, including a list of package
 * prices held as ProductPrice.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordaVia.Models.Products
{
    public class Product
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("nama_produk")]
        public string Name { get; set; }

        [JsonProperty("harga")]
        public long PriceTag { get; set; }

        [JsonProperty("manfaat")]
        public string Advantage { get; set; }

        [JsonProperty("deskripsi")]
        public string Description { get; set; }

        [JsonProperty("deskripsi_pendek")]
        public string ShortDescription { get; set; }

        [JsonProperty("images")]
        public List<string> Images { get; set; }

        [JsonProperty("testimoni_id")]
        public long TestimoniId { get; set; }

        [JsonProperty("izin_label")]
        public string AutoritiesLabel { get; set; }

        [JsonProperty("backdrop")]
        public string Watermark { get; set; }

        [JsonProperty("youtube_video_id")]
        public string YoutubeVideoId { get; set; }

        [JsonProperty("harga_paket")]
        public List<ProductPrice> ProductPrices { get; set; }
        /// <summary>
        /// CheckedEnable, Link and Testimonies carry no attribute, so Json.NET matches them by
        /// their own names; TestimoniId holds a single id, while Testimonies holds full
        /// ProductTestimoni objects.
        /// </summary>
        public bool CheckedEnable { get; set; }

        public string Link { get; set; }

        public List<ProductTestimoni> Testimonies { get; set; }

        /// <summary>
        /// Builds a YouTube thumbnail address from YoutubeVideoId on each read; with a null or
        /// empty id the address simply lacks the id segment.
        /// </summary>
        public string VideoThumbnail { get { return "https://img.youtube.com/vi/" + YoutubeVideoId + "/0.jpg"; } }
    }

    /// <summary>
    /// One package price and its description, read from keys harga and description.
    /// </summary>
    public class ProductPrice {
        [JsonProperty("harga")]
        public long Price { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
