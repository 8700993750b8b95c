/*
 * Sends and receives display-board topic changes as JSON text messages: Send wraps the message
 * under messageMap with a fixed messageType tag and hands it to the base class Producer, and
 * OnListener parses incoming text and raises OnMessageRecieved only for that tag.
 */
using milefen.Court.Client.AbutmentService;
using milefen.Court.Client.Service.Entity;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;

namespace milefen.Court.Client.Service.MQ
{
    public class LiteratureDisplayBoardTopicChangeMessageProcesser : MessageProcesserBase<LiteratureDisplayBoardTopicChangeMessage>
    {
        protected override void OnListener(string message)
        {
            dynamic messageData = JsonConvert.DeserializeObject(message);
            // Text with any other messageType is ignored, so this tag must stay identical to the
            // one Send writes.
            if (messageData.messageType == "DisplayPlantformTopicId")
            {
                OnMessageRecieved(new LiteratureDisplayBoardTopicChangeMessage()
                {
                    MeetingId = messageData.messageMap.MeetingId,
                    TopicId = messageData.messageMap.TopicId
                });
            }
        }

        public override void Send(LiteratureDisplayBoardTopicChangeMessage message)
        {
            // A null message is dropped without sending anything.
            if (message == null)
                return;

            var msg = Producer.CreateTextMessage();
            msg.Text = JsonConvert.SerializeObject(new
            {
                messageType = "DisplayPlantformTopicId",
                messageMap = message
            });
            this.Producer.Send(msg);
        }
    }
}
