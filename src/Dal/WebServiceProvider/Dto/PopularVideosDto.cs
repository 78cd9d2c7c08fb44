/*
 * Shapes a popular-videos JSON reply for Newtonsoft.Json: a status string and a data array whose
 * entries become PopularVideo objects carrying string id, video and title.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace ZenleRa.Droid.Dal.WebServiceProvider.Dto
{
    public class PopularVideo
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("video")]
        public string video { get; set; }

        [JsonProperty("title")]
        public string title { get; set; }
    }

    public class PopularVideoResponse
    {
        [JsonProperty("status")]
        public string status { get; set; }

        [JsonProperty("data")]
        public List<PopularVideo> data { get; set; }
    }
}
