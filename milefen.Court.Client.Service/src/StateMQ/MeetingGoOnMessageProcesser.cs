/*
 * Turns raw queue text into a MeetingGoOnMessage for the base class: the JSON is read dynamically,
 * only "SyncMeetingGoOn" messages are passed on with State set to 1, and any failure is logged
 * instead of thrown.
 */
using milefen.Court.Client.Service.StateEntity;
using milefen.Court.Client.Service.MQ;
using milefen.Court.Client.Core;
using Newtonsoft.Json;

namespace milefen.Court.Client.Service.StateMQ
{
    /// <summary>
    /// 开庭继续消息队列监听
    /// </summary>
    public class MeetingGoOnMessageProcesser : MessageProcesserBase<MeetingGoOnMessage>
    {
        /// <summary>
        /// 响应队列消息
        /// </summary>
        /// <param name="message">消息队列消息</param>
        protected override void OnListener(string message)
        {
            try
            {
                dynamic json = JsonConvert.DeserializeObject(message);
                if (json.messageType == "SyncMeetingGoOn")
                {
                    var waitingMachineMessage = new MeetingGoOnMessage();
                    // The fresh instance is handed to TryParse together with the messageMap
                    // payload.
                    MeetingGoOnMessage machineMessage = MeetingGoOnMessage.TryParse(json.messageMap, waitingMachineMessage);
                    machineMessage.State = 1;
                    OnMessageRecieved(machineMessage);
                }
            }
            catch (System.Exception ex)
            {
                // Covers errors from parsing and from OnMessageRecieved alike, so none escapes
                // OnListener.
                LogManager.SystemLogger.Error(ex);
            }
        }
    }
}
