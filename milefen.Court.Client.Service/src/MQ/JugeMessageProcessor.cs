/*
 * Turns JSON envelopes from the broker into JugeMessage objects and sends them back out in the
 * same envelope shape. Incoming text is read as an object with messageType and messageMap. Only
 * envelopes typed "JugeMessage" are converted from messageMap and raised through the base class's
 * MessageRecieved event. Anything else is ignored.
 */
using Apache.NMS;
using Apache.NMS.ActiveMQ;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// 法官通信信息处理
    /// </summary>
    public class JugeMessageProcessor : MessageProcesserBase<JugeMessage>
    {
        protected override void OnListener(string message)
        {
            try
            {

                // Uses dynamic access, so input that is not a JSON object fails on member access;
                // that exception is caught and logged below.
                dynamic obj = JsonConvert.DeserializeObject(message);
                // Other envelope types may share the destination; they are skipped silently here.
                if (obj.messageType == "JugeMessage")
                {
                    JugeMessage juegeMessage = new JugeMessage();
                    JugeMessage.TryParse(obj.messageMap, out juegeMessage);
                    this.OnMessageRecieved(juegeMessage);
                }
            }
            catch (System.Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }

        public override void Send(JugeMessage message)
        {
            if (message == null)
                return;
            ITextMessage msg = Producer.CreateTextMessage();
            // These property names must match the ones OnListener reads, or receivers will not
            // recognise the message.
            object obj = new { messageType = "JugeMessage", messageMap = message };
            msg.Text = JsonConvert.SerializeObject(obj);
            Producer.Send(msg);
        }
    }
}
