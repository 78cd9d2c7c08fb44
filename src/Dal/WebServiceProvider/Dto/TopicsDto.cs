/*
 * Shapes a topics JSON reply for Newtonsoft.Json: a status string and a data array of Topic
 * entries, each with string id, topic and img and an integer count.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace ZenleRa.Droid.Dal.WebServiceProvider.Dto
{
    public class Topic
    {
        [JsonProperty("id")]
        public string id { get; set; }

        [JsonProperty("topic")]
        public string topic { get; set; }

        [JsonProperty("count")]
        public int count { get; set; }

        [JsonProperty("img")]
        public string img { get; set; }
    }

    public class TopicResponse
    {
        [JsonProperty("status")]
        public string status { get; set; }

        [JsonProperty("data")]
        public List<Topic> data { get; set; }
    }
}
