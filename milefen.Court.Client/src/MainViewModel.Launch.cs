/*
 * Starts a trial for the current case through the business service in one step and records the
 * resulting trial state. If the service reports the case is already in trial and isFirst is true,
 * the other trial is ended through EndTrial and Login is re-run with the same options; otherwise
 * an exception is thrown. On success, currentTrial is built, note and audio URLs are filled from
 * stored notes, or stored notes are cleared for a new trial, and currentTrial is saved. Failures
 * are logged and rethrown.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

namespace milefen.Court.Client
{
    /// <summary>
    /// <para>
    /// 主ViewModel
    /// </para>
    /// 2016-09-12 重构再造
    /// </summary>
    public partial class MainViewModel : ViewModelBase
    {
        #region 一键拉起 调用方法
        /// <summary>
        /// The code reads options.newTrial as a boolean and passes options unchanged to
        /// BeginCasesTrial and Login.
        /// </summary>
        private async Task OnekeyPullUpHandler(dynamic options)
        {
            try
            {
                dynamic result = await (Task<JObject>)bussinessService.BeginCasesTrial(options);
                LogManager.SystemLogger.Info(string.Format("一键拉起新建开庭结果：{0}", result));
                if (result.status == 1)// 开庭失败，开庭失败processMsg包含内容有：（1，案件已关联过开庭笔录。2，案件已经开庭，SessionId已存在）
                {
                    // With isFirst false, no attempt is made to end the existing trial; the
                    // failure surfaces as CaseTrialExisted.
                    if (!isFirst)
                    {
                        LogManager.SystemLogger.Error("当前案件已处于开庭状态，尝试重新开庭失败，请联系本院技术人员");
                        throw new RalraTecException("当前案件已处于开庭状态，尝试重新开庭失败，请联系本院技术人员", OpStatusType.CaseTrialExisted, null);
                    }
                    
                    //如果是开庭失败，需要先结束庭审，再重新开庭
                    LogManager.SystemLogger.Info("一键拉起：此案件已在其他设备开庭，准备开始结束当前审理！");

                    #region  结束原来的审理
                    // courtSeq is fixed at 0, and token and caseNums use null-conditional access,
                    // so they are null when no trial is currently held.
                    var data = new
                    {
                        caseInfoId = result.caseInfoId.ToString(),
                        courtId = courtId,
                        courtName = ConfigurationService.CourtName,
                        courtSeq = 0,
                        courtCode = ConfigurationService.CourtCode,
                        token = currentTrial?.Token,
                        soundCardMac = soundCardMac,
                        caseNums = currentTrial?.CaseNums
                    };
                    string endTrialResult = await bussinessService.EndTrial(data);
                    LogManager.SystemLogger.Info("一键拉起：此案件已在其他设备开庭，结束当前审理，EndTrial（）接口调用结果:" + endTrialResult);

                    #endregion

                    // WaitAll blocks until Login finishes, and the method then returns without
                    // building or saving currentTrial; a Login failure arrives wrapped in an
                    // AggregateException and reaches the outer catch.
                    Task.WaitAll(Login(options, false));
                    return;
                }
                else
                {
                    // 开庭成功处理
                    currentTrial = new TrialInfoObject
                    {
                        CaseInfoId = result.caseInfoId,
                        CaseNo = string.IsNullOrEmpty(currentCase.CaseNo) ? caseName : currentCase.CaseNo,
                        CaseNums = lastTrialSeq,
                        TrialCode = result.trialCode
                    };
                }
                try
                {
                    // Stored notes are only loaded when the case has earlier trials and the caller
                    // did not request a new trial.
                    if (currentCase.CaseTrialList.Count > 0 && !options.newTrial)
                    {
                        // Audio is taken from the first earlier trial that has a session id, while
                        // summary and transcript are looked up for currentTrial.
                        var lastCaseTrial = currentCase.CaseTrialList.Where(x => x.TrialSessionId != null).FirstOrDefault();
                        // 本地开庭笔录 获取成功后 填充相应的数据
                        var notes = await TrialNotesManager.GetNote(ConfigurationService.CourtId, TrialNotesType.Summary, currentTrial);
                        var notes2 = await TrialNotesManager.GetNote(ConfigurationService.CourtId, TrialNotesType.Transform, currentTrial);

                        if (notes != null)
                        {
                            // Item1 of the returned tuple is used as the URL; Item2 is used as the
                            // audio size below.
                            currentTrial.SummaryUrl = notes.Item1;
                        }
                        if (notes2 != null)
                        {
                            currentTrial.TransformUrl = notes2.Item1;
                        }
                        if (lastCaseTrial != null)
                        {
                            var notes3 = await TrialNotesManager.GetNote(ConfigurationService.CourtId, null, lastCaseTrial);

                            if (notes3 != null)
                            {
                                // AudioSize and LastAudioSize both start from the same stored
                                // size.
                                currentTrial.AudioUrl = notes3.Item1;
                                currentTrial.AudioSize = notes3.Item2;
                                currentTrial.LastAudioSize = notes3.Item2;
                            }
                        }
                        // The session id is only copied in this branch, so a new trial keeps
                        // TrialSessionId unset here.
                        currentTrial.TrialSessionId = sessionId;
                    }
                    // A new trial discards any stored summary and transcript notes for
                    // currentTrial.
                    if (options.newTrial)
                    {
                        TrialNotesManager.Clear(TrialNotesType.Summary, currentTrial);
                        TrialNotesManager.Clear(TrialNotesType.Transform, currentTrial);
                    }
                }
                catch (Exception ex)
                {
                    // The note-specific log is written before rethrowing, so the outer catch logs
                    // the same exception a second time.
                    LogManager.SystemLogger.Error(ex, "一键拉起：音频笔录url获取处理失败！GetNote()->QueryNotes（）");
                    throw;
                }
                // Reached only on the success path, after the notes have been handled.
                ExceptionProcesser.Save(currentTrial);
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "一键拉起：BeginCasesTrial（）接口调用失败！");
                throw;
            }
        }
        #endregion

    }
}
