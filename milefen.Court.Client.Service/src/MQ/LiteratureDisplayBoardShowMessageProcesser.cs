/*
 * Converts display-board show messages to and from JSON on a message queue. Incoming text tagged
 * "DisplayPlantformShow" is mapped into a LiteratureDisplayBoardShowMessage and handed to
 * OnMessageRecieved, while Send wraps a message in the same envelope for Producer.
 */
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using System;

namespace milefen.Court.Client.Service.MQ
{
    public class LiteratureDisplayBoardShowMessageProcesser : MessageProcesserBase<LiteratureDisplayBoardShowMessage>
    {
        protected override void OnListener(string message)
        {
            dynamic data = JsonConvert.DeserializeObject(message);

            // Messages with any other messageType are dropped without notice.
            if (data.messageType == "DisplayPlantformShow")
            {
                // Each field is read from messageMap and converted at run time to the property's
                // type.
                LiteratureDisplayBoardShowMessage show = new LiteratureDisplayBoardShowMessage
                {
                    Type = data.messageMap.Type,
                    OpenView = data.messageMap.OpenView,
                    FontSize = data.messageMap.FontSize,
                    FontFamily = data.messageMap.FontFamily,
                    FontColor = data.messageMap.FontColor,
                    LanguageType = data.messageMap.LanguageType,
                    ClearType = data.messageMap.ClearType
                };
                OnMessageRecieved(show);

            }

        }

        public override void Send(LiteratureDisplayBoardShowMessage message)
        {
            // A null message is dropped, and nothing is sent.
            if (message == null)
            {
                return;
            }
            var textMessage = Producer.CreateTextMessage();
            // This envelope has the same shape OnListener reads, so a sent message can be parsed
            // back by this class.
            textMessage.Text = JsonConvert.SerializeObject(new { messageType = "DisplayPlantformShow", messageMap = message });
            Producer.Send(textMessage);

        }

    }
}
