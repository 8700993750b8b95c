/*
 * Calls the court service's voting, meeting-sync and sign-in endpoints over HTTP and turns their
 * JSON replies into a bool or a JObject. Each method builds a URI from the shared url prefix and
 * sends it through HttpHelper. It then reads the body with ReadFromRespone, tagged with the
 * method's name, and checks the reply's "success" or "data" field. A success value of 0 is taken
 * as the OK status. Only QueryMeetTransfrom catches exceptions; the other methods let network and
 * parse errors reach the caller.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace milefen.Court.Client.Service
{
    public partial class BusinessService
    {
        /// <summary>
        /// Returns true only when the reply's success field reads "0"; any other value gives false.
        /// </summary>
        public async Task<bool> VotingLink(string courtId, string userId, string voteId)
        {
            // The three ids go as a JSON object in the body posted to vote/one.
            string data = JsonConvert.SerializeObject(new { courtId = courtId, userId = userId, voteId = voteId });
            string uri = url + $"vote/one";
            HttpWebResponse res = await HttpHelper.CreatePostHttpResponse(uri, data);
            var res_ = ReadFromRespone(res, true, "VotingLink");
            dynamic jsonData = JObject.Parse(res_);
            string result = jsonData.success.ToString();
            if (result == "0")
            {
                return true;
            }
            else {
                return false;
            }
           
        }

        /// <summary>
        /// Gives null when the body is empty or its data field renders as an empty string;
        /// otherwise it returns the data field re-parsed as a JObject.
        /// </summary>
        public async Task<JObject> QueryVoteResult(string topicId) {
            

            string uri = url + $"vote/list?topicId={topicId}";
            HttpWebResponse res = await HttpHelper.CreateGetHttpResponse(uri);
            string res_ = ReadFromRespone(res, true, "QueryVoteResult");
           
            if (String.IsNullOrEmpty(res_))
            {
                return null;
            }
            else
            {
                dynamic jsonData = JObject.Parse(res_);
                string data = jsonData.data.ToString();
                if (String.IsNullOrEmpty(data))
                {
                    return null;
                }
                else
                {
                    return   JObject.Parse(data);
                }

            }
        }

        public async Task<JObject> QueryMeetTransfrom(string topicId, int type) {
            // Every failure in the block, whether from the network, from bad JSON or from a
            // missing field, is caught and returns null.
            try
            {
                string uri = string.Format("{0}topic/getSycRecord?topicId={1}&type={2}", url, topicId, type);
                HttpWebResponse res = await HttpHelper.CreateGetHttpResponse(uri);
                string res_ = ReadFromRespone(res, true, "QueryMeetTransfrom");
                string data = string.Empty;
                dynamic jsonData = JObject.Parse(res_);
                if (string.IsNullOrEmpty(jsonData.data.ToString()))
                {
                    return null;
                }
                else
                {
                    // Only a success of 0 reads data.htmlContent, which must itself hold a JSON
                    // object. For any other code, data stays empty, so JObject.Parse("") throws
                    // and the catch returns null.
                    if (jsonData.success == 0)
                    {
                        data = jsonData.data.htmlContent.ToString();
                    }
                    else
                    {
                        data = string.Empty;
                    }
                    return JObject.Parse(data);
                }
            }
            catch (Exception)
            {
                return null;
            }

        }

        public async Task<JObject> QuerySignInfo(string meetingId) {
            string data = JsonConvert.SerializeObject(new { meetingId = meetingId });
            string uri = url + "sign/query?meetingId=" + meetingId;
            // The meeting id travels only in the query string; the POST body is an empty string.
            HttpWebResponse res = await HttpHelper.CreatePostHttpResponse(uri,"");
            string res_ = ReadFromRespone(res, true, "QuerySignInfo");
            dynamic jsonData = JObject.Parse(res_);
            string dataResult = jsonData.data.ToString();
            // An empty data field returns null rather than being parsed.
            if (string.IsNullOrEmpty(dataResult))
            {
                return null;
            }
            else {
                return JObject.Parse(dataResult);
            }
        }


    }



}
