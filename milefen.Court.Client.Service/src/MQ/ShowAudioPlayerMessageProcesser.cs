/*
 * Carries audio-player display messages over the queue as JSON text. Send wraps a message in an
 * envelope tagged "ShowAudioPlayerMessage" with its fields under messageMap, and OnListener reads
 * that envelope back and hands a rebuilt message to OnMessageRecieved.
 */
using Apache.NMS;

using milefen.Court.Client.Service.Entity;

using Newtonsoft.Json;

namespace milefen.Court.Client.Service.MQ {
    public class ShowAudioPlayerMessageProcesser : MessageProcesserBase<ShowAudioPlayerMessage> {
        public override void Send(ShowAudioPlayerMessage message) {
            // A null message sends nothing.
            if ( message == null ) {
                return;
            }
            var msg = Producer.CreateTextMessage();
            msg.Text = JsonConvert.SerializeObject(new { messageType = "ShowAudioPlayerMessage", messageMap = message });
            Producer.Send(msg);
        }
        protected override void OnListener(string message) {
            dynamic data = JsonConvert.DeserializeObject(message);
            // Envelopes with any other tag are dropped; only visibility, URL and size are copied
            // from messageMap.
            if ( data.messageType == "ShowAudioPlayerMessage" ) {
                var type = this;
                var message1 = new ShowAudioPlayerMessage() {
                    IsAudioVisible = data.messageMap.IsAudioVisible,
                    AudioUrl = data.messageMap.AudioUrl,
                    AudioSize = data.messageMap.AudioSize
                };
                type.OnMessageRecieved(message1);
            }
        }
    }
}
