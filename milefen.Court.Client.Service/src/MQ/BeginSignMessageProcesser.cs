/*
 * Converts begin-sign messages between JSON text and BeginSignMessage objects. Incoming text is
 * parsed, checked for the "BeginSign" type, and its messageMap fields are handed to
 * OnMessageRecieved; Send wraps a message in the same envelope before producing it.
 */
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;

namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// 开始签字、签章消息处理
    /// </summary>
    public class BeginSignMessageProcesser : MessageProcesserBase<BeginSignMessage>
    {
        /// <summary>
        /// 监听消息处理
        /// </summary>
        /// <param name="message">消息内容</param>
        protected override void OnListener(string message)
        {
            try
            {
                // Parsed as dynamic, so field lookups happen at runtime; a malformed payload
                // throws into the catch below.
                dynamic msgObj = JsonConvert.DeserializeObject(message);
                // Messages of any other type are ignored without logging.
                if (msgObj.messageType == "BeginSign")
                {
                    OnMessageRecieved(new BeginSignMessage
                    {
                        NoticeMessage = msgObj.messageMap.NoticeMessage,
                        SignName = msgObj.messageMap.SignName,
                        SignRole = msgObj.messageMap.SignRole,
                        IsTouch = msgObj.messageMap.IsTouch
                    });
                }
            }
            catch (System.Exception ex)
            {
                // Errors are logged and swallowed, so the listener itself never throws.
                Core.LogManager.SystemLogger.Error(ex);
            }
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="message">消息内容</param>
        public override void Send(BeginSignMessage message)
        {
            if (message == null)
            {
                return;
            }

            var simpleMessage = Producer.CreateTextMessage();
            // This envelope has the same shape OnListener reads back, with messageType and
            // messageMap.
            simpleMessage.Text = JsonConvert.SerializeObject(new
            {
                messageType = "BeginSign",
                messageMap = message
            });

            Producer.Send(simpleMessage);
        }
    }
}
