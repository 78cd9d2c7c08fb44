/*
 * Static wrappers over APIServiceProvider.Execute. Each method sends a GET to a URL built by
 * string.Format from a template in Models.Constants and passes the caller's callbacks straight
 * through. None sets useLocalData, so every call goes to the network. The generic type decides
 * what the JSON body is deserialized into, and a body that fails to deserialize reaches
 * errorCallback through Execute's catch.
 */
using RestSharp.Portable;
using ZenleRa.Droid.Dal.WebServiceProvider.Dto;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZenleRa.Droid.Dal.WebServiceProvider.Handlers
{
    public class VideosHandler
    {
        public static async Task GetPopularVideos(System.Action<List<PopularVideoResponse>> successCallback, Action<ResponseBase> errorCallback, int limit)
        {
            await APIServiceProvider.Execute<List<PopularVideoResponse>>(new RestRequest(Method.GET), string.Format(Models.Constants.PopularVideosUrl, limit), successCallback, errorCallback);
        }

        public static async Task GetSuggestedVideos(System.Action<List<PopularVideoResponse>> successCallback, Action<ResponseBase> errorCallback, int limit)
        {
            await APIServiceProvider.Execute<List<PopularVideoResponse>>(new RestRequest(Method.GET), string.Format(Models.Constants.SuggestedVideosUrl, limit), successCallback, errorCallback);
        }

        /// <summary>
        /// Expects the body to be a JSON array of StandardResponse objects, not a single object.
        /// </summary>
        public static async Task GetStandards(System.Action<List<StandardResponse>> successCallback, Action<ResponseBase> errorCallback, int limit)
        {
            await APIServiceProvider.Execute<List<StandardResponse>>(new RestRequest(Method.GET), string.Format(Models.Constants.StandardsUrl), successCallback, errorCallback);
        }

        public static async Task GetTopics(System.Action<List<TopicResponse>> successCallback, Action<ResponseBase> errorCallback, string standardId)
        {
            await APIServiceProvider.Execute<List<TopicResponse>>(new RestRequest(Method.GET), string.Format(Models.Constants.TopicsUrl, standardId), successCallback, errorCallback);
        }

        /// <summary>
        /// standardId fills argument 0 of the template and topicId fills argument 1.
        /// </summary>
        public static async Task GetPlayList(System.Action<List<VideoResponse>> successCallback, Action<ResponseBase> errorCallback, string standardId, string topicId)
        {
            await APIServiceProvider.Execute<List<VideoResponse>>(new RestRequest(Method.GET), string.Format(Models.Constants.PlayListUrl,standardId, topicId), successCallback, errorCallback);
        }

        public static async Task GetVideoDetails(System.Action<VideoDetails> successCallback, Action<ResponseBase> errorCallback, string videoId)
        {
            await APIServiceProvider.Execute<VideoDetails>(new RestRequest(Method.GET), string.Format(Models.Constants.VIDEO_DETAILS_URL, videoId), successCallback, errorCallback);
        }


        /// <summary>
        /// Sends the token inside the URL of a GET request. A JSON reply is read as a ResponseBase
        /// and handed to successCallback even when its statusCode reports a failure.
        /// </summary>
        public static async Task UpdateToken(System.Action<ResponseBase> successCallback, Action<ResponseBase> errorCallback, string token)
        {
            await APIServiceProvider.Execute<ResponseBase>(new RestRequest(Method.GET), string.Format(Models.Constants.TokenUpdateUrl, token), successCallback, errorCallback, isLogin: false);
        }


        /// <summary>
        /// Every method here is static, so an instance carries no state.
        /// </summary>
        public VideosHandler()
        {
        }
    }
}
