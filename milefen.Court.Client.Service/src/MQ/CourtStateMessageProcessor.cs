/*
 * Converts CourtState messages between JSON text and CourtStateMessage objects. Incoming text is
 * parsed dynamically and passed to OnMessageRecieved only when its messageType is "CourtState",
 * while Send wraps outgoing messages in the same messageType/messageMap envelope that OnListener
 * reads.
 */
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;

namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// CourtState 消息
    /// </summary>
    public class CourtStateMessageProcessor : MessageProcesserBase<CourtStateMessage>
    {

        protected override void OnListener(string message)
        {
            dynamic msg = JsonConvert.DeserializeObject(message);
            // Messages of any other type are ignored without notice.
            if (msg.messageType == "CourtState")
            {
                // A missing TrialNum becomes -1 and a missing LastAudioSize becomes 0. Other
                // fields are copied as they are.
                this.OnMessageRecieved(new CourtStateMessage
                {
                    Status = msg.messageMap.Status,
                    CaseinfoId = msg.messageMap.CaseinfoId,
                    CourtTime = msg.messageMap.CourtTime,
                    CourtStateDescription = msg.messageMap.CourtStateDescription,
                    TrialNum = msg.messageMap.TrialNum == null ? -1 : msg.messageMap.TrialNum,
                    CaseName = msg.messageMap.CaseName,
                    LastAudioSize = msg.messageMap.LastAudioSize == null ? 0 : msg.messageMap.LastAudioSize
                });
            }
        }

        public override void Send(CourtStateMessage message)
        {
            // A null message is dropped and nothing is sent.
            if (message == null)
                return;
            // 封装对象信息
            var runningState = new { messageType = "CourtState", messageMap = message };
            string tmpMessage = JsonConvert.SerializeObject(runningState);
            Apache.NMS.ITextMessage sendMsg = Producer.CreateTextMessage();
            sendMsg.Text = tmpMessage;
            Producer.Send(sendMsg);
        }
    }
}
