/*
 * Exchanges signature notices over the message queue under the BroSignSend tag. Send flattens a
 * SignatureMessage into topic, meeting, court and recipient ids, and OnListener passes the
 * received map to SignatureMessage.TryParse and raises the result.
 */
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using System;

namespace milefen.Court.Client.Service.MQ
{
    public class SignatureMessageProcesser : MessageProcesserBase<SignatureMessage>
    {
        protected override void OnListener(string message)
        {
            // Any failure while parsing or raising the message is logged to the system logger and
            // the message is dropped, so it does not leave the listener.
            try
            {
                dynamic o = JsonConvert.DeserializeObject(message);
                if (o.messageType == "BroSignSend")
                {
                    SignatureMessage messageResult = new SignatureMessage();
                    SignatureMessage.TryParse(o.messageMap, out messageResult);
                    OnMessageRecieved(messageResult);
                }
            }
            catch (Exception ex)
            {
                Core.LogManager.SystemLogger.Error(ex);
            }
        }

        public override void Send(SignatureMessage message)
        {
            if (message == null) return;
            var o = Producer.CreateTextMessage();
            // SendUserIds is joined into one comma-separated string, so ids 3 and 7 are sent as
            // "3,7".
            o.Text = JsonConvert.SerializeObject(new { messageType = "BroSignSend", messageMap = new { topicId = message.TopicId, meetingId = message.MeetingId, courtId = message.CourtId, sendUserIds = string.Join(",", message.SendUserIds) } });
            Producer.Send(o);
        }
    }
}
