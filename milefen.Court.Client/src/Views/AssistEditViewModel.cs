/*
 * Looks up the current trial's case by its case number, downloads that case's summary records for
 * the configured court, and appends each returned item to an observable list. The trial is read
 * from the thread's login principal at construction and again on each download. If the principal
 * has no trial, the earlier value is kept.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Local;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;


namespace milefen.Court.Client.Views
{
    [POCOViewModel]
    public class AssistEditViewModel : ViewModelBase
    {
        public AssistEditViewModel()
        {
            currentTrial = (System.Threading.Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo;
            bs = new BusinessService();
            courtId = ConfigurationService.CourtId;
            SummaryUrl = new ObservableCollection<string>();
        }

        private TrialInfoObject currentTrial;
        private BusinessService bs;
        private CaseInfoObject currentCase;
        private string courtId;
        public ObservableCollection<string> SummaryUrl { get; set; }    
 
        public void DownloadFile()
        {
            // This view model is made with the main window, before a hearing is launched: the trial is read when asked for.
            currentTrial = (System.Threading.Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo ?? currentTrial;

            // The async lambda runs as a fire-and-forget Action. DownloadFile returns at once, and
            // failures are only logged.
            Task.Factory.StartNew(new Action(async () =>
            {
                try
                {
                    // A null currentTrial throws here and ends in the catch below.
                    var caseJObject = await bs.QueryCase(currentTrial.CaseNo);
                    if (CaseInfoObject.TryParse(caseJObject, out currentCase))
                    {
                        var result = await DownloadSummaryManager.Download(currentCase, courtId);
                        // Items are appended, not replaced, so repeated calls add to earlier
                        // results.
                        foreach (var item in result)
                        {
                                SummaryUrl.Add(item);
                        }
                        // The event fires only when the case parsed but no records came back.
                        if (result.Count == 0)
                        {
                            NotFindHistoryRecord?.Invoke(this, new EventArgs());
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogManager.SystemLogger.Error(ex, "摘要笔录下载失败！");
                }
            }));
        }

        public event EventHandler<EventArgs> NotFindHistoryRecord;
    }
}
