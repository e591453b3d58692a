/*
 * Maps one testimonial with its author details, message, and optional photo and video, and derives
 * a YouTube thumbnail address from the video id.
 */
using Newtonsoft.Json;

namespace TordaVia.Models.Products
{
    public class ProductTestimoni
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("nama")]
        public string Name { get; set; }

        [JsonProperty("kota_asal")]
        public string City { get; set; }

        [JsonProperty("pesan")]
        public string Message { get; set; }

        [JsonProperty("judul")]
        public string Title { get; set; }

        [JsonProperty("avatar")]
        public string Avatar { get; set; }

        /// <summary>
        /// NullValueHandling.Ignore leaves this and youtube_video_id out of the output when null,
        /// and a null in the input leaves the property as it was.
        /// </summary>
        [JsonProperty("photo", NullValueHandling = NullValueHandling.Ignore)]
        public string LargePhoto { get; set; }

        [JsonProperty("youtube_video_id", NullValueHandling = NullValueHandling.Ignore)]
        public string YoutubeVideoId { get; set; }

        /// <summary>
        /// ProductId and Checked have no attribute, so Json.NET matches them by their own names.
        /// </summary>
        public int ProductId { get; set; }

        public string VideoThumbnail { get { return "https://img.youtube.com/vi/" + YoutubeVideoId + "/0.jpg"; } }
        public bool Checked { get; set; }
    }

}
