/*
 * Deserialization targets for product listings and the product detail view, with display helpers
 * computed from the raw fields. ProductDetails holds one product with its photos and image URLs.
 * ProductResDetails holds the list of ProductItem entries, which add stock labels, an availability
 * flag, a strike-price flag and an https image link. ProductPhotoPath is shared with the cart
 * models and rewrites the photo host on read. Every helper is a getter evaluated on each access,
 * so none of them store state.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TordaVia.Models.APIModels.Product
{
    public class ProductDetails
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
        /// <summary>
        /// Restores only the &amp;gt; and &amp;lt; entities. Other HTML entities stay escaped.
        /// Description must be non-null.
        /// </summary>
        public string Desc => Description.Replace("&gt;", ">").Replace("&lt;", "<");


        [JsonProperty("specification")]
        public object Specification { get; set; }

        [JsonProperty("stock")]
        public long Stock { get; set; }

        [JsonProperty("normal_price")]
        public double NormalPrice { get; set; }

        [JsonProperty("real_price")]
        public double RealPrice { get; set; }

        [JsonProperty("weight")]
        public double Weight { get; set; }

        [JsonProperty("term")]
        public object Term { get; set; }

        [JsonProperty("open")]
        public long Open { get; set; }

        [JsonProperty("photos")]
        public List<ProductDetailPhoto> Photos { get; set; }

        [JsonProperty("reviews")]
        public object Reviews { get; set; }

        [JsonProperty("feedbacks")]
        public object Feedbacks { get; set; }

        [JsonProperty("url_image")]
        public string[] Imgs { get; set; }

        /// <summary>
        /// These three integer flags use the same JSON keys as the order models, so a product and
        /// its orders can be compared directly.
        /// </summary>
        [JsonProperty("sender")]
        public int IsSender { get; set; }

        [JsonProperty("tipe_transaksi")]
        public int TipeTrx { get; set; }

        [JsonProperty("fsb_limit")]
        public int IsFsbLimit { get; set; }

        [JsonProperty("expired_at")]
        public DateTime ExpiredAt { get; set; }
    }

    public class ProductDetailPhoto
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("photo_url")]
        public string PhotoUrl { get; set; }

        [JsonProperty("thumb_url")]
        public string ThumbUrl { get; set; }
    }

    public class ProductResDetails
    {
        [JsonProperty("products")]
        public List<ProductItem> Products { get; set; }
    }

    public class ProductItem
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("stock")]
        public long Stock { get; set; }

        /// <summary>
        /// Short stock label. A stock of 0 gives "HABIS", 10 or more gives "Stok &gt; 10", and 1 to
        /// 9 shows the exact count, e.g. 7 gives "Stok: 7".
        /// </summary>
        public string AvlStock{
            get
            {
                if (Stock == 0)
                    return "HABIS";
                if (Stock >= 10)
                    return "Stok > 10";
                return "Stok: " + Stock.ToString();

            }
        }

        /// <summary>
        /// Longer stock label, checked in order after the zero case. For example, a stock of 15 is
        /// not above 70 and not below 10, but it is below 20, so it gets the "&lt;20" text. A stock
        /// of 50 falls into the below-70 band.
        /// </summary>
        public string AvlStock2
        {
            get
            {
                if (Stock == 0)
                    return "HABIS";
                var avlText = "Stok Tersedia!";
                if (Stock > 70)
                {
                    avlText = "Stok Tersedia!";
                }
                else if (Stock < 10)
                {
                    avlText = "Stok hampir habis! Tersedia <10";
                }
                else if (Stock < 20)
                {
                    avlText = "Stok hampir habis! Tersedia <20";
                }
                else if (Stock < 40)
                {
                    avlText = "Stok Terbatas! Tersedia >20";
                }
                else if (Stock < 70)
                {
                    avlText = "Stok Terbatas! Tersedia >50";
                }
                return avlText;
            }
        }
        /// <summary>
        /// Negative stock also counts as unavailable.
        /// </summary>
        public bool IsAvailable => Stock > 0;

        [JsonProperty("normal_price")]
        public double NormalPrice { get; set; }

        [JsonProperty("real_price")]
        public double RealPrice { get; set; }

        [JsonProperty("url_image")]
        public string Img { get; set; }

        /// <summary>
        /// Trims the stored URL and rewrites "http:" to "https:". Img must be non-null.
        /// </summary>
        public string SecureImg{
            get {
                System.Console.Write(Img);
                return Img.Trim().Replace("http:", "https:");
            }
        }
        [JsonProperty("photo_path")]
        public ProductPhotoPath PhotoPath { get; set; }

        /// <summary>
        /// True only when the normal price is above the real price, e.g. 100 against 80. Equal
        /// prices give false.
        /// </summary>
        [JsonIgnore]
        public bool IsCoretVisible => (NormalPrice > RealPrice);

    }

    public class ProductPhotoPath
    {
        /// <summary>
        /// Newtonsoft.Json converts the thumbnail string into a Uri, while the full photo URL stays
        /// a string.
        /// </summary>
        [JsonProperty("thumb_url")]
        public Uri ThumbUrl { get; set; }

        [JsonProperty("photo_url")]
        public string PhotoUrl { get; set; }

        /// <summary>
        /// Swaps one image host for another by plain substring replacement, on every read.
        /// </summary>
        [JsonIgnore]
        public string RealPhoto { get => PhotoUrl.Replace("vendor-images.example", "shop-images.example"); }

    }
}
