using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace milefen.Court.Client.Service
{
    /// <summary>
    /// HTTP calls of the service layer: the synchronous forms (BusinessService.cs,
    /// ConfigurationCenterService) and the awaited forms (the other BusinessService pieces) return the
    /// response; an answer outside 2xx throws WebException (ProtocolError, with the response).
    /// </summary>
    public static class HttpHelper
    {
        private const string JsonType = "application/json;charset=UTF-8";

        static HttpHelper()
        {
            // Calls whose answer nobody reads keep their connection until collected; the framework's
            // default of two per server would then stall every later call.
            ServicePointManager.DefaultConnectionLimit = 100;
        }

        /// <summary>
        /// timeout is in milliseconds; null keeps the framework default of 100 seconds.
        /// </summary>
        private static HttpWebRequest Create(string method, string url, int? timeout, string token)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            if (timeout.HasValue)
                request.Timeout = timeout.Value;
            if (!string.IsNullOrEmpty(token))
                request.Headers["token"] = token;
            return request;
        }

        /// <summary>
        /// A null data sends no body and no Content-Type; an empty string still sends a zero-length
        /// JSON body.
        /// </summary>
        private static HttpWebResponse Send(HttpWebRequest request, string data)
        {
            if (data != null)
            {
                var bytes = Encoding.UTF8.GetBytes(data);
                request.ContentType = JsonType;
                using (var stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }
            // The caller owns the returned response and must dispose it; non-2xx answers throw
            // instead.
            return (HttpWebResponse)request.GetResponse();
        }

        private static async Task<HttpWebResponse> SendAsync(HttpWebRequest request, string data)
        {
            if (data != null)
            {
                var bytes = Encoding.UTF8.GetBytes(data);
                request.ContentType = JsonType;
                using (var stream = await request.GetRequestStreamAsync())
                    stream.Write(bytes, 0, bytes.Length);
            }
            return (HttpWebResponse)await request.GetResponseAsync();
        }

        private static string ReadBody(HttpWebResponse response)
        {
            // Disposes the response, so its body cannot be read a second time.
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }

        /// <summary>GET with the parameters as an escaped query string.</summary>
        public static HttpWebResponse CreateGetHttpResponse(string url, IDictionary<string, string> parameters)
        {
            if (parameters != null && parameters.Count > 0)
                url += (url.Contains("?") ? "&" : "?") + string.Join("&", parameters.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value ?? "")));
            return Send(Create("GET", url, null, null), null);
        }

        public static HttpWebResponse CreateGetHttpResponse2(string url, int? timeout, string userAgent = null, CookieCollection cookies = null)
        {
            return Send(WithAgent(Create("GET", url, timeout, null), userAgent, cookies), null);
        }

        public static HttpWebResponse CreatePostHttpResponse(string url, string data, int? timeout)
        {
            return Send(Create("POST", url, timeout, null), data);
        }

        public static HttpWebResponse CreatePostHttpResponse2(string url, string data, int? timeout = null, string token = null)
        {
            return Send(Create("POST", url, timeout, token), data);
        }

        public static string CreateDeleteResponse(string url, string data, int? timeout)
        {
            return ReadBody(Send(Create("DELETE", url, timeout, null), data));
        }

        /// <summary>
        /// Multipart form post: one part per field, then one part "files" per file (plain file
        /// name); returns the answer's body.
        /// </summary>
        public static string CreatePostHttpResponse(string url, IDictionary<string, string> data, string[] files)
        {
            // The boundary is the current clock ticks in hex, prefixed by four dashes.
            var boundary = "----" + DateTime.Now.Ticks.ToString("x");
            var request = Create("POST", url, null, null);
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            using (var body = new MemoryStream())
            {
                Action<string> write = text => { var b = Encoding.UTF8.GetBytes(text); body.Write(b, 0, b.Length); };
                // Null data or files count as empty; an empty form still sends the closing
                // boundary.
                foreach (var kv in data ?? new Dictionary<string, string>())
                    write($"--{boundary}\r\nContent-Disposition: form-data; name=\"{kv.Key}\"\r\n\r\n{kv.Value}\r\n");
                foreach (var file in files ?? new string[0])
                {
                    // Only the file name is sent, not its directory; each file is read wholly into
                    // memory.
                    write($"--{boundary}\r\nContent-Disposition: form-data; name=\"files\"; filename=\"{Path.GetFileName(file)}\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                    var bytes = File.ReadAllBytes(file);
                    body.Write(bytes, 0, bytes.Length);
                    write("\r\n");
                }
                write($"--{boundary}--\r\n");
                // The whole body is buffered first, so ContentLength is known before the request
                // stream opens.
                request.ContentLength = body.Length;
                using (var stream = request.GetRequestStream())
                    body.WriteTo(stream);
            }
            return ReadBody((HttpWebResponse)request.GetResponse());
        }

        public static Task<HttpWebResponse> CreateGetHttpResponse(string url, int? timeout = null, string userAgent = null, CookieCollection cookies = null)
        {
            return SendAsync(WithAgent(Create("GET", url, timeout, null), userAgent, cookies), null);
        }

        /// <summary>GET carrying the session token in the "token" header.</summary>
        public static Task<HttpWebResponse> CreateGetHttpResponseWithToken(string url, string token, int? timeout = null, string userAgent = null, CookieCollection cookies = null)
        {
            return SendAsync(WithAgent(Create("GET", url, timeout, token), userAgent, cookies), null);
        }

        public static Task<HttpWebResponse> CreatePostHttpResponse(string url, string data, int? timeout = null, bool keepAlive = false)
        {
            var request = Create("POST", url, timeout, null);
            // KeepAlive is false unless asked for, while the other methods keep the framework
            // default of true.
            request.KeepAlive = keepAlive;
            return SendAsync(request, data);
        }

        public static Task<HttpWebResponse> CreatePutHttpResponse(string url, string data, int? timeout = null)
        {
            return SendAsync(Create("PUT", url, timeout, null), data);
        }

        public static Task<HttpWebResponse> CreateDeleteHttpResponse(string url)
        {
            // Sends no body, so no Content-Type is set.
            return SendAsync(Create("DELETE", url, null, null), null);
        }

        private static HttpWebRequest WithAgent(HttpWebRequest request, string userAgent, CookieCollection cookies)
        {
            if (!string.IsNullOrEmpty(userAgent))
                request.UserAgent = userAgent;
            if (cookies != null)
            {
                // A fresh container per request, so cookies set by the answer are not carried to
                // later calls.
                request.CookieContainer = new CookieContainer();
                request.CookieContainer.Add(cookies);
            }
            return request;
        }
    }
}
