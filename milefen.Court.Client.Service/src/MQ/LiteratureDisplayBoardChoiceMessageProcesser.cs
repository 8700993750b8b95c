/*
 * Exchanges big-screen choice messages wrapped in a JSON envelope with messageType
 * "DisplayPlantformChoice". The listener copies Jzid and Page out of messageMap into a
 * LiteratureDisplayBoardChoiceMessage. Send serializes a message into the same envelope for
 * Producer.
 */
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using Apache.NMS;

namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// 行为回溯大屏幕消息处理程序
    /// </summary>
    public class LiteratureDisplayBoardChoiceMessageProcesser : MessageProcesserBase<LiteratureDisplayBoardChoiceMessage>
    {
        /// <summary>
        /// 当开启监听时
        /// </summary>
        /// <param name="message">消息内容</param>
        protected override void OnListener(string message)
        {
            // There is no try/catch here, so malformed JSON or a failed dynamic member lookup
            // propagates to the caller of OnListener.
            dynamic messageMap = JsonConvert.DeserializeObject(message);
            // Messages of any other type are ignored.
            if (messageMap.messageType == "DisplayPlantformChoice")
            {
                OnMessageRecieved(new LiteratureDisplayBoardChoiceMessage
                {
                    Jzid = messageMap.messageMap.Jzid,
                    Page=messageMap.messageMap.Page
                });
            }
        }
        /// <summary>
        /// 发送大屏幕选择消息
        /// </summary>
        /// <param name="message">消息体</param>
        public override void Send(LiteratureDisplayBoardChoiceMessage message)
        {
            // Null messages are skipped without sending anything.
            if (message == null)
                return;
            ITextMessage textMessage = Producer.CreateTextMessage();
            textMessage.Text = JsonConvert.SerializeObject(new { messageType = "DisplayPlantformChoice", messageMap = message });
            Producer.Send(textMessage);
        }
    }
}
