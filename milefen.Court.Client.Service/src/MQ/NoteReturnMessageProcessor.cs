/*
 * Sends and receives NoteInfo as a JSON envelope with messageType "NoteReturn" and a messageMap
 * holding the note's own JSON text; messages of any other type are ignored.
 */
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;

namespace milefen.Court.Client.Service.MQ
{
    public class NoteReturnMessageProcessor : MessageProcesserBase<NoteInfo>
    {
        protected override void OnListener(string message)
        {
            dynamic obj = JsonConvert.DeserializeObject(message);
            if (obj.messageType == "NoteReturn")
            {
                // Send serializes the note twice, so messageMap arrives as a JSON string whose
                // text must be parsed again into NoteInfo.
                var model = JsonConvert.DeserializeObject<NoteInfo>(obj.messageMap.ToString());
                OnMessageRecieved(model);
            }
        }

        public override void Send(NoteInfo message)
        {
            if (message == null)
            {
                // A null note sends nothing.
                return;
            }
            var msg = Producer.CreateTextMessage();
            msg.Text = JsonConvert.SerializeObject(new { messageType = "NoteReturn", messageMap = JsonConvert.SerializeObject(message) });
            Producer.Send(msg);
        }
    }
}
