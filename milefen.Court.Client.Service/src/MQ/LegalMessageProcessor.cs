/*
 * Sends and receives LegalMessage values as JSON text tagged "LegalArticle". On receipt, the
 * envelope's messageMap goes to LegalMessage.TryParse, and the resulting object is passed to
 * OnMessageRecieved.
 */
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;

namespace milefen.Court.Client.Service.MQ
{
    public class LegalMessageProcessor : MessageProcesserBase<LegalMessage>
    {
        protected override void OnListener(string message)
        {
            dynamic data = JsonConvert.DeserializeObject(message);

            // The tag is "LegalArticle" rather than the class name, and it must equal the tag Send
            // writes below.
            if (data.messageType == "LegalArticle")
            {
                var legalMessage = new LegalMessage();
                LegalMessage.TryParse(data.messageMap, out legalMessage);

                OnMessageRecieved(legalMessage);
            }
        }

        public override void Send(LegalMessage message)
        {
            if (message == null) return;
            var request = Producer.CreateTextMessage();
            request.Text = JsonConvert.SerializeObject(new { messageType = "LegalArticle", messageMap = message });
            Producer.Send(request);
        }
    }
}
