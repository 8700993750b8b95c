using Apache.NMS;
using Newtonsoft.Json;


namespace milefen.Court.Client.Service.MQ
{
    public class TransformStatusMessageProcessor : MessageProcesserBase<bool>
    {
        protected override void OnListener(string message)
        {            
            dynamic d = JsonConvert.DeserializeObject(message);
            // This type string is lower camel case, unlike the other processors, and the match is
            // case-sensitive.
            if (d.messageType == "transformState")
            {              
                // isOpen reaches the bool handler as a dynamic value.
                OnMessageRecieved(d.messageMap.isOpen);
            }
        }

        /// <summary>
        /// There is no null check because a bool always has a value.
        /// </summary>
        public override void Send(bool message)
        {         
            ITextMessage textMessage = Producer.CreateTextMessage();
            textMessage.Text = JsonConvert.SerializeObject(new
            {
                messageType = "transformState",
                messageMap = message
            });
            Producer.Send(textMessage);
        }
    }

}
