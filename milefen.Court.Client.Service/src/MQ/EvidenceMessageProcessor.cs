/*
 * Carries evidence notices as JSON envelopes. The type tag on the wire is "Evidence", not the
 * class name, and only the Message property is copied out of messageMap on receipt. Unlike the
 * trail processor, neither method catches exceptions.
 */
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;

namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// 证据消息处理器
    /// </summary>
    public class EvidenceMessageProcessor : MessageProcesserBase<EvidenceMessage>
    {
        protected override void OnListener(string message)
        {
            dynamic result = JsonConvert.DeserializeObject(message);

            if (result.messageType == "Evidence")
            {
                var evidenceMessage = new EvidenceMessage()
                {
                    Message = result.messageMap.Message
                };

                OnMessageRecieved(evidenceMessage);
            }
        }

        public override void Send(EvidenceMessage message)
        {
            if (message == null)
            {
                return;
            }

            var textMessage = Producer.CreateTextMessage();

            // Send and OnListener must agree on the "Evidence" tag, or received messages are
            // silently skipped.
            textMessage.Text = JsonConvert.SerializeObject(new { messageType = "Evidence", messageMap = message });

            Producer.Send(textMessage);
        }
    }
}
