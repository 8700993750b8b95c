using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using milefen.Court.Client.Core;
using milefen.Court.Client.Events;
using milefen.Court.Client.Messages;
using milefen.Court.Client.Service;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace milefen.Court.Client.Views
{
    /// <summary>
    /// 模糊搜索: the fuzzy words the server holds for the court and for the hearing's case
    /// (GetFuzzyWords; each {"fuzzyWords": "a,b"}). The case's, edited one a line, are saved with
    /// UpdateFuzzyWords; empty lines are dropped, as the hot-word lists drop empty words.
    /// </summary>
    [POCOViewModel]
    public class FuzzySearchViewModel : ViewModelBase
    {
        private readonly BusinessService busiService = new BusinessService();

        public IEventAggregator EventAggregator { get { return GetService<IEventAggregator>(); } }

        /// <summary>The court's fuzzy words (shown, not edited here).</summary>
        public string[] CourtWords { get; set; } = new string[0];

        /// <summary>The case's fuzzy words, one a line.</summary>
        public string CaseWords { get; set; }

        private static string CaseId => (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo.CaseInfoId;

        public async Task Load()
        {
            try
            {
                var data = (await busiService.GetFuzzyWords(ConfigurationService.CourtId, CaseId))["data"];
                CourtWords = Words((string)data["court"]["fuzzyWords"]);
                CaseWords = string.Join(Environment.NewLine, Words((string)data["case"]["fuzzyWords"]));
                RaisePropertiesChanged(() => CourtWords, () => CaseWords);
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "获取模糊词失败！");
                EventAggregator.Notify(new NotificationMessage { Text = "获取模糊词失败！" });
            }
        }

        public async Task Save()
        {
            try
            {
                await busiService.UpdateFuzzyWords(CaseId, new { fuzzyWords = string.Join(",", Words(CaseWords)) });
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "保存模糊词失败！");
                EventAggregator.Notify(new NotificationMessage { Text = "保存模糊词失败！" });
            }
            await Load();
        }

        private static string[] Words(string text) =>
            (text ?? string.Empty).Split(',', '\r', '\n').Select(word => word.Trim()).Where(word => word.Length > 0).ToArray();
    }
}
