/*
 * Uses the same envelope scheme for pen trail data. Send serializes a DrawTrailMessage under
 * messageMap with the tag "DrawTrailMessage", and OnListener turns matching envelopes back into
 * objects through DrawTrailMessage.TryParse. Both directions catch any exception, log it to the
 * system logger and return, so a bad payload or a failed send is not thrown to the caller.
 */
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using System;

namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// 签字笔数据消息处理器
    /// </summary>
    public class DrawTrailMessageProcessor : MessageProcesserBase<DrawTrailMessage>
    {
        protected override void OnListener(string message)
        {
            try
            {
                dynamic result = JsonConvert.DeserializeObject(message);

                if (result.messageType == "DrawTrailMessage")
                {
                    DrawTrailMessage drawTrailMessage = new DrawTrailMessage();
                    // The out argument replaces the instance created on the line above, and the
                    // result is raised whatever TryParse returns.
                    DrawTrailMessage.TryParse(result.messageMap, out drawTrailMessage);
                    OnMessageRecieved(drawTrailMessage);
                }
            }
            catch (Exception ex)
            {
                // Catching here keeps one malformed message from escaping the listener callback.
                LogManager.SystemLogger.Error(ex);
            }
        }

        public override void Send(DrawTrailMessage message)
        {
            if (message == null)
            {
                return;
            }

            try
            {
                var textMessage = Producer.CreateTextMessage();

                textMessage.Text = JsonConvert.SerializeObject(new { messageType = "DrawTrailMessage", messageMap = message });

                Producer.Send(textMessage);
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }
    }
}
