/*
 * Moves transformer content and its title over the queue inside the Transformer envelope. Outgoing
 * messages are serialized whole as messageMap, and incoming ones are rebuilt from only the
 * TransformerContent and Title fields.
 */
using Apache.NMS;
using Newtonsoft.Json;

namespace milefen.Court.Client.Service.MQ
{
    public class TransformerMessageProcessor : MessageProcesserBase<Entity.TransformerMessage>
    {
        protected override void OnListener(string message)
        {
            dynamic d = JsonConvert.DeserializeObject(message);
            if (d.messageType == "Transformer")
            {
                Entity.TransformerMessage t = new Entity.TransformerMessage();
                // These keys are the property names Json.NET writes in Send, so renaming those
                // properties changes what both sides expect.
                t.TransformerContent = d.messageMap.TransformerContent;               
                t.Title = d.messageMap.Title;
                OnMessageRecieved(t);
            }
        }

        public override void Send(Entity.TransformerMessage message)
        {
            // A null message is skipped without sending anything.
            if (message == null)
                return;

            ITextMessage textMessage = Producer.CreateTextMessage();
            textMessage.Text = JsonConvert.SerializeObject(new
            {
                messageType = "Transformer",
                messageMap = message               
            });
            Producer.Send(textMessage);
        }
    }
}
