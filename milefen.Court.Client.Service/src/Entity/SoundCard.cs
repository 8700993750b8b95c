/*
 * Sound-card record whose four string fields TryParse reads from JSON, returning false if any key
 * is missing.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    internal class SoundCard
    {
        /// <summary>
        /// 声卡Id
        /// </summary>
        public string Id
        {
            get;
            set;
        }

        /// <summary>
        /// 法院Id
        /// </summary>
        public string CourtId
        {
            get;
            set;
        }

        public string SoundId
        {
            get;
            set;
        }

        public string SoundCardUrl
        {
            get;
            set;
        }

        /// <summary>
        /// 声卡信息
        /// </summary>
        /// <param name="obj">声卡信息</param>
        /// <param name="sc">声卡实体</param>
        /// <returns>设置声卡信息结果</returns>
        public static bool TryParse(JObject obj,out SoundCard sc)
        {
            // Created before the try, so sc is never null. The fields are read in order, so if
            // soundId is missing, Id and CourtId are filled while SoundId and SoundCardUrl stay
            // null.
            sc = new SoundCard();
            try
            {
                sc.Id = obj["id"].Value<string>();
                sc.CourtId = obj["courtId"].Value<string>();
                sc.SoundId = obj["soundId"].Value<string>();
                sc.SoundCardUrl = obj["soundCardUrl"].Value<string>();
                return true;
            }
            catch
            {
                return false;
            }
        }

    }
}
