/*
 * JSON shapes for the standards list. StandardResponse wraps a status string and a list of
 * Standard entries, and each Standard carries the id, title and count that StandardsAdapter shows.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace ZenleRa.Droid.Dal.WebServiceProvider.Dto
{
        public class StandardsDto
        {
            public StandardsDto()
            {
            }
        }
        public class Standard
        {
            [JsonProperty("id")]
            public string id { get; set; }

            [JsonProperty("title")]
            public string title { get; set; }

            [JsonProperty("count")]
            public int count { get; set; }
        }

        public class StandardResponse
        {
            [JsonProperty("status")]
            public string status { get; set; }

            [JsonProperty("data")]
            public List<Standard> data { get; set; }
        }   
}
