/*
 * Runs one REST request and reports the outcome through callbacks: a deserialized model goes to
 * the success callback, and failures go to the error callback as a ResponseBase. The content is
 * parsed with Newtonsoft only after IsJson sees a JSON object or array. A non-JSON body, the
 * local-data switch and thrown exceptions all go to errorCallback. The status code is 0 unless a
 * code can be read from the front of the exception message.
 */
using Android.Content;
using RestSharp.Portable;
using RestSharp.Portable.Deserializers;
using RestSharp.Portable.HttpClient;
using ZenleRa.Droid.Dal.WebServiceProvider.Dto;
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace ZenleRa.Droid.Dal.WebServiceProvider.Handlers
{
    public static class APIServiceProvider
    {
        public static async Task Execute<T>(RestRequest request, string url, Action<T> successCallback, Action<ResponseBase> errorCallback, bool useLocalData = false, bool isLogin = false) where T : new()
        {
            IRestResponse<T> response = null;

            try
            {
                // useLocalData skips the network entirely and reports "Internal error" with status
                // 0; no data is read from anywhere.
                if (!useLocalData)
                {
                    using (IRestClient client = new RestClient(url))
                    {
                        // Non-success HTTP statuses don't throw, so a JSON error body reaches the
                        // IsJson check and is deserialized as T like any other body.
                        client.IgnoreResponseStatusCode = true;
                        client.AddHandler("text/plain", new JsonDeserializer());
                        response = await client.Execute<T>(request);

                        // The raw text is deserialized with Newtonsoft whatever RestSharp itself
                        // produced. A null response, or a non-JSON body such as an HTML page,
                        // yields the generic error.
                        if (IsJson(response?.Content))
                        {
                            T responseModel = JsonConvert.DeserializeObject<T>(response.Content);
                            // This call sits inside the try, so an exception thrown by
                            // successCallback is caught below and also reported through
                            // errorCallback.
                            successCallback?.Invoke(responseModel);                   
                        }
                        else
                        {
                            errorCallback?.Invoke(new ResponseBase { StatusCode = 0, Message = "Sorry! Something went wrong." });
                        }
                    }
                }
                else
                {
                    const int statusCode = 0;
                    const string statusMessage = "Internal error";
                    errorCallback?.Invoke(new ResponseBase { StatusCode = statusCode, Message = statusMessage });
                }
            }
            catch (Exception ex)
            {
                int statusCode = 0;
                string statusMessage = string.Empty;

                // On the login path, the response body is read as a LoginError and its
                // error_description becomes the message, while the status code stays 0.
                if (isLogin)
                {
                    if (response != null)
                    {
                        var errorObj = JsonConvert.DeserializeObject<LoginError>(response.Content);
                        errorCallback?.Invoke(new ResponseBase { StatusCode = statusCode, Message = errorObj.ErrorDescription });
                    }
                    else
                    {
                        errorCallback?.Invoke(new ResponseBase { StatusCode = statusCode, Message = ex.Message });
                    }
                }
                else if (ex != null)
                {
                    if (ex.Message != null)
                    {
                        // A message that starts with three digits is split into code and text:
                        // "404Not Found" gives 404 and "Not Found". For "Timeout", TryParse fails
                        // and sets statusCode to 0, and the whole message is kept.
                        statusMessage = ex.Message.Length >= 3 && Int32.TryParse(ex.Message.Substring(0, 3), out statusCode) ? ex.Message.Substring(3) : ex.Message;
                    }
                    errorCallback?.Invoke(new ResponseBase { StatusCode = statusCode, Message = statusMessage });
                }
                else
                {
                    errorCallback?.Invoke(new ResponseBase { StatusCode = 0, Message = "Sorry! Something went wrong." });
                }

            }

        }
        /// <summary>
        /// Checks only the shape, not full validity. After trimming, the text must start and end
        /// with matching braces or brackets, so " [1,2] " passes and "{oops" fails. Null, empty and
        /// whitespace input return false.
        /// </summary>
        public static bool IsJson(this string input)
        {
            if (string.IsNullOrEmpty(input) || string.IsNullOrWhiteSpace(input))
            {
                return false;
            }
            input = input.Trim();
            return input.StartsWith("{") && input.EndsWith("}") || input.StartsWith("[") && input.EndsWith("]");
        }
    }
}
