/*
 * Converts ControlMessage objects to and from JSON text messages over Apache NMS. Incoming text is
 * parsed dynamically, and only "Control" envelopes reach OnMessageRecieved. Send writes the same
 * envelope shape through the base producer.
 */
namespace milefen.Court.Client.Service.MQ
{
    using Apache.NMS;
    using milefen.Court.Client.Core;
    using milefen.Court.Client.Service.Entity;
    using Newtonsoft.Json;
    using System;

    public class ControlMessageProcessor : MessageProcesserBase<ControlMessage>
    {
        protected override void OnListener(string message)
        {
            try
            {
                dynamic d = JsonConvert.DeserializeObject(message);
                // Other message types are ignored. A missing messageMap throws here and is logged
                // below.
                if (d.messageType == "Control")
                {
                    ControlMessage message2 = new ControlMessage
                    {
                        ControlContent = d.messageMap.ControlContent,
                        SystemDescription = d.messageMap.SystemDescription
                    };
                    this.OnMessageRecieved(message2);
                }
            }
            catch (Exception exception)
            {
                // Parse errors are logged, not rethrown.
                LogManager.SystemLogger.Error(exception);
            }
        }

        public override void Send(ControlMessage message)
        {
            // With no producer, the message is dropped silently.
            if ((message != null) && (base.Producer != null))
            {
                ITextMessage message2 = base.Producer.CreateTextMessage();
                // Uses the same envelope that OnListener reads.
                message2.Text = JsonConvert.SerializeObject(new { messageType = "Control", messageMap = message });
                base.Producer.Send(message2);
            }
        }
    }
}
