/*
 * Converts between TrialScreenConfigMessage objects and JSON text messages of type
 * "TrialScreenConfig". Both directions use an envelope holding a messageType string and a
 * messageMap object. Send writes the envelope through the base class Producer. OnListener reads it
 * back and passes the rebuilt message to OnMessageRecieved.
 */
namespace milefen.Court.Client.Service.MQ
{
    using Apache.NMS;
    using milefen.Court.Client.Service.Entity;
    using Newtonsoft.Json;

    public class TrialScreenConfigMessageProcesser : MessageProcesserBase<TrialScreenConfigMessage>
    {
        protected override void OnListener(string message)
        {
            dynamic dynamic = JsonConvert.DeserializeObject(message);
            // Messages with any other messageType are dropped without error.
            if (dynamic.messageType == "TrialScreenConfig")
            {
                TrialScreenConfigMessageProcesser processer = this;
                TrialScreenConfigMessage e = new TrialScreenConfigMessage {
                    CourtId = dynamic.messageMap.courtId,
                    SceneId = dynamic.messageMap.sceneId,
                    TrialSreenUrl = dynamic.messageMap.trialSreenUrl
                };
                processer.OnMessageRecieved(e);
            }
        }

        public override void Send(TrialScreenConfigMessage message)
        {
            // A null message is ignored, so nothing is sent.
            if (message != null)
            {
                var content = new { messageType = "TrialScreenConfig", messageMap = message };
                string text = JsonConvert.SerializeObject(content);
                ITextMessage textMessage = base.Producer.CreateTextMessage();
                textMessage.Text = text;
                base.Producer.Send(textMessage);
            }
        }
    }
}
