/*
 * Bridges screen-share sync messages between the message queue and typed objects. Incoming JSON
 * text is unwrapped from a messageType/messageMap envelope and handed on. Outgoing objects are
 * wrapped in the same envelope and sent through the base class's Producer.
 */
using Apache.NMS;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using System;
using System.Windows.Forms;

namespace milefen.Court.Client.Service.MQ
{
    public class SycShareScreenMessageProcesser : MessageProcesserBase<SycShareScreenMessage>
    {
        /// <summary>
        /// 接收透传同步消息
        /// </summary>
        /// <param name="message"></param>
        protected override void OnListener(string message)
        {
            try
            {               
                dynamic d = JsonConvert.DeserializeObject(message);
                // Any other messageType is dropped silently; only this tag leads on to parsing.
                if (d.messageType == "SycShareScreen")
                {
                    SycShareScreenMessage t = new SycShareScreenMessage();
                    dynamic messageMap = d.messageMap;
                   
                    // TryParse fills t from the messageMap payload through its out parameter, and
                    // t is passed on whatever TryParse returns.
                    SycShareScreenMessage.TryParse(messageMap, out t);                   
                    OnMessageRecieved(t);
                }
            }
            catch (Exception ex)
            {
                // Malformed JSON, or a failure while parsing or in the handler, is logged here and
                // not rethrown.
                LogManager.SystemLogger.Error(ex);
            }
        }

        public override void Send(SycShareScreenMessage message)
        {
            if (message == null)
                return;

            ITextMessage textMessage = Producer.CreateTextMessage();
            // This envelope is the shape OnListener reads, so a message sent here parses back
            // through the same tag and messageMap.
            textMessage.Text = JsonConvert.SerializeObject(new
            {
                messageType = "SycShareScreen",
                messageMap = message
            });
            Producer.Send(textMessage);
        }
    }
}
