/*
 * Converts court-control commands between the JSON text carried on the message queue and
 * ControlCourtMessage objects. OnListener parses incoming text, uses its messageType string to
 * pick one of four ControlCourtType values, copies the case and court ids from messageMap, and
 * hands the result to OnMessageRecieved. Send does the reverse: it places the outgoing message
 * under messageMap next to the matching messageType string and sends it through Producer.
 */
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using System;

namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// MQ消息处理 控制法庭
    /// </summary>
    public class ControlCourtMessageProcesser : MessageProcesserBase<ControlCourtMessage>
    {
        /// <summary>
        /// 收到消息
        /// </summary>
        /// <param name="message"></param>
        protected override void OnListener(string message)
        {
            try
            {
                // The text is parsed without a fixed type, so the member reads below are resolved
                // at run time. Malformed text or a missing messageMap throws and ends up in the
                // catch below.
                dynamic json = JsonConvert.DeserializeObject(message);
                // The messageType string is matched exactly and case-sensitively. Any other value,
                // or a missing one, falls through every branch, and the message is dropped without
                // a log entry.
                if (json.messageType == "ControlCourtBegin")
                {
                    OnMessageRecieved(new ControlCourtMessage
                    {
                        CourtType = ControlCourtType.Begin,
                        CaseNo = json.messageMap.caseNo,
                        CourtId = json.messageMap.courtId
                    });
                }
                else if (json.messageType == "ControlCourtSuspend")
                {
                    OnMessageRecieved(new ControlCourtMessage
                    {
                        CourtType = ControlCourtType.Suspend,
                        CaseNo = json.messageMap.caseNo,
                        CourtId = json.messageMap.courtId
                    });
                }
                else if (json.messageType == "ControlCourtRecovery")
                {
                    OnMessageRecieved(new ControlCourtMessage
                    {
                        CourtType = ControlCourtType.Recovery,
                        CaseNo = json.messageMap.caseNo,
                        CourtId = json.messageMap.courtId
                    });
                }
                else if (json.messageType == "ControlCourtEnd")
                {
                    OnMessageRecieved(new ControlCourtMessage
                    {
                        CourtType = ControlCourtType.End,
                        CaseNo = json.messageMap.caseNo,
                        CourtId = json.messageMap.courtId
                    });
                }
            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown, so a bad message never propagates out of
                // OnListener.
                LogManager.SystemLogger.Error(ex);
            }
        }
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="message"></param>
        public override void Send(ControlCourtMessage message)
        {
            // With no message or no producer, the call returns silently instead of throwing.
            if ((message == null) || (Producer == null)){ return; }
            Apache.NMS.ITextMessage sendMessage = Producer.CreateTextMessage();

            switch(message.CourtType)
            {
                case ControlCourtType.Begin:
                    // The whole message object becomes messageMap. Each messageType string here
                    // must match the one OnListener checks for the same court type, or the
                    // receiver will ignore the message.
                    sendMessage.Text = JsonConvert.SerializeObject(new
                    {
                        messageType = "ControlCourtBegin",
                        messageMap = message
                    });
                    break;
                case ControlCourtType.Suspend:
                    sendMessage.Text = JsonConvert.SerializeObject(new
                    {
                        messageType = "ControlCourtSuspend",
                        messageMap = message
                    });
                    break;
                case ControlCourtType.Recovery:
                    sendMessage.Text = JsonConvert.SerializeObject(new
                    {
                        messageType = "ControlCourtRecovery",
                        messageMap = message
                    });
                    break;
                case ControlCourtType.End:
                    sendMessage.Text = JsonConvert.SerializeObject(new
                    {
                        messageType = "ControlCourtEnd",
                        messageMap = message
                    });
                    break;
                default:break;

            }

            Producer.Send(sendMessage);
        }
    }
}
