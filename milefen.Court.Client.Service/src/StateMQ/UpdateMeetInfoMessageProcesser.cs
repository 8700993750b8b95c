/*
 * Turns JSON queue messages about meeting sync into UpdateMeetInfoMessage objects with a numeric
 * State, and hands them on through OnMessageRecieved. The messageType field sets the State:
 * SyncMeetingStart gives 1, SyncMeetingEnd gives 2 and SyncMeetingReady gives 0; other types are
 * dropped without notice.
 */
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.MQ;
using milefen.Court.Client.Service.StateEntity;
using Newtonsoft.Json;
using System;

namespace milefen.Court.Client.Service.StateMQ
{
    public class UpdateMeetInfoMessageProcesser : MessageProcesserBase<UpdateMeetInfoMessage>
    {
        protected override void OnListener(string message)
        {
            try
            {
                dynamic obj = JsonConvert.DeserializeObject(message);
                if (obj.messageType == "SyncMeetingStart")
                {
                    UpdateMeetInfoMessage updateObj = new UpdateMeetInfoMessage();
                    // The result comes from TryParse reading messageMap with a new, empty object
                    // as the target, so no values carry over from earlier messages.
                    UpdateMeetInfoMessage outObj = UpdateMeetInfoMessage.TryParse(obj.messageMap, updateObj);
                    outObj.State = 1;
                    OnMessageRecieved(outObj);
                }
                else if (obj.messageType == "SyncMeetingEnd")
                {
                    UpdateMeetInfoMessage updateObj = new UpdateMeetInfoMessage();
                    UpdateMeetInfoMessage outObj = UpdateMeetInfoMessage.TryParse(obj.messageMap, updateObj);
                    outObj.State = 2;
                    OnMessageRecieved(outObj);
                }
                else if (obj.messageType == "SyncMeetingReady")
                {
                    UpdateMeetInfoMessage updateObj = new UpdateMeetInfoMessage();
                    UpdateMeetInfoMessage outObj = UpdateMeetInfoMessage.TryParse(obj.messageMap, updateObj);
                    outObj.State = 0;
                    OnMessageRecieved(outObj);
                }
            }
            catch (Exception ex)
            {
                // Catches JSON errors, missing fields and exceptions from downstream handlers
                // alike, so one bad message is logged and the listener keeps running.
                LogManager.SystemLogger.Error(ex);
            }
        }
    }
}
