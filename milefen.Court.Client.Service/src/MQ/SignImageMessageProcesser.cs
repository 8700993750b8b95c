/*
 * Converts sign-image messages between queue JSON text and SignImageMessage objects. Incoming text
 * of type SignImage becomes a message raised through the base class, and outgoing messages are
 * wrapped in the same envelope.
 */
using Newtonsoft.Json;
using milefen.Court.Client.Service.Entity;
using Apache.NMS;

namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// 签字批注图片消息处理
    /// </summary>
    public class SignImageMessageProcesser : MessageProcesserBase<SignImageMessage>
    {
        /// <summary>
        /// 消息处理（平台->客户端）
        /// </summary>
        /// <param name="message"></param>
        protected override void OnListener(string message)
        {
            dynamic jsonContent = JsonConvert.DeserializeObject(message);
            // Text with any other messageType is ignored and raises no event.
            if (jsonContent.messageType == "SignImage")
            {
                // Only ImageStream is read from messageMap; any other fields it holds are dropped.
                var socketMessage = new SignImageMessage()
                {
                    ImageStream = jsonContent.messageMap.ImageStream
                };

                OnMessageRecieved(socketMessage);
            }
        }

        /// <summary>
        /// 发送消息（客户端->平台）
        /// </summary>
        /// <param name="message"></param>
        public override void Send(SignImageMessage message)
        {
            // A null message sends nothing at all.
            if (message == null)
            {
                return;
            }
            ITextMessage textMessage = Producer.CreateTextMessage();
            // This envelope matches what OnListener reads: messageType names the kind, messageMap
            // holds the serialized message.
            textMessage.Text = JsonConvert.SerializeObject(new
                                                           {
                                                               messageType = "SignImage",
                                                               messageMap = message
                                                           });

            Producer.Send(textMessage);
        }
    }
}
