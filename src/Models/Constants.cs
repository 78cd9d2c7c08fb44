/*
 * Holds app-wide settings: request header names, user-facing messages, and the web-service and
 * video addresses. Most of these are built once, when the class is first used. Every address
 * except VIDEO_URL passes through ToServer, so one environment variable can point them all at
 * another server. ExtractVideoIdFromUri turns a YouTube link into a thumbnail address, using the
 * compiled id regex and the list of accepted hosts.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using System.Text.RegularExpressions;

namespace ZenleRa.Droid.Models
{
    public class Constants
    {
        public const string ENVIRONMENT = "DEV";
        public const string SOURCE = "Mobile";
        public const string SOURCE_HDR_PARAM = "source";
        public const string USER_HDR_PARAM = "userID";
        public const string SESSION_HDR_PARAM = "sessionToken";
        public const string AUTHORIZATION_HDR_PARAM = "Authorization";
        public const string AUTHORIZATION_BASE_URL = "";
        public static int USER_ID;

        public static string THUMBNAIL_VIDEO_URL = ToServer("http://img.youtube.com/vi/{0}/0.jpg");

        public static string VIDEO_URL = "https://www.youtube.com/watch?v=";
        public static string VIDEO_DETAILS_URL = ToServer("https://www.googleapis.com/youtube/v3/videos?part=snippet%2CcontentDetails%2Cstatistics&id={0}&key=YOUR_YOUTUBE_API_KEY");

        const string YoutubeLinkRegex = "(?:.+?)?(?:\\/v\\/|watch\\/|\\?v=|\\&v=|youtu\\.be\\/|\\/v=|^youtu\\.be\\/)([a-zA-Z0-9_-]{11})+";
        static Regex regexExtractId = new Regex(YoutubeLinkRegex, RegexOptions.Compiled);
        static string[] validAuthorities = { "youtube.com", "www.youtube.com", "youtu.be", "www.youtu.be" };
        /// <summary>
        /// This must stay above the URL fields. Static fields initialize in text order, so a later
        /// declaration would still be null when those concatenations run and would add nothing to
        /// them.
        /// </summary>
        public static string ApiKey = "key=YOUR_API_KEY";

        public static string StandardsUrl = GetBaseUrl() + "standards?"+ ApiKey;
        public static string TopicsUrl = GetBaseUrl() + "topics?"+ ApiKey + "&stand_id={0}";
        public static string PopularVideosUrl = GetBaseUrl() + "popular-videos?"+ ApiKey + "&limit={0}";
        public static string SuggestedVideosUrl = GetBaseUrl() + "recent-videos?"+ ApiKey + "&limit={0}";
        public static string PlayListUrl = GetBaseUrl() + "videos?"+ ApiKey + "&stand_id={0}&top_id={1}";
        public static string TokenUpdateUrl = GetBaseUrl() + "store-device-token?key=YOUR_API_KEY&token={0}";

        private static string GetBaseUrl()
        {
            return ToServer("http://company-site.example/maths-mob/");
        }

        // MATHS_GUIDE_SERVER, when set, sends each remote address to that server with the same path and query.
        private static string ToServer(string url)
        {
            // The variable is read only while the static fields initialize, so setting it after
            // the class is first used changes none of the stored addresses.
            string server = Environment.GetEnvironmentVariable("MATHS_GUIDE_SERVER");
            // Only the scheme-and-host prefix is replaced. Trimming a trailing slash from the
            // server value leaves a single slash before the original path.
            return string.IsNullOrEmpty(server) ? url : Regex.Replace(url, "^[a-z]+://[^/]+", server.TrimEnd('/'));
        }
    
 
        /// <summary>
        /// Returns a thumbnail address, not the bare id. UriBuilder supplies a scheme when the link
        /// has none. The host must appear in validAuthorities, and regex group 1 then gives the
        /// 11-character id. For example, a youtu.be link ending in an 11-character id yields
        /// THUMBNAIL_VIDEO_URL with that id in place of {0}. Any other host, a failed match or a
        /// parse exception gives an empty string.
        /// </summary>
        public static string ExtractVideoIdFromUri(string videoUrl)
        {
            string videoId = string.Empty;
            try
            {
                String videoUrlTmp = Android.Net.Uri.Parse(videoUrl).ToString();

                var uri = new UriBuilder(videoUrlTmp).Uri;
                var urlAuthority = uri.Authority.ToLower();

                if (validAuthorities.Contains(urlAuthority))
                {
                    Match regexMatch = regexExtractId.Match(videoUrlTmp);
                    if (regexMatch.Success)
                    {
                        videoId =  string.Format(THUMBNAIL_VIDEO_URL, regexMatch.Groups[1].Value);
                        return videoId;
                    }
                }
            }
            catch
            {
                return videoId;
            }

            return videoId;
        }

        public static string EmptyStandard = "No Standards Available.";
        public static string EmptyNotifications = "No updates Available.";
        public static string EmptyPlaylist = "No Video Available.";
        public static string EmptyTopics = "No Topics Available.";
        public static string NoInternet = "Please check your internet connection and try again.";
        public static string ErrorMessage = "Something went wrong. Please try again.";
        public static string Loading = "Loading...";
    }
}
