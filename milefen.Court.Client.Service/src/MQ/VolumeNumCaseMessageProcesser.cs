/*
 * Converts between VolumeNumCaseMessage objects, holding a page and a case ID, and JSON text
 * messages whose messageType is "VolumePage". Send wraps the message in a messageType/messageMap
 * envelope and sends it through the base Producer. OnListener reads page and caseID from
 * messageMap and passes the new message to OnMessageRecieved.
 */
namespace milefen.Court.Client.Service.MQ
{
    using Apache.NMS;
    using milefen.Court.Client.Service.Entity;
    using Newtonsoft.Json;

    public class VolumeNumCaseMessageProcesser : MessageProcesserBase<VolumeNumCaseMessage>
    {
        protected override void OnListener(string message)
        {
            dynamic dynamic = JsonConvert.DeserializeObject(message);
            if (dynamic.messageType == "VolumePage")
            {
                VolumeNumCaseMessageProcesser processer = this;
                VolumeNumCaseMessage e = new VolumeNumCaseMessage {
                    Page = dynamic.messageMap.page,
                    CaseID = dynamic.messageMap.caseID
                };
                processer.OnMessageRecieved(e);
            }
        }

        public override void Send(VolumeNumCaseMessage message)
        {
            // A null message is ignored, so nothing is sent.
            if (message != null)
            {
                var content = new { messageType = "VolumePage", messageMap = message };
                string text = JsonConvert.SerializeObject(content);
                ITextMessage textMessage = base.Producer.CreateTextMessage();
                textMessage.Text = text;
                base.Producer.Send(textMessage);
            }
        }
    }
}
