/*
 * Converts microphone state changes between JSON queue messages and typed objects. Incoming
 * envelopes tagged MicStateChangeMessage are mapped to a typed message and raised through the base
 * class, and other tags are ignored. Send writes the same envelope, with the message nested as an
 * object under messageMap.
 */
using Newtonsoft.Json;
using Apache.NMS.ActiveMQ;
using System;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;

namespace milefen.Court.Client.Service.MQ
{
    public class MicStateChangeMessageProcessor : MessageProcesserBase<MicStateChangeMessage>
    {
        protected override void OnListener(string message)
        {
            try
            {
                dynamic j = JsonConvert.DeserializeObject(message);
                if (j.messageType == "MicStateChangeMessage")
                {
                    var info = new MicStateChangeMessage()
                    {
                        MicrophoneState = (MicrophoneState)j.messageMap.MicrophoneState,
                        MicrophoneId = (string)j.messageMap.MicrophoneId
                    };
                    OnMessageRecieved(info);
                }
            }
            catch (System.Exception exp)
            {
                // Bad JSON or missing fields are logged and swallowed here, so one malformed
                // message does not reach the caller.
                LogManager.SystemLogger.Error(exp);
            }
        }

        public override void Send(MicStateChangeMessage message)
        {
            // With no producer, nothing is sent and no error is raised.
            if (message == null || Producer == null) return;
            var textMessage = Producer.CreateTextMessage();
            textMessage.Text = JsonConvert.SerializeObject(new
            {
                messageType = "MicStateChangeMessage",
                messageMap = message
            });
            Producer.Send(textMessage);
        }
    }
}
