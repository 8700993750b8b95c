/*
 * Sends legal-text queries and signature lookups to the server at this.url. Each method appends a
 * path to that base url, awaits an HttpHelper POST or GET, reads the body through ReadFromRespone,
 * and parses it with Newtonsoft.Json. The legal queries return the parsed body whole, while the
 * signature queries unwrap its data member.
 */
namespace milefen.Court.Client.Service
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Threading.Tasks;
    using Newtonsoft.Json.Linq;

    public partial class BusinessService
    {
        public async Task<object> QueryLegal(string text, int start, int end)
        {
            // The start and end values go into the query string unchanged, and the text is sent as
            // the POST body.
            string url = this.url + "legal/query?start=" + start + "&end=" + end;
            HttpWebResponse response = await HttpHelper.CreatePostHttpResponse(url, text, null, true);
            string str = this.ReadFromRespone(response, true, "QueryLegal");
            return JObject.Parse(str);
        }

        public async Task<JArray> QueryLegal(string text)
        {
            string url = this.url + "legal/query";
            HttpWebResponse response = await HttpHelper.CreatePostHttpResponse(url, text, null, true);
            string str = this.ReadFromRespone(response, true, "QueryLegal");
            return JArray.Parse(str);
        }

        public async Task<JObject> QuerySignatureResult(string topicId, string userId)
        {
            // No slash is inserted after the base url, so the base must already end with one.
            string url = this.url + "sign/detail/queryOne/" + topicId + "/" + userId;
            HttpWebResponse response = await HttpHelper.CreateGetHttpResponse(url, null, null, null);
            string str = this.ReadFromRespone(response, true, "QuerySignatureResult");
            dynamic result = JObject.Parse(str);
            string dataText = result.data.ToString();
            // When data is a JSON null or an empty string, its text is empty, so the method
            // returns null instead of passing that text to Parse.
            if (string.IsNullOrEmpty(dataText))
            {
                return null;
            }
            return JObject.Parse(dataText);
        }

        public async Task<List<string>> QueryTopicIds(string meetingId, string userId)
        {
            List<string> topicIds = new List<string>();
            string url = this.url + "sign/detail/queryTopicIds/meeting/" + meetingId + "/" + userId;
            HttpWebResponse response = await HttpHelper.CreateGetHttpResponse(url, null, null, null);
            string str = this.ReadFromRespone(response, true, "QuerySignatureResult");
            dynamic result = JObject.Parse(str);
            foreach (var data in result.data)
            {
                dynamic entry = JObject.Parse(data.ToString());
                // Each data entry must hold a topicIds object with a member named by userId.
                // First.First takes the first token of that member's first child, so each entry
                // adds exactly one id.
                string item = entry.topicIds[userId].First.First.ToString();
                topicIds.Add(item);
            }
            return topicIds;
        }
    }
}
