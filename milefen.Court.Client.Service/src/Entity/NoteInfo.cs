/*
 * Defines two JSON shapes: a note request carrying only a clientTag, and a note with its text and
 * clientTag. Each property wraps a private field and maps to its camelCase key through
 * JsonProperty.
 */
using Newtonsoft.Json;

namespace milefen.Court.Client.Service.Entity
{
    public class RequestNoteInfo
    {
        private string _clientTag;

        [JsonProperty("clientTag")]
        public string ClientTag
        {
            get { return _clientTag; }
            set { _clientTag = value; }
        }
    }
    public class NoteInfo
    {
        private string _noteText;

        [JsonProperty("noteText")]
        public string NoteText
        {
            get { return _noteText; }
            set { _noteText = value; }
        }

        private string _clientTag;

        [JsonProperty("clientTag")]
        public string ClientTag
        {
            get { return _clientTag; }
            set { _clientTag = value; }
        }
    }
}
