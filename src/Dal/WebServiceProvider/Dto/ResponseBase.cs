/*
 * Data shapes for server status replies and login error bodies. APIServiceProvider also builds
 * ResponseBase itself to report local and network failures.
 */
using Newtonsoft.Json;

namespace ZenleRa.Droid.Dal.WebServiceProvider.Dto
{
    public class ResponseBase
    {
        [JsonProperty("statusCode", NullValueHandling = NullValueHandling.Ignore)]
        public int StatusCode { get; set; }

        [JsonProperty("statusMessage", NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; }
    }

    /// <summary>
    /// Read only on the login failure path, where error_description becomes the reported message.
    /// </summary>
    public class LoginError
    {
        [JsonProperty("error", NullValueHandling = NullValueHandling.Ignore)]
        public string Error { get; set; }

        [JsonProperty("error_description", NullValueHandling = NullValueHandling.Ignore)]
        public string ErrorDescription { get; set; }
    }
}
