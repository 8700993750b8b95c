/*
 * Two processors exchange topic updates as JSON text messages through MessageProcesserBase. Send
 * wraps an entity in an envelope whose messageType names its kind and whose messageMap holds the
 * entity. OnListener reads that envelope and reacts only to its own kind: TryParse fills a new
 * entity, which goes to OnMessageRecieved. Failures are logged, not rethrown.
 */
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.MQ;
using Newtonsoft.Json;
using System;

namespace milefen.Court.Client.Service.StateMQ
{
    public class UpdateTopicInfoMessageProcesser : MessageProcesserBase<Service.StateEntity.UpdateTopicInfoMessage>
    {
        protected override void OnListener(string message)
        {
            try
            {
                dynamic dyn = JsonConvert.DeserializeObject(message);
                // Messages with any other messageType are dropped without notice, so this string
                // must equal the one Send writes.
                if (dyn.messageType == "SyncTopicInfo")
                {
                    Service.StateEntity.UpdateTopicInfoMessage m = new StateEntity.UpdateTopicInfoMessage();
                    OnMessageRecieved(Service.StateEntity.UpdateTopicInfoMessage.TryParse(dyn.messageMap, m));
                }
            }
            catch (Exception ex)
            {
                // Malformed JSON or a failing TryParse ends here, so the exception never leaves
                // OnListener and OnMessageRecieved is not called.
                LogManager.SystemLogger.Error(ex);
            }
        }
        public override void Send(Service.StateEntity.UpdateTopicInfoMessage message)
        {
            // A null entity sends nothing rather than an envelope with an empty messageMap.
            if (message == null)
                return;
            var txtMessage = Producer.CreateTextMessage();
            txtMessage.Text = JsonConvert.SerializeObject(new
            {
                messageType = "SyncTopicInfo",
                messageMap = message
            });
            Producer.Send(txtMessage);
        }
    }
    public class UpdateTopicIdMessageProcesser : MessageProcesserBase<Service.StateEntity.UpdateTopicIdMessage>
    {
        protected override void OnListener(string message)
        {
            try
            {
                dynamic dyn = JsonConvert.DeserializeObject(message);
                // This processor's discriminator is SyncTopicStatus. Send below writes the same
                // value, so change both together.
                if (dyn.messageType == "SyncTopicStatus")
                {
                    Service.StateEntity.UpdateTopicIdMessage m = new StateEntity.UpdateTopicIdMessage();
                    OnMessageRecieved(Service.StateEntity.UpdateTopicIdMessage.TryParse(dyn.messageMap, m));
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }
        public override void Send(Service.StateEntity.UpdateTopicIdMessage message)
        {
            if (message == null)
                return;
            var txtMessage = Producer.CreateTextMessage();
            txtMessage.Text = JsonConvert.SerializeObject(new
            {
                messageType = "SyncTopicStatus",
                messageMap = message
            });
            Producer.Send(txtMessage);
        }
    }
}
