using System.Collections.Generic;
using System.Threading.Tasks;
using milefen.Court.Client.Service.Entity;

namespace milefen.Court.Client.Service.Local
{
    /// <summary>The summary records the server keeps for the earlier trials of a case.</summary>
    public static class DownloadSummaryManager
    {
        /// <summary>The record URLs, one per trial that has one, oldest trial first.</summary>
        public static async Task<List<string>> Download(CaseInfoObject caseInfo, string courtId)
        {
            var urls = new List<string>();
            foreach (var trial in caseInfo.CaseTrialList)
            {
                var note = await TrialNotesManager.GetNote(courtId, TrialNotesType.Summary, trial);
                if (note != null)
                    urls.Add(note.Item1);
            }
            return urls;
        }
    }

    /// <summary>Who uses this client: the court's account, with the current session token.</summary>
    public class UserLoginInfo
    {
        public string UserName { get; set; }
        public string Token { get; set; }
    }

    public static class UserLoginInfoManager
    {
        public static UserLoginInfo GetUserLoginInfo()
        {
            return new UserLoginInfo
            {
                UserName = ConfigurationService.CourtName,
                Token = DataCenter.Instance.CurrentToken
            };
        }
    }

    /// <summary>The type of the current trial (the caseType of its login: 1 by case name, 2 by case id).</summary>
    public class TrialTypeManager
    {
        public static TrialTypeManager Current { get; } = new TrialTypeManager();

        public int TrialType { get; set; }
    }
}
