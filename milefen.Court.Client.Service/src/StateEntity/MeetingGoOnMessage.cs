/*
 * Holds the court and meeting ids read from a JSON object. TryParse builds a new instance, and if
 * a read fails it returns the fields set so far.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.StateEntity
{
    public class MeetingGoOnMessage
    {
        public static MeetingGoOnMessage TryParse(JObject obj, MeetingGoOnMessage utm)
        {
            utm = new MeetingGoOnMessage();
            try
            {
                utm.CourtId = obj["courtId"].Value<string>();
                utm.MeetingId = obj["meetingId"].Value<string>();
                return utm;
            }
            catch
            {
                return utm;
            }
        }
        public string CourtId { get; set; }
        public string MeetingId { get; set; }
        /// <summary>
        /// TryParse never sets State, so it stays 0.
        /// </summary>
        public int State { get; set; }
       
    }
}
