/*
 * Raises an empty NotifyJoinMeetingMessage whenever an incoming message has messageType
 * "MeetingLoginIn"; nothing else in the message is read.
 */
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;

namespace milefen.Court.Client.Service.MQ
{
    public class NotifyJoinMeetingMessageProcesser : MessageProcesserBase<NotifyJoinMeetingMessage>
    {

        protected override void OnListener(string message)
        {
            dynamic obj = JsonConvert.DeserializeObject(message);
            if (obj.messageType == "MeetingLoginIn")
            {
                // The event itself is the signal; no payload is copied.
                OnMessageRecieved(new NotifyJoinMeetingMessage());
            }
        }
    }
}
