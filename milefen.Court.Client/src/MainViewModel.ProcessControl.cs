/*
 * Handles start, close and restart requests pushed over the websocket link, and answers each one
 * through a reply delegate passed in as the sender. A start request is acted on only when the
 * court state is idle and no trial is loaded. It records the start parameters, queries the case,
 * logs in to create or resume a trial, then queues the main view's setup on the UI dispatcher. If
 * the case query or the login fails, it answers with an error status, sends a false view-load
 * notice and stops. CloseCourt runs the inner close routine on the dispatcher while CourtOpLock is
 * set.
 */
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.XtraRichEdit;
using milefen.Court.Client.Core;
using milefen.Court.Client.Messages;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Abutment;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Enums;
using milefen.Court.Client.Service.State;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using Timer = System.Timers.Timer;

namespace milefen.Court.Client
{
    [POCOViewModel]
    public partial class MainViewModel : DevExpress.Mvvm.ViewModelBase
    {
        #region 处理业务中断消息推送
        /// <summary>
        /// 一键拉起业务控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void ProcessControl(object sender, ProcessControlEventArgs e)
        {
            // The sender is expected to be the reply delegate; every answer to the caller goes
            // through it.
            Action<WsProcessOpRes> replyFunc = sender as Action<WsProcessOpRes>;
            // The callback clears its own captured variable after replying, so every later
            // ProcessControlCallBack?.Invoke in this call does nothing and the caller gets at most
            // one answer.
            Action<OpStatusType, string> ProcessControlCallBack = (status, msg) =>
            {
                replyFunc.Invoke(new WsProcessOpRes(status, msg, new WsProcessControlResEntity(e.ProcessControlType, FormHandle)));
                ProcessControlCallBack = null;
            };
            if (e.ProcessControlType == ProcessControlType.Start)//拉起法院
            {
                // The log entity is filled before the state check, so even a rejected start
                // request tags later server logs with this case.
                Temp_LogEntity.caseName = e.StartMessage.CaseName;
                Temp_LogEntity.soundCardMac = e.StartMessage.CaseData.soundCardMac;
                Temp_LogEntity.conferenceId = e.StartMessage.CaseData.xyId;
                // The serialized start message is compared against lastStartMessage below to tell
                // a repeated request from a new one.
                var tempStartMessage = JsonConvert.SerializeObject(e.StartMessage);
                WriteLogToServer("Debug", "华宇调用拉起接口-拉起参数:" + JsonConvert.SerializeObject(e.StartMessage));
                //变更状态之前校验
                caseName = e.StartMessage.CaseName;
                // A new start proceeds only from an idle state with no current trial; any other
                // combination falls to the duplicate/rejection branch.
                if (courtState.Status == CourtState.Idle && currentTrial == null)
                {
                    //存储新的一次WS拉起参数报文
                    lastStartMessage = tempStartMessage;
                    ConfigurationService.CourtId = e.StartMessage.CaseData.xyId;
                    courtId = ConfigurationService.CourtId;

                    #region 声卡赋值

                    try
                    {
                        if (!string.IsNullOrEmpty(e.StartMessage.CaseData.soundCardMac))
                        {
                            // Separators are stripped, e.g. "AA-BB:CC" becomes "AABBCC"; an empty
                            // or null MAC leaves the previous soundCardMac unchanged.
                            soundCardMac = e.StartMessage.CaseData.soundCardMac.Replace("-", "").Replace(":", "");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.SystemLogger.Error(ex);
                    }

                    #endregion 声卡赋值

                    GetDocumentTitle(ConfigurationService.CourtId);

                    #region 查询案件

                    try
                    {
                        JObject cloudCaseData = await bussinessService.QueryCase(caseName);
                        LogManager.SystemLogger.Info($"一键拉起案件查询结果：{cloudCaseData.ToString()}");
                        // TryParse's result is ignored; if parsing fails, currentCase is used as
                        // is by the dereferences that follow.
                        CaseInfoObject.TryParse(cloudCaseData, out currentCase);

                        // Only a numeric CaseInfoId is copied to the log entity; a non-numeric one
                        // just leaves caseId as it was.
                        if (int.TryParse(currentCase?.CaseInfoId, out int tid))
                        {
                            Temp_LogEntity.caseId = tid;
                        }
                        // The latest trial is the one with the highest CaseNums, e.g. trials
                        // numbered 1, 2 and 3 give 3 as lastTrialSeq.
                        var lastTrial = currentCase.CaseTrialList.OrderByDescending(x => x.CaseNums).FirstOrDefault();
                        if (lastTrial != null)
                        {
                            lastTrialSeq = lastTrial.CaseNums;
                            sessionId = lastTrial.TrialSessionId;
                            // A matching non-empty ktxxid means this start resumes that existing
                            // trial rather than creating a new one; otherwise isNewCourt keeps its
                            // current value.
                            if (!string.IsNullOrEmpty(ktxxid) && lastTrial.KtxxId == ktxxid)
                                isNewCourt = false;
                        }
                        LogManager.SystemLogger.Info($"是否为新建开庭：{isNewCourt}");
                        cloudCaseData = null;
                        lastTrial = null;
                    }
                    catch (RalraTecException ex)
                    {
                        LogManager.SystemLogger.Error(ex, "一键拉起查询案件信息失败！");
                        // The service exception carries its own status and message, which are
                        // passed straight back to the caller.
                        ProcessControlCallBack?.Invoke(ex.status, ex.Message);
                        SendViewLoadCompleted(false);
                        return;
                    }
                    catch (Exception ex)
                    {
                        LogManager.SystemLogger.Error(ex, "一键拉起查询案件信息失败！");
                        // Any other failure is reported as a generic backend-service error with a
                        // fixed message.
                        ProcessControlCallBack?.Invoke(OpStatusType.后台服务异常, "后台服务异常，请联系本院技术人员或将此信息拍照发至‘示例服务中心’公众号");
                        SendViewLoadCompleted(false);
                        return;
                    }

                    #endregion 查询案件

                    #region 新建开庭

                    try
                    {
                        // The options are built before lastTrialSeq is incremented, so Login
                        // receives the old sequence, e.g. 3, while the field becomes 4 for a new
                        // trial.
                        var loginOptions = new
                        {
                            courtId,
                            courtName = ConfigurationService.CourtName,
                            lastTrialSeq,
                            isNewCourt,
                            newTrial = isNewCourt,
                            caseType = string.IsNullOrEmpty(currentCase.CaseInfoId) ? 1 : 2,
                            caseKey = string.IsNullOrEmpty(currentCase.CaseInfoId) ? caseName : currentCase.CaseInfoId,
                            courtCode = ConfigurationService.CourtCode,
                            ktxxid,
                            soundCardMac,
                            token = currentTrial?.Token
                        };
                        if (isNewCourt)
                            lastTrialSeq++;
                        // Login is expected to set currentTrial, which the success block below
                        // reads into the principal and the notes manager.
                        await Login(loginOptions, true);
                    }
                    catch (RalraTecException ex)
                    {
                        LogManager.SystemLogger.Error(ex, "一键拉起新建开庭失败！");
                        ProcessControlCallBack?.Invoke(ex.status, ex.Message);
                        SendViewLoadCompleted(false);
                        return;
                    }
                    catch (Exception ex)
                    {
                        LogManager.SystemLogger.Error(ex, "一键拉起新建开庭失败！");
                        ProcessControlCallBack?.Invoke(OpStatusType.后台服务异常, "后台服务异常，请联系本院技术人员或将此信息拍照发至‘示例服务中心’公众号");
                        SendViewLoadCompleted(false);
                        return;
                    }



                    #endregion 新建开庭

                    #region 拉起开庭成功

                    // The principal carries the trial and the Word application for code that reads
                    // Thread.CurrentPrincipal.
                    Thread.CurrentPrincipal = new LoginPrincipal()
                    {
                        TrialInfo = currentTrial,
                        WordApp = WordApp
                    };
                    trialNotesManager = new TrialNotesManager(currentTrial);
                    // Captured here so that the queued UI work can assign the same principal on
                    // the dispatcher thread.
                    var principal = Thread.CurrentPrincipal;
                    DispatcherService.BeginInvoke(async () =>
                   {
                       // The principal is the setting thread's own: the UI thread, where the views' view models read it, gets it too.
                       Thread.CurrentPrincipal = principal;
                       ShowMainView = true;
                       // Called before Init, so KillProcess runs before the record is set up.
                       KillProcess();
                       RaisePropertiesChanged(() => TrailInfo, () => ShowMainView);
                       // TemplateUrl is set for Init and the record it opens, then cleared,
                       // so later initialisations do not reuse this template.
                       TrialNotesManager.TemplateUrl = e.StartMessage.TemplateUrl;
                       Init();//后台一键拉起开庭
                       // Queued after Init's own dispatcher work, so the completion notice and the
                       // TemplateUrl reset come after the record has opened.
                       DispatcherService.BeginInvoke(new Action(() =>
                       {
                           //通知华宇，初始化完成
                           SendViewLoadCompleted(true);
                           // Cleared after the record is opened, which Init queues on this dispatcher too.
                           TrialNotesManager.TemplateUrl = string.Empty;
                       }));
                       // The OpenCourt app setting decides whether the trial is opened
                       // automatically once the view is set up.
                       bool itemValue = bool.Parse(ConfigurationManager.AppSettings["OpenCourt"]);
                       if (itemValue)
                       {
                           StateBase.MessageType = 0;
                           await OpenCourt();
                       }
                   });

                    //初始化法院码信息
                    if (!ConfigurationService.IsInitCourtId)
                    {
                        // The flag is set before notifying, so the court id message is sent only
                        // while IsInitCourtId is still false.
                        ConfigurationService.IsInitCourtId = true;
                        EventAggregator.Notify(new CourtIdInitMessage { CourtId = courtId });
                    }
                    // Success is answered as soon as the UI work is queued; the caller learns that
                    // the view is ready from the separate view-load notice.
                    ProcessControlCallBack?.Invoke(OpStatusType.成功, "执行成功");
                    #endregion 拉起开庭成功
                }
                else
                {
                    if (courtState.Status == CourtState.Idle)
                    {
                        // An identical repeat of the last start request is answered as already
                        // done, with a success view-load event raised directly.
                        if (lastStartMessage == tempStartMessage)//上一次与现在一致
                        {
                            ProcessControlCallBack?.Invoke(OpStatusType.成功, "执行成功");
                            //通知前端视图加载已经完成
                            ViewLoadCompleted?.Invoke(this, new EventArgs<string>()
                            {
                                Data = JsonConvert.SerializeObject(new
                                {
                                    eventType = "viewLoadStatus",
                                    eventCaption = "窗体加载完成",
                                    eventMessage = "success"
                                })
                            });

                        }
                        else
                        {
                            LogManager.SystemLogger.Error($"已处于拉起状态，请等待窗体加载完成消息");
                            // A different request while a trial is loading still gets a success
                            // status, but its message tells the caller to wait, and the view-load
                            // notice is false.
                            ProcessControlCallBack?.Invoke(OpStatusType.成功, $"已处于拉起状态，请等待窗体加载完成消息");
                            SendViewLoadCompleted(false);
                        }
                    }
                    else
                    {
                        // Any non-idle state rejects the start request and tells the user to
                        // restart the client.
                        LogManager.SystemLogger.Error("抱歉，音字转换处于不可拉起状态，请重启客户端");
                        ProcessControlCallBack?.Invoke(OpStatusType.GuaranteeReject, "抱歉，音字转换处于不可拉起状态，请重启客户端");
                        SendViewLoadCompleted(false);
                    }
                }
            }
            else if (e.ProcessControlType == ProcessControlType.Closed)//退出
            {
                // Only the state change is queued here; the exit itself is driven by whatever
                // observes State.
                DispatcherService.BeginInvoke(() =>
                {
                    State = AppState.ExitQueued;
                    RaisePropertyChanged(() => State);
                });

                // The reply is sent without waiting for the queued state change to run.
                ProcessControlCallBack?.Invoke(OpStatusType.成功, "执行成功");
            }
            else if (e.ProcessControlType == ProcessControlType.Restart)//重启
            {
                // The main view is shown before the Restarting state is raised, so whatever
                // observes State sees the view already visible.
                DispatcherService.BeginInvoke(() =>
                {
                    ShowMainView = true;
                    RaisePropertyChanged(() => ShowMainView);

                    State = AppState.Restarting;
                    RaisePropertyChanged(() => State);
                });

                ProcessControlCallBack?.Invoke(OpStatusType.成功, "执行成功");
            }
            else
            {
                // Any other control type is rejected as not yet available.
                ProcessControlCallBack?.Invoke(OpStatusType.GuaranteeReject, "抱歉，此功能暂未开放");
            }

        }
        #endregion
        #region CloseCourt

        /// <summary>
        /// The optional callback is handed to CloseCourt_Inner; it is also used here to report an
        /// unexpected failure.
        /// </summary>
        private void CloseCourt(Action<OpStatusType, string> callBackAction = null)
        {
            DispatcherService.BeginInvoke(async () =>
            {
                try
                {
                    // CourtOpLock stays set for the whole close, and MessageType is reset to 0
                    // before the inner call, as in the start path before OpenCourt.
                    CourtOpLock = true;
                    ShowMainView = true;
                    RaisePropertyChanged(() => ShowMainView);
                    StateBase.MessageType = 0;
                    await CloseCourt_Inner(callBackAction);
                }
                catch (Exception ex)
                {
                    LogManager.SystemLogger.Error(ex);
                    callBackAction?.Invoke(OpStatusType.GuaranteeReject, "抱歉，您的操作发生了未知错误，请稍后重试");
                }
                // Reached after success and after a caught failure alike, so the lock is always
                // released once the close routine ends.
                CourtOpLock = false;
            });
        }

        #endregion CloseCourt
    }
}
