/*
 * Converts codex retrieve messages to and from a JSON envelope that holds a messageType tag and a
 * messageMap payload: incoming text is unwrapped and passed to OnMessageRecieved, and outgoing
 * objects are wrapped and sent through Producer.
 */
using System;
using Apache.NMS;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using milefen.Court.Client.Core;

namespace milefen.Court.Client.Service.MQ
{
    public class CodexRetrieveMessageProcessor : MessageProcesserBase<CodexRetrieveMessage>
    {
        protected override void OnListener(string message)
        {
            try
            {
                // Dynamic parsing reads the envelope fields without a fixed type, and text with
                // any other messageType is ignored.
                dynamic o = JsonConvert.DeserializeObject(message);

                if (o.messageType == "CodexRetrieveMessage")
                {
                    CodexRetrieveMessage msg = new CodexRetrieveMessage();
                    // messageMap holds the payload that Send puts in its envelope.
                    CodexRetrieveMessage.TryParse(o.messageMap, out msg);
                    OnMessageRecieved(msg);
                }
            }
            catch (Exception ex)
            {
                // Malformed text is logged instead of being thrown to the caller.
                LogManager.SystemLogger.Error(ex);
            }
        }

        public override void Send(CodexRetrieveMessage message)
        {
            if (message == null)
            {
                return;
            }
            try
            {
                ITextMessage req = Producer.CreateTextMessage();
                // This is the same envelope shape that OnListener checks.
                var o = new { messageType = "CodexRetrieveMessage", messageMap= message };
                req.Text = JsonConvert.SerializeObject(o);
                Producer.Send(req);
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }
    }
}
