/*
 * Passes handwriting messages between the message queue and the application. OnListener decodes an
 * incoming JSON envelope and raises the result through OnMessageRecieved, and Send wraps an
 * outgoing message in the same envelope. Both methods log errors instead of rethrowing them.
 */
using System;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using milefen.Court.Client.Core;
namespace milefen.Court.Client.Service.MQ
{
    public class HandWritingMessageProcessor : MessageProcesserBase<Entity.HandWritingMessage>
    {
        protected override void OnListener(string message)
        {
            try
            {
                // The message is parsed dynamically so messageType and messageMap can be read
                // without a fixed class; envelopes with any other messageType are dropped without
                // notice.
                dynamic msgObj = Newtonsoft.Json.JsonConvert.DeserializeObject(message);
                if (msgObj.messageType == "HandWritingMessage")
                {
                    Entity.HandWritingMessage handWriting = new Entity.HandWritingMessage();
                    // The out value replaces the instance created above, and the return value is
                    // not checked, so whatever TryParse outputs is raised.
                    Entity.HandWritingMessage.TryParse(msgObj.messageMap, out handWriting);
                    OnMessageRecieved(handWriting);
                }
            }
            catch (Exception ex)
            { LogManager.SystemLogger.Error(ex); }
        }
        #region 发送消息
        public override void Send(Entity.HandWritingMessage message)
        {
            if (message == null)
                return;
            try
            {
                var Data = Producer.CreateTextMessage();
                // The envelope has the shape OnListener reads, with messageMap holding the
                // serialized message.
                Data.Text = Newtonsoft.Json.JsonConvert.SerializeObject(new
                {
                    messageType = "HandWritingMessage",
                    messageMap = message
                });
                Producer.Send(Data);
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }
        #endregion
    }
}
