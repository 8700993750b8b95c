/*
 * Holds information about one trial session: case identifiers, a case count, URLs, audio sizes and
 * access data. The JToken constructor fills only CaseInfoId, CaseNo, CaseNums, NotesCreateTime,
 * TrialSessionId and KtxxId. The URL, size, code, token, CaseType and CourtId properties keep
 * their defaults until something sets them. A missing key among the six makes the constructor
 * throw.
 */
using Newtonsoft.Json.Linq;
using System;

namespace milefen.Court.Client.Service.Entity
{
    public class TrialInfoObject
    {
        /// <summary>
        /// Leaves every property at its default: null strings, 0 for the sizes and CaseNums, and
        /// false for CaseType.
        /// </summary>
        public TrialInfoObject()
        {

        }

        public TrialInfoObject(JToken jToken)
        {
            CaseInfoId = jToken["caseInfoId"].Value<string>();
            CaseNo = jToken["caseNo"].Value<string>();
            // Converted to Int32, so a value that cannot be read as an integer throws from the
            // constructor.
            CaseNums = jToken["caseNums"].Value<Int32>();
            NotesCreateTime = jToken["notesCreateTime"].Value<string>();
            TrialSessionId = jToken["trialSessionId"].Value<string>();
            KtxxId= jToken["ktxxId"].Value<string>();

            // The text "null" in any letter case, such as "NULL" or "Null", becomes a real null.
            // Callers can then test TrialSessionId == null instead of comparing strings.
            if (string.Equals(TrialSessionId, "null", StringComparison.CurrentCultureIgnoreCase))
            {
                TrialSessionId = null;
            }
        }

        /// <summary>
        /// 案件基本信息ID
        /// </summary>
        public string CaseInfoId
        {
            get;
            set;
        }

        /// <summary>
        /// 案件流水号
        /// </summary>
        public string CaseNo
        {
            get;
            set;
        }

        /// <summary>
        /// 案件人数
        /// </summary>
        public int CaseNums
        {
            get;
            set;
        }

        /// <summary>
        /// 笔录生成时间
        /// </summary>
        public string NotesCreateTime
        {
            get;
            set;
        }

        /// <summary>
        /// 庭审过程流水号
        /// </summary>
        public string TrialSessionId
        {
            get;
            set;
        }

        /// <summary>
        /// 录音URL
        /// </summary>
        public string AudioUrl
        {
            get;
            set;
        }

        /// <summary>
        /// 摘要URL
        /// </summary>
        public string SummaryUrl
        {
            get;
            set;
        }

        /// <summary>
        /// 转写URL
        /// </summary>
        public string TransformUrl
        {
            get;
            set;
        }

        /// <summary>
        /// 音频文件大小
        /// </summary>
        public int AudioSize
        {
            get;
            set;
        }

        /// <summary>
        /// 最后一次音频大小
        /// </summary>
        public int LastAudioSize
        {
            // Kept separate from AudioSize, so the two sizes can be compared.
            get;
            set;
        }

        /// <summary>
        /// 配置的法院代码
        /// </summary>
        public string TrialCode
        {
            get; set;
        }

        /// <summary>
        /// 权限码
        /// </summary>
        public string Token
        {
            get;
            set;
        }

        public bool CaseType { get; set; }

        /// <summary>
        /// 法庭ID
        /// </summary>
        public string CourtId { get; set; }

        /// <summary>
        /// 开庭表的的id
        /// </summary>
        public string KtxxId { get; set; }
    }
}
