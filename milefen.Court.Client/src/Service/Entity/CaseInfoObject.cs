using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// A case as the server gives it (cases/accurate) with its trials; the lower-case members
    /// are the case the client was launched with (App.CaseInfo).
    /// </summary>
    public class CaseInfoObject
    {
        public string CaseInfoId { get; set; }
        public string CaseNo { get; set; }
        public List<TrialInfoObject> CaseTrialList { get; set; } = new List<TrialInfoObject>();

        public string caseid { get; set; }
        public string courtId { get; set; }
        public int caseNums { get; set; }
        public string token { get; set; }
        public string id { get; set; }
        public bool caseType { get; set; }

        /// <summary>
        /// Reads the case (its data may sit under "data"). False when it is not a case; an empty
        /// case (no id) parses, for a case the server does not know yet.
        /// </summary>
        public static bool TryParse(JObject json, out CaseInfoObject caseInfo)
        {
            caseInfo = new CaseInfoObject();
            try
            {
                var data = json?["data"] is JObject inner ? inner : json;
                if (data == null) return false;
                caseInfo.CaseInfoId = (string)data["caseInfoId"];
                caseInfo.CaseNo = (string)data["caseNo"];
                if (data["caseTrialList"] is JArray trials)
                {
                    foreach (var t in trials)
                    {
                        caseInfo.CaseTrialList.Add(new TrialInfoObject
                        {
                            CaseInfoId = caseInfo.CaseInfoId,
                            CaseNo = caseInfo.CaseNo,
                            CaseNums = t["caseNums"]?.Value<int>() ?? 0,
                            TrialSessionId = (string)t["trialSessionId"],
                            KtxxId = (string)t["ktxxId"],
                            CourtId = (string)t["courtId"]
                        });
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>The reply to a case-material upload: the stored documents and the files that failed.</summary>
    public class CasesObject
    {
        public string FailedFiles { get; set; }
        public List<CaseDocment> CaseDomentList { get; set; } = new List<CaseDocment>();

        public static bool TryParse(JObject json, out CasesObject cases)
        {
            cases = new CasesObject();
            try
            {
                var data = json?["data"] ?? json;
                cases.FailedFiles = (string)data?["failedFiles"];
                if (data?["caseDocmentList"] is JArray list)
                    foreach (var item in list)
                        cases.CaseDomentList.Add(new CaseDocment(item));
                return true;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>One chunk of an audio upload (caseInfo/notes/upload).</summary>
    public class Option
    {
        public string caseId { get; set; }
        public string fileData { get; set; }
        public string fileName { get; set; }
        public string filePath { get; set; }
        public long fileSize { get; set; }
        public int type { get; set; }
    }
}
