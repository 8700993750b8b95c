/*
 * Converts broadcast messages to and from JSON text on an NMS queue. Send wraps a BroadcastMessage
 * in an envelope with a messageType tag and a messageMap body, and OnListener checks that tag,
 * rebuilds the message and passes it to OnMessageRecieved.
 */
using Apache.NMS;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using milefen.Court.Client.Core;
using System;

namespace milefen.Court.Client.Service.MQ
{
    public class BroadcastMessageProcessor : MessageProcesserBase<BroadcastMessage>
    {
        protected override void OnListener(string message)
        {
            try
            {
                dynamic messageMap = JsonConvert.DeserializeObject(message);
                // This tag must match the one Send writes, leading space included, or incoming
                // messages are silently skipped.
                if (messageMap.messageType == " BroadcastMessage")
                {
                    var response = new BroadcastMessage
                    {
                        BroadcastText = messageMap.messageMap.BroadcastText,
                        IsStopBroadcast = messageMap.messageMap.IsStopBroadcast,
                    };
                    OnMessageRecieved(response);
                }
            }
            catch (Exception ex)
            {
                // Malformed JSON or missing fields are logged and dropped, not rethrown.
                LogManager.SystemLogger.Error(ex);
            }
        }

        public override void Send(BroadcastMessage message)
        {
            // A null message sends nothing.
            if (message == null) return;
            var txtMessage = Producer.CreateTextMessage();
            txtMessage.Text = JsonConvert.SerializeObject(new { messageType = " BroadcastMessage", messageMap = message });
            Producer.Send(txtMessage);
        }

    }
}
