/*
 * Fetches hot-word results for the current trial case and tells listeners when the attempt ends.
 * GetPatchResultHotWords builds a request from the login principal and configuration, awaits the
 * business service, copies three auto-name fields into hotWordInfo, and raises PatchResultEvt in
 * every path.
 */
using System;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using milefen.Court.Client.Core;
using milefen.Court.Client.Events;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json.Linq;
using System.Threading;

namespace milefen.Court.Client.Views
{
    [POCOViewModel]
    class PatchResultViewModel : ViewModelBase
    {
        private BusinessService businessService;
        private readonly IEventAggregator eventAggregator;
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Keeps its previous value, null at first, when no request is sent, the service returns
        /// null, or the call throws.
        /// </summary>
        public HotWordInfo hotWordInfo { get; set; }
        private string courtId;
        /// <summary>
        /// Null when the thread principal is not a LoginPrincipal, since ?. short-circuits.
        /// </summary>
        public string caseId = string.Empty;
        public PatchResultViewModel()
        {
            eventAggregator = GetService<IEventAggregator>();
            dispatcherService = GetService<IDispatcherService>();
            courtId = ConfigurationService.CourtId;
            caseId = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo.CaseInfoId;
        }
        public event EventHandler PatchResultEvt;
        /// <summary>
        /// Being async void, callers cannot await it; completion is reported only through
        /// PatchResultEvt.
        /// </summary>
        public async void GetPatchResultHotWords()
        {
            try
            {

                // Without a configured court id no request is sent, yet the finally block still
                // raises the event.
                if (!string.IsNullOrEmpty(ConfigurationService.CourtId))
                {
                    businessService = new BusinessService();
                    var temp = new
                    {
                        caseId = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo.CaseInfoId,
                        caseNo = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo.CaseNo,
                        courtNum = ConfigurationService.CourtCode,
                        courtId = ConfigurationService.CourtId,
                    };
                    dynamic hotWord = await businessService.GetHotWordTrialMix(temp);
                    // Members are bound at runtime, so a missing field throws into the catch
                    // below.
                    if (hotWord != null)
                    {
                        hotWordInfo = new HotWordInfo
                        {
                            PersonNameAuto = hotWord.personNameAuto,
                            PlaceNameAuto = hotWord.placeNameAuto,
                            OthersNameAuto = hotWord.othersNameAuto,
                        };
                    }
                }
            }
            catch (Exception ex)
            {

                LogManager.SystemLogger.Error(ex, "获取训练结果热词失败！");
            }
            finally
            {
                // Raised with null event args, including after a logged exception.
                PatchResultEvt?.Invoke(this, null);
            }
        }

    }
}
