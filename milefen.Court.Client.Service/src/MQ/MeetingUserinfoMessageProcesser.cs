/*
 * Carries the meeting user login-out notice as JSON in ActiveMQ text messages. Send wraps a
 * MeetingUserinfoMessage with a messageType of MeetingUserLoginOut, and OnListener recognises that
 * type on incoming text and raises a new, empty MeetingUserinfoMessage.
 */
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using System;
using Apache.NMS;
using Apache.NMS.ActiveMQ;
namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// 会议管理人员消息处理
    /// </summary>
    public class MeetingUserinfoMessageProcesser : MessageProcesserBase<MeetingUserinfoMessage>
    {
        protected override void OnListener(string message)
        {
            try
            {
                dynamic m = JsonConvert.DeserializeObject(message);
                // Any other messageType, or a missing one, is ignored, and the payload's message
                // field is never read.
                if (m.messageType == "MeetingUserLoginOut")
                {
                    OnMessageRecieved(new MeetingUserinfoMessage());
                }
                
            }
            catch (Exception ex)
            {
                // Malformed JSON is logged here rather than thrown back to the caller of
                // OnListener.
                LogManager.SystemLogger.Error(ex);
            }
        }

        public override void Send(MeetingUserinfoMessage message)
        {
            if (message == null || Producer == null)
                return;

            //生产消息并设置消息内容
            ITextMessage request = Producer.CreateTextMessage();

            request.Text = JsonConvert.SerializeObject(new { messageType = "MeetingUserLoginOut", message = message });
            Producer.Send(request);
        }
    }
}
