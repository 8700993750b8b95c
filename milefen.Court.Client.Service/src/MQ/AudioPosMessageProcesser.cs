/*
 * Carries audio position updates over the message queue as JSON text: Send wraps the message under
 * an AudioPosMessage type tag, and OnListener accepts only that tag and rebuilds the message.
 */
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;

namespace milefen.Court.Client.Service.MQ
{
    public class AudioPosMessageProcesser : MessageProcesserBase<AudioPosMessage>
    {
        public override void Send(AudioPosMessage message)
        {
            if (message == null) return;
            var o = Producer.CreateTextMessage();
            o.Text = JsonConvert.SerializeObject(new { messageType = "AudioPosMessage", messageMap = message });
            Producer.Send(o);
        }

        protected override void OnListener(string message)
        {
            dynamic o = JsonConvert.DeserializeObject(message);
            // Text with any other messageType is ignored; only AudioPosition is copied back, cast
            // to int.
            if (o.messageType == "AudioPosMessage")
            {
                AudioPosMessage messageResult = new AudioPosMessage()
                {
                    AudioPosition = (int)(o.messageMap.AudioPosition),
                };
                OnMessageRecieved(messageResult);
            }
        }
    }
}
