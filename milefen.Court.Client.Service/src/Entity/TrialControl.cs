/*
 * Parses a court-opening result: ret is required, and mix_sid is copied only when that property
 * exists.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    class TrialControl
    {
        /// <summary>
        /// 开庭结果
        /// </summary>
        public string Ret
        {
            get;
            set;
        }

        /// <summary>
        /// mix_sid
        /// </summary>
        public string MixSid
        {
            get;
            set;
        }

        /// <summary>
        /// 开庭控制信息实体
        /// </summary>
        /// <param name="obj">开同控制JSON</param>
        /// <param name="tc">开庭控制信息实体</param>
        /// <returns>是否解析正确</returns>
        public static bool TryParse(JObject obj, out TrialControl tc)
        {
            // Created before the try, so tc is never null. If ret is missing, TryParse returns
            // false, and MixSid stays null whenever mix_sid is absent.
            tc = new TrialControl();
            try
            {
                tc.Ret = obj["ret"].Value<string>();

                if (obj.Property("mix_sid") != null && obj.Property("mix_sid").ToString()!="")
                {
                   
                    tc.MixSid = obj["mix_sid"].Value<string>();
                }

                return true;
            }
            catch
            {
                return false;
            }

        }
    }
}
