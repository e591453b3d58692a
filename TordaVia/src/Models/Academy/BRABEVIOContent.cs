/*
 * Newtonsoft.Json models for academy content: content lists in two response shapes, tools with
 * grouping, tags and a simple image-check item. BRABEVIOContent reads "tipe" as an enum name. It
 * also derives a referral username from Constants.Me and a thumbnail from its video id.
 * BRABEVIOTool derives a YouTube flag from its description and a display width from its id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TordaVia.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Xamarin.Forms;

namespace TordaVia.Models.Academy
{
    public class BRABEVIOContentModel
    {
        [JsonProperty("status")]
        public BRABEVIOContentStatus Status { get; set; }

        [JsonProperty("details")]
        public List<BRABEVIOContent> Details { get; set; }
    }

    /// <summary>
    /// Variant whose details field is an object wrapping a data list. Its data class uses lowercase
    /// property names that match the JSON keys without attributes.
    /// </summary>
    public class BRABEVIOContentModelGrass
    {
        [JsonProperty("status")]
        public BRABEVIOContentStatus Status { get; set; }

        [JsonProperty("details")]
        public BRABEVIOContentModelGrassDetails Details { get; set; }
    }

    public class BRABEVIOContentModelGrassData
    {
        public string title { get; set; }
        public string duration { get; set; }
        public string url_content { get; set; }
        public string thumbnail { get; set; }
    }

    public class BRABEVIOContentModelGrassDetails
    {
        public List<BRABEVIOContentModelGrassData> data { get; set; }
    }

    public class BRABEVIOContent
    {
        public enum ContentTypes
        {
            Video = 0,
            Audio = 1,
            Photo = 2,
        }

        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("judul")]
        public string Title { get; set; }

        /// <summary>
        /// NullValueHandling.Ignore leaves the property unset when the JSON value is null, and
        /// omits it on serialization when it is null.
        /// </summary>
        [JsonProperty("youtube_video_id", NullValueHandling = NullValueHandling.Ignore)]
        public string VideoId { get; set; }

        [JsonProperty("durasi")]
        public string Duration { get; set; }

        [JsonProperty("tags")]
        public List<string> Tags { get; set; }

        /// <summary>
        /// StringEnumConverter maps the "tipe" text to a ContentTypes member by name; for example,
        /// "Audio" becomes 1.
        /// </summary>
        [JsonProperty("tipe")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ContentTypes ContentType { get; set; }

        [JsonProperty("audio_url", NullValueHandling = NullValueHandling.Ignore)]
        public string DirectUrl { get; set; }

        /// <summary>
        /// Design mode returns a fixed demo string. Otherwise, a user with role "sub" refers by the
        /// upline's username and anyone else by their own.
        /// </summary>
        [JsonIgnore]
        public string Ref => Xamarin.Forms.DesignMode.IsDesignModeEnabled ? "01000001 demo" :
                               Constants.Me.Role.Equals("sub") ? Constants.Me.Upline.Username :
                               Constants.Me.Username;

        /// <summary>
        /// Ids longer than 22 characters fall back to DirectUrl. Anything else, including a null id
        /// treated as empty, builds a YouTube thumbnail URL from VideoId.
        /// </summary>
        public string Thumbnail => 
            (VideoId ?? "").Length > 22 ? DirectUrl :
            "https://img.youtube.com/vi/" + VideoId + "/0.jpg";
    }

    public class BRABEVIOContentStatus
    {
        [JsonProperty("code")] public long Code { get; set; }

        [JsonProperty("confirm")] public string Confirm { get; set; }

        [JsonProperty("message")] public List<string> Message { get; set; }
    }

    public class BRABEVIOContentTag
    {
        public string Label { get; set; }
        /// <summary>
        /// Removes every '#' character, and stays null when Label is null.
        /// </summary>
        public string LabelCleared => Label?.Replace("#", "");
        public bool Selected { get; set; }
        public long Size { get; set; }
    }

    public class BRABEVIOToolModel
    {
        [JsonProperty("status")]
        public BrabevioStatus Status { get; set; }

        [JsonProperty("details")]
        public List<BRABEVIOTool> Details { get; set; }
    }

    public class BRABEVIOToolGrouped
    {
        public string Title { get; set; }
        public List<BRABEVIOTool> Items { get; set; }
        public double Spacing { get; set; }
    }

    public class BRABEVIOTool
    {
        [JsonProperty("ids")]
        public string Id { get; set; }

        [JsonProperty("nama")]
        public string Name { get; set; }

        [JsonProperty("harga")]
        public string Price { get; set; }

        [JsonProperty("photo_url")]
        public string Image { get; set; }

        /// <summary>
        /// Case-insensitive check of Description for youtube.com or youtu.be; a null description
        /// counts as empty and gives false.
        /// </summary>
        public bool IsYtAvb => 
            (Description ?? "").ToLower().Contains("youtube.com") ||
            (Description ?? "").ToLower().Contains("youtu.be");

        [JsonProperty("tersedia")]
        public bool IsAvailable { get; set; }

        [JsonProperty("deskripsi")]
        public string Description { get; set; }

        /// <summary>
        /// Id "0" gets width 135, and every other id gets 195.
        /// </summary>
        public double Width => Id == "0" ? 135 : 195;
    }

    public class BrabevioStatus
    {
        [JsonProperty("code")] public long Code { get; set; }

        [JsonProperty("confirm")] public string Confirm { get; set; }

        [JsonProperty("message")] public List<string> Message { get; set; }
    }

    public class Motivasi
    {
        public string Image { get; set; }
        public bool Checked { get; set; }
    }
}
