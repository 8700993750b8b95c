using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service
{
    /// <summary>Small helpers that the meeting and dossier calls use.</summary>
    public partial class BusinessService
    {
        /// <summary>True when the reply object holds something to read (GetCoutrtMeetingInfo reads it only then).</summary>
        private bool jObjectIsNull(JObject jObject)
        {
            return jObject != null && jObject.HasValues;
        }

        /// <summary>The meeting state of a reply as a number (0 when absent).</summary>
        private int SetMeetState(JToken state)
        {
            return state == null || state.Type == JTokenType.Null ? 0 : Convert.ToInt32(state.ToString());
        }

        /// <summary>PUT of a JSON body; returns the answer's text, WebException on a refusal.</summary>
        private async Task<string> HttpPut(string url, string json)
        {
            var response = await HttpHelper.CreatePutHttpResponse(url, json);
            return ReadFromRespone(response, true, "HttpPut");
        }
    }
}
