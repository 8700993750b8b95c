/*
 * Turns incoming queue text whose messageType is SoundCardWebSocketClose into an empty
 * SoundCardWebSocketCloseMessage event; only the message's arrival matters.
 */
using Newtonsoft.Json;
using milefen.Court.Client.Service.Entity;
using Apache.NMS;

namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// 用于API服务端主动通知客户端删除已停止录音的声卡对应的websocket客户端连接
    /// </summary>
    public class SoundCardWebSocketCloseMessageProcesser : MessageProcesserBase<SoundCardWebSocketCloseMessage>
    {
        /// <summary>
        /// 消息处理（平台->客户端）
        /// </summary>
        /// <param name="message"></param>
        protected override void OnListener(string message)
        {
            dynamic jsonContent = JsonConvert.DeserializeObject(message);
            if (jsonContent.messageType == "SoundCardWebSocketClose")
            {
                // No fields are read from the JSON, so any payload besides messageType is ignored.
                OnMessageRecieved(new SoundCardWebSocketCloseMessage());
            }
        }
    }
}
