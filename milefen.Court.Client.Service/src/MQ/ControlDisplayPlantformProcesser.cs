/*
 * Converts display-platform control messages to and from JSON text: received text tagged
 * "DisplayPlantformShow" is copied field by field into a ControlDisplayPlantformMessage and raised
 * via OnMessageRecieved, while Send wraps a message in the same envelope and publishes it through
 * the base class's Producer.
 */
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using System;

namespace milefen.Court.Client.Service.MQ
{
    public class ControlDisplayPlantformProcesser : MessageProcesserBase<ControlDisplayPlantformMessage>
    {
        protected override void OnListener(string message)
        {
            dynamic json = JsonConvert.DeserializeObject(message);
            // Any other messageType is ignored, so nothing is raised.
            if (json.messageType == "DisplayPlantformShow")
            {
                OnMessageRecieved(new ControlDisplayPlantformMessage
                {
                    BackgroundPicture = json.messageMap.BackgroundPicture,
                    FontColor= json.messageMap.FontColor,
                    FontFamily = json.messageMap.FontFamily,
                    FontSize = json.messageMap.FontSize,
                    OpenView = json.messageMap.OpenView,
                    LanguageType = json.messageMap.LanguageType,
                    ClearType = json.messageMap.ClearType,
                    Type = json.messageMap.Type,
                });
            }

        }

        public override void Send(ControlDisplayPlantformMessage message)
        {
            if (message == null) return;

            var textMessage = Producer.CreateTextMessage();
            // The envelope keys match those OnListener reads, so sent messages parse back the same
            // way.
            textMessage.Text = JsonConvert.SerializeObject(new { messageType = "DisplayPlantformShow", messageMap = message });
            Producer.Send(textMessage);
        }
    }
}
