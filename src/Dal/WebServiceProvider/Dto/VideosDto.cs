/*
 * Gives Newtonsoft.Json two unrelated reply shapes. One is a status plus a data array of Video
 * entries, each with string id, video, title and featured. The other is a nested items array that
 * maps nothing but each item's contentDetails duration.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace ZenleRa.Droid.Dal.WebServiceProvider.Dto
{
    public class Video
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("video")]
        public string video { get; set; }

        [JsonProperty("title")]
        public string title { get; set; }

        [JsonProperty("featured")]
        public string featured { get; set; }
    }

    public class VideoResponse
    {
        [JsonProperty("status")]
        public string status { get; set; }

        [JsonProperty("data")]
        public List<Video> data { get; set; }
    }

    public class VideoDetails
    {
        [JsonProperty("items")]
        public List<VideoDetailsItem> items { get; set; }
    }

    public class VideoDetailsItem
    {
        [JsonProperty("contentDetails")]
        public ContentDetails contentDetails { get; set; }
    }

    public class ContentDetails
    {
        /// <summary>
        /// Kept as raw text; nothing here parses it.
        /// </summary>
        [JsonProperty("duration")]
        public string duration { get; set; }
    }
}
