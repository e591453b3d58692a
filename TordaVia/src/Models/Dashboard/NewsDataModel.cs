/*
 * Deserializes news replies, either a list or a single item, each wrapped with a BannerRespStatus.
 * NewsContent adds two computed display values: a plain-text summary taken from the HTML content
 * and a thumbnail address.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using TordaVia.Services;
using System.Text.RegularExpressions;
using System.Linq;

namespace TordaVia.Models.Dashboard
{
    public class NewsDataModel
    {
        [JsonProperty("status")]
        public BannerRespStatus Status { get; set; }

        [JsonProperty("details")]
        public NewsDetails Details { get; set; }
    }

    public class NewsSingleDataModel
    {
        [JsonProperty("status")]
        public BannerRespStatus Status { get; set; }

        [JsonProperty("details")]
        public NewsSingleDetails Details { get; set; }
    }

    public class NewsSingleDetails
    {
        [JsonProperty("news")]
        public NewsContent News { get; set; }
    }

    public class NewsDetails
    {
        [JsonProperty("news")]
        public List<NewsContent> News { get; set; }
    }

    public class NewsContent
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }
        /// <summary>
        /// Strips tags with a non-greedy pattern, turns &amp;nbsp; into spaces and splits on
        /// newlines. It returns the first line whose trimmed length exceeds 15 characters and that
        /// doesn't start with either greeting phrase, compared after lowercasing. If no line fits,
        /// it returns the whole stripped text with newlines turned into spaces. Example:
        /// "&lt;p&gt;Dear member,&lt;/p&gt;\nPromo tiket kereta diskon besar" gives the second
        /// line. A null Content makes Regex.Replace throw.
        /// </summary>
        public string Desc
        {
            get
            {
                var snipped = Regex.Replace(Content, @"<.*?>", string.Empty).Replace("&nbsp;", " ");
                var destext = Regex.Split(snipped, @"\n").Where(c => c.Trim().Length > 15 && !c.Trim().ToLower().StartsWith("dear member",StringComparison.Ordinal) && !c.Trim().ToLower().StartsWith("salam anu",StringComparison.Ordinal)).ToList();
                if(destext.Count>0){
                    return destext.First();
                }
                return snipped.Replace("\n"," ");
            }
        }

        /// <summary>
        /// Excluded from JSON; the query value is the title's hash code plus today's day of the
        /// month, so the same title gives a new address on each day.
        /// </summary>
        [JsonIgnore]
        public string Thumb
        {
            get
            {
                return "https://placeimg.com/70/70/arch?n=" + (Title.GetHashCode() + DateTime.Now.Day);
            }
        }

        [JsonProperty("created_at")]
        public DateTimeOffset CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset UpdatedAt { get; set; }

        [JsonProperty("deleted_at")]
        public object DeletedAt { get; set; }

        [JsonProperty("url")]
        public object Url { get; set; }

        [JsonProperty("picture")]
        public NewsPict Picture { get; set; }
    }

    public class NewsPict
    {
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("announcement_id")]
        public long AnnouncementId { get; set; }

        [JsonProperty("file_name")]
        public string FileName { get; set; }

        [JsonProperty("url")]
        public Uri Url { get; set; }
    }
}
