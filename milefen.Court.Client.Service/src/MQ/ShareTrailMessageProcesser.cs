/*
 * Converts shared-screen trail messages to and from the broker's JSON envelope. Incoming text is
 * parsed for messageType, and only "ShareTrails" envelopes are turned into a ShareTrailMessage
 * from messageMap. The result is raised through the base MessageRecieved event. Send wraps
 * outgoing messages in the same envelope.
 */
using Apache.NMS;
using Apache.NMS.ActiveMQ;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// 共享屏幕处理器
    /// </summary>
    public class ShareTrailMessageProcesser : MessageProcesserBase<ShareTrailMessage>
    {
        protected override void OnListener(string message)
        {
            try
            {

                // Input that is not a JSON object fails on the dynamic member access, and the
                // catch below logs the error.
                dynamic obj = JsonConvert.DeserializeObject(message);
                // Envelopes with any other messageType, such as "JugeMessage", are ignored here.
                if (obj.messageType == "ShareTrails")
                {
                    ShareTrailMessage juegeMessage = new ShareTrailMessage();
                    ShareTrailMessage.TryParse(obj.messageMap, out juegeMessage);
                    this.OnMessageRecieved(juegeMessage);
                }
            }
            catch (System.Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }

        public override void Send(ShareTrailMessage message)
        {
            if (message == null)
                return;
            ITextMessage msg = Producer.CreateTextMessage();
            // The tag "ShareTrails" must stay identical to the string OnListener checks, or peers
            // will drop the message.
            object obj = new { messageType = "ShareTrails", messageMap = message };
            msg.Text = JsonConvert.SerializeObject(obj);
            Producer.Send(msg);
        }
    }
}
