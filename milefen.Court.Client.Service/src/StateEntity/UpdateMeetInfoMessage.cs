/*
 * Reads court id, meeting id and a numeric state from a JSON object. Parsing stops at the first
 * failing read, and the partly filled instance is returned.
 */
using Newtonsoft.Json.Linq;
using System;

namespace milefen.Court.Client.Service.StateEntity
{
    public partial class UpdateMeetInfoMessage
    {
        public static UpdateMeetInfoMessage TryParse(JObject obj, UpdateMeetInfoMessage utm)
        {
            utm = new UpdateMeetInfoMessage();
            try
            {
                utm.CourtId = obj["courtId"].Value<string>();
                utm.MeetingId = obj["meetingId"].Value<string>();
                // The state is read as a string and then converted, so "3" gives 3; a non-numeric
                // value throws and leaves State at 0.
                utm.State = System.Convert.ToInt32(obj["state"].Value<string>());
                return utm;
            }
            catch
            {
                return utm;
            }
        }
        
        /// <summary>
        /// TryParse does not read TopicId, so it stays null after parsing.
        /// </summary>
        public string TopicId { get; set; }
        public string CourtId { get; set; }
        public string MeetingId { get; set; }
        public int State { get; set; }
    }
}
