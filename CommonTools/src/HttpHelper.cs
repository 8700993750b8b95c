using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace CommonTools
{
    /// <summary>
    /// The outcome of an HTTP call: RESTURL = the REST url answered (message is the body), ERROR = it answered
    /// with an error status (message is the body), NETWORK = no answer (message is JSON {"message": reason},
    /// since callers parse every message as JSON).
    /// </summary>
    public class HttpResponse
    {
        public enum Type { RESTURL, NETWORK, ERROR }

        public Type type;
        public string message;

        public HttpResponse(string message, Type type)
        {
            this.message = message;
            this.type = type;
        }
    }

    public static class HttpHelper
    {
        /// <summary>POSTs a JSON body; timeout in seconds.</summary>
        public static Task<HttpResponse> PostHttpRequestJson(string url, string json, int timeout)
        {
            return Post(url, new StringContent(json, Encoding.UTF8, "application/json"), TimeSpan.FromSeconds(timeout));
        }

        /// <summary>POSTs multipart/form-data: the JSON as part "json", the stream as part "file" named fileName.</summary>
        public static Task<HttpResponse> PostHttpFile(string url, string json, Stream file, string fileName)
        {
            var content = new MultipartFormDataContent();
            content.Add(new StringContent(json, Encoding.UTF8, "application/json"), "json");
            content.Add(new StreamContent(file), "file", fileName);
            return Post(url, content, TimeSpan.FromSeconds(100));
        }

        private static async Task<HttpResponse> Post(string url, HttpContent content, TimeSpan timeout)
        {
            try
            {
                using (var client = new HttpClient { Timeout = timeout })
                using (content)
                using (var reply = await client.PostAsync(url, content))
                {
                    string body = await reply.Content.ReadAsStringAsync();
                    return new HttpResponse(body, reply.IsSuccessStatusCode ? HttpResponse.Type.RESTURL : HttpResponse.Type.ERROR);
                }
            }
            catch (Exception e)
            {
                MyLog.Log4.Log.Error("HTTP " + url, e.Message);
                return new HttpResponse(JsonConvert.SerializeObject(new { message = "网络异常：" + e.Message }), HttpResponse.Type.NETWORK);
            }
        }
    }
}
