/*
 * Holds one microphone's id, name, type and state, and raises PropertyChanged when any of them
 * changes so bound views refresh. The static TryParse overloads build instances from Newtonsoft
 * JSON tokens, reading the "micId" and "micName" keys and, in the array forms, an optional
 * "micType". Every parsed microphone starts in the NoMute_NotUse state. Seq and SoundId are not
 * serialized; they are read from dash-separated parts of MicId.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Web;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 麦克风对象
    /// </summary>
    public class Microphone : INotifyPropertyChanged
    {
        private string micId;
        /// <summary>
        /// 麦克风id
        /// </summary>
        [JsonProperty(PropertyName = "micId")]
        public string MicId
        {
            get { return micId; }
            set
            {
                // The event fires only when the value actually changes, so assigning the same id
                // again notifies nobody.
                if (micId != value)
                {
                    micId = value;
                    OnPropertyChanged("Id");

                }
            }
        }
        private string name;
        /// <summary>
        /// 麦克风名称
        /// </summary>
        [JsonProperty(PropertyName = "micName")]
        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;
                    OnPropertyChanged("Name");
                }
            }
        }


        private int type;

        [JsonProperty(PropertyName = "micType")]
        public int Type
        {
            get { return type; }
            set
            {
                if (type != value)
                {
                    type = value;
                    OnPropertyChanged("Type");
                }
            }
        }

        [JsonIgnore]
        public int Seq
        {
            // Takes the third dash-separated part of MicId, so "a-3-7" gives 7. A null MicId,
            // fewer than three parts or a non-numeric part is caught and gives -1.
            get { try { string[] arr = MicId.Split('-'); return int.Parse(arr[2]); } catch { return -1; } }
        }

        [JsonIgnore]
        public int SoundId
        {
            // Takes the second dash-separated part, so "a-3-7" gives 3, with -1 for the same
            // failure cases as Seq.
            get { try { string[] arr = MicId.Split('-'); return int.Parse(arr[1]); } catch { return -1; } }
        }

        private MicrophoneState state;
        /// <summary>
        /// 随便预留字段(目前用作记录麦克风状态)
        /// </summary>
        [JsonIgnore]
        public MicrophoneState State
        {
            get { return state; }
            set
            {
                if (state != value)
                {
                    state = value;
                    OnPropertyChanged("State");
                }
            }
        }

        public Microphone()
        {

        }

        public static bool TryParse(JObject obj, out Microphone mp)
        {
            // The out value is assigned before parsing, so callers get a non-null object even when
            // false is returned. This form reads no "micType", so Type stays 0.
            mp = new Microphone();
            try
            {
                mp.MicId = obj["micId"].Value<string>();
                mp.Name = obj["micName"].Value<string>();
                mp.State = MicrophoneState.NoMute_NotUse;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool TryParse(JArray obj, out IList<Microphone> list)
        {
            // The list is created before the loop, so on failure it keeps the items parsed before
            // the bad element.
            list = new List<Microphone>();
            try
            {
                // The explicit JObject loop variable casts each element, so a non-object element
                // throws and the method returns false.
                foreach (JObject item in obj)
                {
                    Microphone mp = new Microphone();
                    mp.MicId = item["micId"].Value<string>();
                    mp.Name = item["micName"].Value<string>();
                    // A missing or JSON-null "micType" is skipped and leaves Type at its default
                    // of 0.
                    if(item["micType"] != null && item["micType"].Type != JTokenType.Null)
                        mp.Type = item["micType"].Value<int>();
                    mp.State = MicrophoneState.NoMute_NotUse;
                    list.Add(mp);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Same parsing as the IList overload, but the result is an ObservableCollection for direct
        /// binding.
        /// </summary>
        public static bool TryParse(JArray obj, out ObservableCollection<Microphone> list)
        {
            list = new ObservableCollection<Microphone>();
            try
            {
                foreach (JObject item in obj)
                {
                    Microphone mp = new Microphone();
                    mp.MicId = item["micId"].Value<string>();
                    mp.Name = item["micName"].Value<string>();
                    if (item["micType"] != null && item["micType"].Type != JTokenType.Null)
                        mp.Type = item["micType"].Value<int>();
                    mp.State = MicrophoneState.NoMute_NotUse;
                    list.Add(mp);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public Microphone(string id, string Name, string sp)
        {
            this.MicId = id;
            this.Name = Name;
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers the event is null, and the check skips raising it.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
