/*
 * Handles "SyncRecord" messages on its topic, in both directions. Incoming text is parsed as JSON,
 * and its messageMap part becomes an UpdateTransformMessage that goes to OnMessageRecieved. Send
 * wraps an outgoing message in the same envelope.
 */
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.MQ;
using milefen.Court.Client.Service.StateEntity;
using Newtonsoft.Json;
using System;

namespace milefen.Court.Client.Service.StateMQ
{
    public class UpdateTransformMessageProcesser : MessageProcesserBase<UpdateTransformMessage>
    {
        protected override void OnListener(string message)
        {
            try
            {
                dynamic json = JsonConvert.DeserializeObject(message);
                // Messages of any other type are dropped without logging.
                if (json.messageType == "SyncRecord")
                {  
                    UpdateTransformMessage utm = new UpdateTransformMessage();
                    // The dynamic messageMap is passed as a JObject. The utm argument is ignored,
                    // since TryParse returns its own new instance.
                    var result = UpdateTransformMessage.TryParse(json.messageMap, utm);
                    OnMessageRecieved(result);
                 }

            }
            catch (Exception e)
            {
                LogManager.SystemLogger.Error(e);
            }
        }

        /// <summary>
        /// Producer comes from the topic's shared producer, which the message service assigns when
        /// it wires this processor.
        /// </summary>
        public override void Send(UpdateTransformMessage message)
        {
            if (message == null)
                return;
            var msg = Producer.CreateTextMessage();
            // The envelope uses the same messageType and messageMap keys that OnListener expects,
            // so receivers of this topic can parse it.
            msg.Text = JsonConvert.SerializeObject(new { messageType = "SyncRecord", messageMap = message });
            Producer.Send(msg);
        }
    }
}
