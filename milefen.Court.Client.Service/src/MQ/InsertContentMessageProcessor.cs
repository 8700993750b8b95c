/*
 * Turns InsertContentMessage values into JSON text tagged "InsertContentMessage" for the producer.
 * It also turns incoming text carrying that tag back into a new message for OnMessageRecieved.
 */
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;

namespace milefen.Court.Client.Service.MQ
{
    public class InsertContentMessageProcessor : MessageProcesserBase<InsertContentMessage>
    {
        protected override void OnListener(string message)
        {
            dynamic data = JsonConvert.DeserializeObject(message);

            // Text with any other messageType is ignored, so this tag must equal the one Send
            // writes.
            if (data.messageType == "InsertContentMessage")
                OnMessageRecieved(new InsertContentMessage
                {
                    Text = data.messageMap.Text,
                    IsHeader = data.messageMap.IsHeader
                });
        }

        public override void Send(InsertContentMessage message)
        {
            if (message == null) return;
            var request = Producer.CreateTextMessage();
            // OnListener reads Text and IsHeader back out of messageMap.
            request.Text = JsonConvert.SerializeObject(new { messageType = "InsertContentMessage", messageMap = message });
            Producer.Send(request);
        }
    }
}
