/*
 * Handles messages whose JSON envelope has messageType "BroSignDelete". Incoming text is checked
 * for that type, and its messageMap is parsed into a DeleteSignatureMessage, which is then passed
 * to OnMessageRecieved. Send wraps a message in the same envelope and publishes it through
 * Producer. Both directions depend on this envelope shape, so the type string and the property
 * names must match on each side.
 */
using Apache.NMS;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using System;

namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// 删除手写批注信息消息处理程序
    /// </summary>
    public class DeleteSignatureMessageProcesser : MessageProcesserBase<DeleteSignatureMessage>
    {
        /// <summary>
        /// 当开启监听时
        /// </summary>
        /// <param name="message">消息内容</param>
        protected override void OnListener(string message)
        {
            try
            {
                dynamic messageMap = JsonConvert.DeserializeObject(message);
                // Messages of any other type are ignored without being raised.
                if (messageMap.messageType == "BroSignDelete")
                {
                    var realMessage = new DeleteSignatureMessage();
                    DeleteSignatureMessage.TryParse(messageMap.messageMap, out realMessage);
                    OnMessageRecieved(realMessage);
                }
            }
            catch (Exception ex)
            {
                // Any parse or handler exception is logged here and not rethrown.
                LogManager.SystemLogger.Error(ex);
            }
        }
        /// <summary>
        /// 发送删除手写批注信息消息
        /// </summary>
        /// <param name="message">消息体</param>
        public override void Send(DeleteSignatureMessage message)
        {
            // A null message is dropped and nothing is sent.
            if (message == null)
                return;
            ITextMessage textMessage = Producer.CreateTextMessage();
            textMessage.Text = JsonConvert.SerializeObject(new { messageType = "BroSignDelete", messageMap = message });
            Producer.Send(textMessage);
        }
    }
}
