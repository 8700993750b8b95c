/*
 * Carries note requests over the queue as JSON envelopes tagged NoteRequest, with the request
 * itself stored under messageMap as an embedded JSON string.
 */
using Newtonsoft.Json;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;

namespace milefen.Court.Client.Service.MQ
{
	public class NoteRequestMessageProcessor : MessageProcesserBase<RequestNoteInfo>
	{
		protected override void OnListener(string message)
		{
            // Parse errors are not caught here and propagate to the caller.
            dynamic t = JsonConvert.DeserializeObject(message);
            if (t.messageType == "NoteRequest")
            {
                // ToString yields the embedded JSON text, which is then deserialized into a
                // RequestNoteInfo.
                var note = JsonConvert.DeserializeObject<RequestNoteInfo>(t.messageMap.ToString());
                this.OnMessageRecieved(note);
            }
		}

		public override void Send(RequestNoteInfo message)
		{
			if (message == null)
			{
				return;
			}
			var textMessage = this.Producer.CreateTextMessage();
			textMessage.Text = JsonConvert.SerializeObject(new
			{
			    messageType = "NoteRequest",
			    messageMap = JsonConvert.SerializeObject(message)
			});
			this.Producer.Send(textMessage);
		}
	}
}
