/*
 * Carries a form-location-change flag over the queue in both directions. Send wraps the message in
 * a {messageType, messageMap} JSON envelope and sends it as a text message through Producer.
 * OnListener reverses this and passes the IsLocationChange value to OnMessageRecieved, handling
 * only the "FormLocationChangeMessage" type.
 */
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using Apache.NMS;

namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// 表单定位发布器
    /// </summary>
    public class FormLocationChangeMessageProcessor : MessageProcesserBase<FormLocationChangeMessage>
    {
        protected override void OnListener(string message)
        {
            // There is no exception handling here, so invalid JSON or a missing messageMap
            // propagates out of OnListener.
            dynamic json = JsonConvert.DeserializeObject(message);
            if(json.messageType == "FormLocationChangeMessage")
            {
                FormLocationChangeMessageProcessor processer = this;
                FormLocationChangeMessage formLocationChangeMessage = new FormLocationChangeMessage();
                // By default Send serializes this property under the same name inside messageMap,
                // so the sending and receiving sides match.
                formLocationChangeMessage.IsLocationChange = json.messageMap.IsLocationChange;

                processer.OnMessageRecieved(formLocationChangeMessage);
            }
        }

        public override void Send(FormLocationChangeMessage message)
        {
            // A null message is not sent and raises no error.
            if(message!=null)
            {
                ITextMessage TextMessage = this.Producer.CreateTextMessage();
                // Example: a message with IsLocationChange true becomes
                // {"messageType":"FormLocationChangeMessage","messageMap":{"IsLocationChange":true,...}}.
                var messageMap = new { messageType = "FormLocationChangeMessage", messageMap = message };
                TextMessage.Text = (JsonConvert.SerializeObject(messageMap));
                this.Producer.Send(TextMessage);
            }
        }
    }
}
