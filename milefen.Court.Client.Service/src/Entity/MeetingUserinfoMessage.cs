/*
 * Declares no data and carries only a parameterless constructor.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    public class MeetingUserinfoMessage
    {
        public MeetingUserinfoMessage()
        {
        }

    }
}
