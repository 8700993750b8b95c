using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace milefen.Court.Client.Service
{
    /// <summary>
    /// 自动识别网页content-type的HttpClientHandler
    /// </summary>
    class HtmlTextHandler : HttpClientHandler
    {
        /// <summary>
        /// Every request with a content type is sent with charset GBK, and a response's content
        /// type gets its charset before the caller reads it; a request or response without one
        /// (a GET, an empty reply) passes as it is.
        /// </summary>
        protected async override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, System.Threading.CancellationToken cancellationToken)
        {
            var request_content_type = request.Content?.Headers.ContentType;
            if (request_content_type != null)
                request_content_type.CharSet = "GBK";
            var responseMessage = await base.SendAsync(request, cancellationToken);
            var responSe_content_type = responseMessage.Content?.Headers.ContentType;
            if (responSe_content_type != null)
                responSe_content_type.CharSet = await getCharSetAsync(responseMessage.Content);
            return responseMessage;
        }

        private async Task<string> getCharSetAsync(HttpContent httpContent)
        {
            var old_charSet = httpContent.Headers.ContentType.CharSet;
            //响应确认有内容类型标签，直接返回；
            if(!string.IsNullOrEmpty(old_charSet))
            {
                return old_charSet;
            }
            //解析html文本里的content-type，目前响应中有charset的编码只可能出现在text/html的内容里面
            //如果是其他内容，内容类型的编码应该明示；
            else
            {
                var content_Text = await httpContent.ReadAsStringAsync();
                // Takes the text after the first "charset=" and its opening double quote, if any, up
                // to the next double quote, so a meta tag written with single quotes or no quotes
                // gives no match.
                var match = Regex.Match(content_Text, @"charset=""?(?<charset>.+?)""", RegexOptions.IgnoreCase);
                if(match.Success)
                {
                    return match.Groups["charset"].Value;
                }
                else
                {
                    // Still empty here, so the content-type is left with no charset.
                    return old_charSet;
                }
            }
            
        }
    }
}
