/*
 * Carries one recognized speech segment parsed from JSON: court id, line id, text, begin and end
 * times, a pgs flag and an optional uk id. TryParse reports through its return value instead of
 * throwing, and sp is never null afterwards.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    public class SpeakMessage
    {
        public SpeakMessage()
        {

        }

        public static bool TryParse(JObject json, out SpeakMessage sp)
        {
            
            sp = new SpeakMessage();
            try
            {
                // JObject.Value<T>(key) returns the type's default for a missing key, so a missing
                // courtId gives null and a missing beginTime gives 0 rather than a failure. Only a
                // value that cannot be converted, such as non-numeric beginTime text, reaches the
                // catch.
                sp.CoutId = json.Value<string>("courtId");
                sp.MicroId = json.Value<string>("lineId");
                sp.Text = json.Value<string>("text");
                sp.BeginTime = json.Value<int>("beginTime");
                sp.EndTime = json.Value<int>("endTime");
                // Value<int> would give 0 for an absent key, so this explicit check is what makes
                // an absent pgs default to 1.
                if (json["pgs"]==null)
                {
                    sp.Pgs = 1;
                }
                else
                {
                    sp.Pgs = json.Value<int>("pgs");
                }
                
                // Uk stays null when the message has no uk key.
                if (json["uk"]!=null)
                {
                    sp.Uk = json.Value<string>("uk");
                }
                return true;
            }
            catch
            {
                return false;  
            }

        }

        /// <summary>
        /// 法院ID
        /// </summary>
        public string CoutId
        {
            get;
            set;
        }

        /// <summary>
        /// 设备ID
        /// </summary>
        public string MicroId
        {
            get;
            set;
        }

        /// <summary>
        /// 法言
        /// </summary>
        public string Text
        {
            get;
            set;
        }

        /// <summary>
        /// 语音起始位置
        /// </summary>
        public int BeginTime
        {
            get;
            set;
        }

        /// <summary>
        /// 语音结束位置
        /// </summary>
        public int EndTime
        {
            get;
            set;
        }

        /// <summary>
        /// 转写IAT返回的flag
        /// </summary>
        public int Pgs
        {
            get;
            set;
        }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string MicroName
        {
            // TryParse never sets this, so a freshly parsed message has it null.
            get;
            set;
        }

        /// <summary>
        /// 转写ID
        /// </summary>
        public string Uk
        {
            get;
            set;
        }
    }
}
