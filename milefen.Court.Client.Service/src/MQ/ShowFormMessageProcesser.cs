/*
 * Carries the IsMicSet and IsHotWords flags over the message queue in a JSON envelope of
 * messageType plus messageMap. OnListener turns matching text back into a ShowFormMessage for
 * subscribers, and Send publishes one through the base Producer.
 */
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;


namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// 前后台模式消息通知处理类
    /// </summary>
    public class ShowFormMessageProcesser : MessageProcesserBase<ShowFormMessage>
    {
        protected override void OnListener(string message)
        {
            dynamic o = JsonConvert.DeserializeObject(message);
            if (o.messageType == "ShowFormMessage")
            {
                // Only the two flags are read back from messageMap, each cast to bool.
                ShowFormMessage messageResult = new ShowFormMessage()
                {
                    IsMicSet = (bool)(o.messageMap.IsMicSet),
                    IsHotWords = (bool)(o.messageMap.IsHotWords),
                };
                OnMessageRecieved(messageResult);
            }
        }

        public override void Send(ShowFormMessage message)
        {
            if (message == null) return;
            var o = Producer.CreateTextMessage();
            // messageMap holds the whole object, so every property Json.NET serializes is sent,
            // though the listener reads just the two flags.
            o.Text = JsonConvert.SerializeObject(new { messageType = "ShowFormMessage", messageMap = message });
            Producer.Send(o);
        }
    }
}
