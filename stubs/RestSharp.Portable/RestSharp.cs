// Small working replacement of RestSharp.Portable and RestSharp.Portable.HttpClient: the members the app
// calls, making real requests with System.Net.Http.HttpClient.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using RestSharp.Portable.Deserializers;

namespace RestSharp.Portable
{
    public enum Method { GET, POST, PUT, DELETE }

    public interface IRestRequest
    {
        Method Method { get; }
    }

    public class RestRequest : IRestRequest
    {
        public RestRequest(Method method) { Method = method; }

        public Method Method { get; }
    }

    public interface IRestResponse<T>
    {
        string Content { get; }
    }

    public interface IRestClient : IDisposable
    {
        bool IgnoreResponseStatusCode { get; set; }
        void AddHandler(string contentType, IDeserializer deserializer);
        Task<IRestResponse<T>> Execute<T>(IRestRequest request);
    }
}

namespace RestSharp.Portable.Deserializers
{
    public interface IDeserializer { }

    public class JsonDeserializer : IDeserializer { }
}

namespace RestSharp.Portable.HttpClient
{
    public class RestClient : IRestClient
    {
        readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
        readonly string baseUrl;

        public RestClient(string baseUrl) { this.baseUrl = baseUrl; }

        // When false, an answer with an error status throws, with the status code first in its message.
        public bool IgnoreResponseStatusCode { get; set; }

        // The app reads the answer's Content alone, so nothing is deserialized here.
        public void AddHandler(string contentType, IDeserializer deserializer) { }

        public async Task<IRestResponse<T>> Execute<T>(IRestRequest request)
        {
            using (var message = new HttpRequestMessage(new HttpMethod(request.Method.ToString()), baseUrl))
            using (var answer = await client.SendAsync(message))
            {
                if (!IgnoreResponseStatusCode && !answer.IsSuccessStatusCode)
                    throw new HttpRequestException($"{(int)answer.StatusCode} {answer.ReasonPhrase}");
                return new RestResponse<T> { Content = await answer.Content.ReadAsStringAsync() };
            }
        }

        public void Dispose() => client.Dispose();

        class RestResponse<T> : IRestResponse<T>
        {
            public string Content { get; set; }
        }
    }
}
