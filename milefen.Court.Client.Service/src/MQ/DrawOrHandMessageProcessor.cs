/*
 * Converts pen draw-or-hand state between JSON text and DrawOrHandMessage objects on the
 * processor's queue. Send wraps a message in an envelope with messageType and messageMap, and
 * OnListener reads that same envelope back. It raises OnMessageRecieved only when the type tag
 * matches.
 */
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;

namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// 签字笔消息处理器
    /// </summary>
    public class DrawOrHandMessageProcessor : MessageProcesserBase<DrawOrHandMessage>
    {
        protected override void OnListener(string message)
        {
            dynamic result = JsonConvert.DeserializeObject(message);

            // Any other messageType is skipped without raising an event.
            if (result.messageType == "DrawOrHandMessage")
            {
                var drawOrHandMessage = new DrawOrHandMessage
                {
                    DrawType = result.messageMap.DrawType,

                    IsOpen = result.messageMap.IsOpen

                };

                OnMessageRecieved(drawOrHandMessage);
            }
        }

        public override void Send(DrawOrHandMessage message)
        {
            if (message == null)
            {
                return;
            }

            var textMessage = Producer.CreateTextMessage();

            // The tag "DrawOrHandMessage" and the DrawType and IsOpen fields under messageMap are
            // what OnListener expects on the receiving side.
            textMessage.Text = JsonConvert.SerializeObject(new { messageType = "DrawOrHandMessage", messageMap = message });

            Producer.Send(textMessage);
        }
    }
}
