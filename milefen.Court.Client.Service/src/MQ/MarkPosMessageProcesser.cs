/*
 * Carries mark-position messages over the queue as JSON text. Send wraps a message in an envelope
 * tagged "MarkPosMessage" with its fields under messageMap, and OnListener reads that envelope
 * back and hands a rebuilt message to OnMessageRecieved.
 */
using Apache.NMS;

using milefen.Court.Client.Service.Entity;

using Newtonsoft.Json;

namespace milefen.Court.Client.Service.MQ {
    public class MarkPosMessageProcesser : MessageProcesserBase<MarkPosMessage> {
        public override void Send(MarkPosMessage message) {
            // A null message sends nothing.
            if ( message == null ) {
                return;
            }
            var msg = Producer.CreateTextMessage();
            msg.Text = JsonConvert.SerializeObject(new { messageType = "MarkPosMessage", messageMap = message });
            Producer.Send(msg);
        }
        protected override void OnListener(string message) {
            dynamic data = JsonConvert.DeserializeObject(message);
            // Envelopes with any other tag are dropped; only MarkPosition and OpType are copied.
            if ( data.messageType == "MarkPosMessage" ) {
                var type = this;
                var message1 = new MarkPosMessage() {
                    MarkPosition = data.messageMap.MarkPosition,
                    OpType = data.messageMap.OpType
                };
                type.OnMessageRecieved(message1);
            }
        }
    }
}
