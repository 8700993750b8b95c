/*
 * Sends and receives the display-board voice switch as JSON text messages, using the same envelope
 * as the topic-change processor but its own messageType tag, so each processor reacts only to its
 * own messages.
 */
using milefen.Court.Client.AbutmentService;
using milefen.Court.Client.Service.Entity;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;

namespace milefen.Court.Client.Service.MQ
{
    public class LiteratureDisplayBoardVoiceMessageProcesser : MessageProcesserBase<LiteratureDisplayBoardVoiceMessage>
    {
        protected override void OnListener(string message)
        {
            dynamic messageData = JsonConvert.DeserializeObject(message);
            // The tag spelling must match the one Send writes exactly; other messages are skipped.
            if (messageData.messageType == "DisplayPlantformVioce")
            {
                OnMessageRecieved(new LiteratureDisplayBoardVoiceMessage()
                {
                    OpenVoice = messageData.messageMap.OpenVoice
                });
            }
        }

        public override void Send(LiteratureDisplayBoardVoiceMessage message)
        {
            if (message == null)
                return;

            var msg = Producer.CreateTextMessage();
            msg.Text = JsonConvert.SerializeObject(new
            {
                messageType = "DisplayPlantformVioce",
                messageMap = message
            });
            this.Producer.Send(msg);
        }
    }
}
