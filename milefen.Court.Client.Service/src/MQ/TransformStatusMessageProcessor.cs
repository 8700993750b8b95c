/*
 * Carries a single on/off flag over the queue, sending it as messageMap.isOpen under the
 * transformState tag and raising received flags read from the same shape.
 */
using Apache.NMS;
using Newtonsoft.Json;


namespace milefen.Court.Client.Service.MQ
{
    public class TransformStatusMessageProcessor : MessageProcesserBase<bool>
    {
        protected override void OnListener(string message)
        {            
            // With no catch here, invalid JSON, a missing messageMap or an isOpen that cannot be
            // cast to bool throws to the caller.
            dynamic d = JsonConvert.DeserializeObject(message);
            if (d.messageType == "transformState")
            {              
                // isOpen is converted to bool for the handler.
                OnMessageRecieved((bool)d.messageMap.isOpen);
            }
        }

        public override void Send(bool message)
        {         
            ITextMessage textMessage = Producer.CreateTextMessage();
            textMessage.Text = JsonConvert.SerializeObject(new
            {
                messageType = "transformState",
                messageMap = new { isOpen = message }
            });
            Producer.Send(textMessage);
        }
    }

}
