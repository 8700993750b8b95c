/*
 * Queries and updates meeting and topic records over HTTP against the base address in this.url.
 * Each call builds a URL, sends it through HttpHelper, reads the body with ReadFromRespone and,
 * where a result is needed, parses it as JSON through dynamic JObject access. The three methods
 * share no state beyond this.url and need no call order.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SuperWebSocket;
using System;
using System.ComponentModel.Composition;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace milefen.Court.Client.Service
{
	public partial class BusinessService
	{
		public async Task<int> QueryTopicInfoState(string topicId)
		{
			string sessionId = ScreenConfigService.SessionId;
			string requestUrl = this.url + "topic/queryTopicInfo?topicId=" + topicId;
			// The screen session id is passed as the request token.
			HttpWebResponse response = await HttpHelper.CreateGetHttpResponseWithToken(requestUrl, sessionId, null, null, null);
			string json = this.ReadFromRespone(response, true, "QueryTopicInfoState");
			dynamic result = JObject.Parse(json);
			dynamic success = result.success;
			int voteState;
			// For example, {"success":0,"data":{"voteState":2}} returns 2, while any other success
			// value returns 1 without reading data.
			if (success == 0)
			{
				voteState = int.Parse(result.data.voteState.ToString());
			}
			else
			{
				voteState = 1;
			}
			return voteState;
		}

		/// <summary>
		/// Being async void, callers cannot await this, so failures are only logged here.
		/// </summary>
		public async void SetMeetLoginInfo(string courtId, string meetingId, string userId)
		{
			try
			{
				string requestUrl = string.Format("{0}meeting/save/attandence/{1}/{2}/{3}", this.url, courtId, meetingId, userId);
				HttpWebResponse response = await HttpHelper.CreateGetHttpResponse(requestUrl, null, null, null);
				// The response text is read but discarded.
				this.ReadFromRespone(response, true, "SetMeetLoginInfo");
			}
			catch (Exception ex)
			{
				Core.LogManager.SystemLogger.Error(ex);
			}
		}

		public async Task<JObject> QueryMeetInfo(string meetingId)
		{
			// The meeting id travels in the query string; the POST body is empty.
			string requestUrl = this.url + "meeting/queryMeetingDetailInfo?meetingId=" + meetingId;
			HttpWebResponse response = await HttpHelper.CreatePostHttpResponse(requestUrl, "", null, true);
			string json = this.ReadFromRespone(response, true, "QueryMeetInfo");
			dynamic result = JObject.Parse(json);
			string data = result.data.ToString();
			// An empty data string yields null instead of a parse attempt.
			if (string.IsNullOrEmpty(data))
			{
				return null;
			}
			return JObject.Parse(data);
		}
	}
}
