/*
 * Reads microphone descriptions from JSON tokens into MicInfo objects, compares two mics by value
 * across all four fields, and builds a collection from a JSON array in MicInfos.
 */
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;

namespace milefen.Court.Client.Service.Entity
{
    public class MicInfo
    {
        public MicInfo()
        {
        }
        //构造函数
        public MicInfo(JToken jToken)
        {
            // Each key must be present: indexing a missing key yields null and Value then throws,
            // so the constructor fails instead of leaving a default.
            MicId = jToken["MicId"].Value<string>();
            MicName = jToken["MicName"].Value<string>();
            MicState = jToken["MicState"].Value<int>();
            // The JSON key is "MicLanguage", which fills MicLanguageType.
            MicLanguageType = jToken["MicLanguage"].Value<string>();
        }

        /// <summary>
        /// 麦克Id
        /// </summary>
        public string MicId { get; set; }
        /// <summary>
        /// 麦克名称
        /// </summary>
        public string MicName { get; set; }
        /// <summary>
        /// 麦克转写语种类型
        /// </summary>
        public string MicLanguageType { get; set; }
        /// <summary>
        /// 麦克状态
        /// </summary>
        public int MicState { get; set; }

        #region 重写运算符==和!=

        /// <summary>
        /// Compares all four fields, so a change in state alone makes two mics unequal.
        /// </summary>
        public static bool operator ==(MicInfo mic1, MicInfo mic2)
        {
            // ReferenceEquals is used instead of == so the operator does not call itself; two
            // nulls count as equal, while one null against a mic does not.
            if (ReferenceEquals(mic1, null) || ReferenceEquals(mic2, null))
                return ReferenceEquals(mic1, mic2);
            if (mic1.MicId == mic2.MicId && mic1.MicLanguageType == mic2.MicLanguageType &&  mic1.MicName == mic2.MicName && mic1.MicState == mic2.MicState)
                return true;
            else
                return false;
        }

        public static bool operator !=(MicInfo mic1, MicInfo mic2)
        {
            // Mirrors == with every result negated, so the two operators always disagree.
            if (ReferenceEquals(mic1, null) || ReferenceEquals(mic2, null))
                return !ReferenceEquals(mic1, mic2);
            if (mic1.MicId == mic2.MicId && mic1.MicLanguageType == mic2.MicLanguageType && mic1.MicName == mic2.MicName && mic1.MicState == mic2.MicState)
                return false;
            else
                return true;
        }

        #endregion
    }

    public class MicInfos
    {
        public Collection<MicInfo> MicInfo_Collection { get; set; }

        /// <summary>
        /// Builds one MicInfo per array element. Any bad element throws and no collection is
        /// returned.
        /// </summary>
        public MicInfos(JArray jArray)
        {
            // In a freshly constructed object the collection is still null here, so this always
            // creates it before filling.
            if (MicInfo_Collection == null)
                MicInfo_Collection = new System.Collections.ObjectModel.Collection<MicInfo>();
            foreach (var jToken in jArray)
            {
                MicInfo_Collection.Add(new MicInfo(jToken));
            }
        }
    }
}
