/*
 * Holds a signing request's topic, meeting and court ids and the list of signer ids. The extended
 * properties (current user, account name, court code and the two URLs) are never read by TryParse
 * and stay null after it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    public class SignatureMessage
    {
        /// <summary>
        /// 案件Id
        /// </summary>
        public string TopicId { get; set; }
        
        /// <summary>
        /// 庭审Id
        /// </summary>
        public string MeetingId { get; set; }

        /// <summary>
        /// 法院Id
        /// </summary>
        public string CourtId { get; set; }

        /// <summary>
        /// 签名人Id列表
        /// </summary>
        public List<string> SendUserIds { get; set; }
        #region 扩展属性
        /// <summary>
        /// 当前签名人UserId
        /// </summary>
        public string CurrentUserId { get; set; }
        /// <summary>
        /// 当前签名人姓名
        /// </summary>
        public string AccountName { get; set; }
        /// <summary>
        /// 法院Code
        /// </summary>
        public string CourtCode { get; set; }
        /// <summary>
        /// 指令文件url
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// ServerUrl
        /// </summary>
        public string ServerUrl { get; set; }
        #endregion
        public SignatureMessage()
        {
            // Created here so the list is non-null even when TryParse fails before the split.
            SendUserIds = new List<string>();
        }
        public static bool TryParse(JObject obj, out SignatureMessage sinatureMessage)
        {
            sinatureMessage = new SignatureMessage();
            try
            {
                sinatureMessage.TopicId = obj["topicId"].Value<string>();
                sinatureMessage.MeetingId = obj["meetingId"].Value<string>();
                sinatureMessage.CourtId = obj["courtId"].Value<string>();
                // sendUserIds arrives as one comma-separated string. "u1,,u2," splits into u1,
                // empty, u2 and empty, and only u1 and u2 are kept. Entries are not trimmed, so
                // "u1, u2" yields " u2" with a leading space. A missing key, or a null value that
                // makes Split throw, returns false.
                string sendUserIds = obj["sendUserIds"].Value<string>();
                string []str= sendUserIds.Split(new char[] { ',' });
                foreach(string id in str)
                {
                    if (!string.IsNullOrEmpty(id))
                        sinatureMessage.SendUserIds.Add(id);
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
