/*
 * Converts between JSON text and RefreshListMessage objects: incoming text whose messageType is
 * "Communication" becomes a RefreshListMessage passed to OnMessageRecieved, and outgoing messages
 * are wrapped in the same messageType/messageMap envelope before Producer sends them.
 */
using System;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.MQ
{
    public class RefreshListMessageProcesser : MessageProcesserBase<RefreshListMessage>
    {
        #region Imp

        protected override void OnListener(string message)
        {
            dynamic m = JsonConvert.DeserializeObject(message);
            // Messages with any other messageType are dropped without notice.
            if (m.messageType == "Communication")
            {
                // Type falls back to 0 when messageMap carries no type value.
                var messageInfo = new RefreshListMessage()
                {
                    CommunicationContent = m.messageMap.CommunicationContent,
                    Type = m.messageMap.type != null ? m.messageMap.type : 0,
                    ServiceURL = m.messageMap.ServiceURL
                };
                OnMessageRecieved(messageInfo);
            }
        }

        public override void Send(RefreshListMessage message)
        {
            // A null message sends nothing.
            if (message == null) return;
            var txt = Producer.CreateTextMessage();
            txt.Text = JsonConvert.SerializeObject(new
            {
                messageType = "Communication",
                messageMap = message
            });
            this.Producer.Send(txt);
        }

        #endregion
    }
}
