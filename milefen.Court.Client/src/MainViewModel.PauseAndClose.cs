/*
 * Adjourns and closes a court trial session for the main view model. Each public method calls an
 * _Inner variant with a null callback; the inner variants report a status and message through an
 * optional callback. Both inner methods record the operation, check the court state, show a wait
 * form and stop streaming transcription. They then call the business service, fetch the trial
 * audio, advance courtState and notify listeners. Last, they start a background document upload
 * and announce the result by voice. Service failures go to ProcessErrorMessageText and the
 * callback and are not rethrown.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Utils;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using milefen.Court.Client.Core;
using milefen.Court.Client.Infrastructure.Notify;
using milefen.Court.Client.Messages;
using milefen.Court.Client.Office;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Enums;
using milefen.Court.Client.Service.Local;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;


namespace milefen.Court.Client
{
    /// <summary>
    /// 主页面ViewModel实例
    /// </summary>
    public partial class MainViewModel : ViewModelBase
    {

        #region 暂停/继续庭审

        /// <summary>
        /// 休庭
        /// </summary>
        public async Task PauseCourt()
        {
            // Passing null means no status is reported back, but errors are still shown through
            // ProcessErrorMessageText.
            await PauseCourt_Inner(null);
        }

        /// <summary>
        /// 休庭
        /// </summary>
        public async Task PauseCourt_Inner(Action<OpStatusType, string> callBack)
        {
            // Recorded before the state check, so an attempt in a state that cannot pause is still
            // counted as an operation.
            DataBuryingManager.AddOperationData(milefen.Court.Client.Service.Enums.OperationType.PauseCourt, milefen.Court.Client.Service.Enums.OperationArea.ServiceArea);
            // If neither condition holds, the method returns without showing anything and without
            // invoking callBack.
            if (this.courtState.CanPause || this.courtState.Status == CourtState.Sleep) //暂停和待机状态都可以休庭
            {
                try
                {
                    this.ShowOrCloseWaitForm(true);

                    //停止流式转写 
                    StopTransform();

                    // Built once and reused as the payload for every service call below.
                    var param = new
                    {
                        appId = appId,
                        caseInfoId = currentTrial.CaseInfoId,
                        courtId = courtId,
                        caseNo = currentTrial.CaseNo,
                        courtCode = courtCode,
                        trialSessionId = currentTrial.TrialSessionId,
                        sid = sid,
                        mac = soundCardMac,
                        caseNums = currentTrial.CaseNums
                    };

                    //如果当前是待机状态
                    if (courtState.Status == CourtState.Sleep)
                    {
                        // An empty sid is treated as no session yet, so from Sleep the trial is
                        // opened with BeginTrialMix before it is suspended. Otherwise the existing
                        // session is recovered.
                        if (string.IsNullOrEmpty(sid)) //开庭
                        {
                            // The result is dynamic, so a missing result.sid field fails only at
                            // runtime, and the general catch below handles it.
                            dynamic openResult = await this.bussinessService.BeginTrialMix(param);
                            sid = openResult.result.sid;
                            // The deputySid from the open result replaces the trial session id
                            // held in currentTrial.
                            currentTrial.TrialSessionId = openResult.result.deputySid;
                        }
                        else
                        {
                            dynamic recoveryResult = await this.bussinessService.RecoveryTrialMixAsync(param);  //恢复庭审
                            sid = recoveryResult.result.sid;
                        }
                    }

                    // Runs both for a state that can pause and for Sleep, after any open or
                    // recovery above.
                    await this.bussinessService.SuspendTrialMix(param);//休庭

                    // Audio problems here are only logged and do not prevent the change to the
                    // paused state.
                    try
                    {
                        //请求合成音频
                        var note = await TrialNotesManager.GetNote(this.courtId, null, this.currentTrial);
                        // GetNote yields the audio URL in Item1 and the duration in Item2. A null
                        // result is turned into an exception so that the catch below logs it.
                        if (note != null)
                        {
                            currentTrial.AudioUrl = note.Item1;
                            this.EventAggregator.Notify(new PlayAudioMessage() { Url = currentTrial.AudioUrl, Duration = note.Item2, IsOpen = true });
                        }
                        else
                        {
                            throw new Exception("音频文件为空");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.SystemLogger.Error(ex);
                    }

                    // Pause returns the new state, which must be assigned back. This line is
                    // reached only if SuspendTrialMix did not throw.
                    courtState = this.courtState.Pause();

                    this.OnCourtStateChanged();

                    //将页面置为保存状态，表示保存成功
                    this.EventAggregator.Notify(new SaveFileMessage());

                    //上传文档
                    Task.Factory.StartNew(SendFilesUrl);

                    //语音播报
                    this.ProcessMessageText("现在休庭");

                    // Success is reported only after the state change and announcements have been
                    // issued.
                    callBack?.Invoke(Service.Enums.OpStatusType.成功, "休庭成功");
                }
                catch (RalraTecException icex)
                {
                    this.ProcessErrorMessageText(icex.Message, icex);
                    // RalraTecException carries its own status, which is passed to the caller
                    // unchanged.
                    callBack?.Invoke(icex.status, icex.Message);
                    // The finally block still runs after this return and closes the wait form.
                    return;
                }
                catch (Exception ex)
                {
                    //发生错误
                    this.ProcessErrorMessageText("休庭失败", ex);

                    // Any unexpected error is reported with AuthError status, whatever its actual
                    // cause.
                    callBack?.Invoke(Service.Enums.OpStatusType.AuthError, "系统出现未知异常，请联系本院技术人员或将此信息拍照发至‘星河服务台’公众号");
                }
                finally
                {
                    // Closes the wait form opened at the start of the try, on success and on every
                    // error path.
                    this.ShowOrCloseWaitForm(false);
                }
            }
        }
        #endregion
        #region 结束庭审
        /// <summary>
        /// 结束庭审
        /// </summary>
        public async Task CloseCourt()
        {
            // With a null callback, outcomes are visible only through the UI messages.
            await CloseCourt_Inner(null);
        }

        /// <summary>
        /// 结束庭审
        /// </summary>
        public async Task CloseCourt_Inner(Action<OpStatusType, string> callBack)
        {
            // Recorded before the confirmation prompt, so a cancelled close is also counted.
            DataBuryingManager.AddOperationData(milefen.Court.Client.Service.Enums.OperationType.CloseCourt, milefen.Court.Client.Service.Enums.OperationArea.ServiceArea);
            // Unlike pausing, only CanClose is checked; any other state returns without a
            // callback.
            if (this.courtState.CanClose)
            {
                // The prompt is skipped when the executable path contains the host name. Answering
                // No returns before the wait form is shown.
                if ((System.Windows.Forms.Application.ExecutablePath.Contains("milefen.Court.Client.Host") == false) && (Infrastructure.Notify.MessageBoxService.ShowMessage("是否结束本次庭审？", System.Windows.Forms.MessageBoxButtons.YesNo) == DialogResult.No))
                    return;

                try
                {
                    this.ShowOrCloseWaitForm(true);

                    //上传打点信息
                    GetPartternTime();

                    //停止流式转写 
                    StopTransform();

                    // wordCountMessage is filled by whichever subscriber handles the message. Its Count is read
                    // below for logging and for wordCount, which assumes the handling happens
                    // synchronously during Notify.
                    wordCountMessage = new GetWordCharacterCountMessage();
                    EventAggregator.Notify<GetWordCharacterCountMessage>(wordCountMessage);
                    // The current notes are exported to a temp file, which UploadNotes sends below
                    // together with the transform file.
                    var tempFile = this.trialNotesManager.GetTempFile();
                    Export(System.IO.Path.GetFullPath(tempFile));
                    try
                    {
                        LogManager.SystemLogger.Info($"闭庭上传笔录字数：{wordCountMessage?.Count}");
                        // Task.WaitAll on a single started task blocks this thread until it ends,
                        // so the two uploads run one after another and before UploadNotes.
                        Task.WaitAll(Task.Factory.StartNew(() => DataBuryingManager.UploadUserOperation(this.currentTrial.CaseNo, this.currentTrial.CaseNums)));
                        Task.WaitAll(Task.Factory.StartNew(() => DataBuryingManager.UploadPartternTime(this.currentTrial.CaseNo, this.currentTrial.CaseNums, learningTime, skilledTime)));
                        // A failure in any of these uploads is reported but does not stop the
                        // trial from being ended below.
                        await UploadNotes(tempFile, trialNotesManager.TransformFilePath, wordCountMessage, true);
                    }
                    catch (Exception ex)
                    {
                        this.ProcessErrorMessageText("笔录上传失败！", ex);
                    }

                    // wordCount reuses the count gathered before export. wordCountMessage was just
                    // assigned, so reading Count directly does not hit null.
                    var param = new
                    {
                        appId = appId,
                        caseInfoId = this.currentTrial.CaseInfoId,
                        courtId = courtId,
                        caseNo = currentTrial.CaseNo,
                        courtCode = courtCode,
                        trialSessionId = currentTrial.TrialSessionId,
                        sid = sid,
                        wordCount = wordCountMessage.Count,
                        mac = soundCardMac,
                        caseNums = currentTrial.CaseNums
                    };

                    //关庭
                    await this.bussinessService.EndTrialMixAsync(param);

                    try
                    {
                        // Unlike pausing, a null note is ignored here, and audio errors are shown
                        // to the user instead of only logged.
                        var note = await TrialNotesManager.GetNote(this.courtId, null, this.currentTrial);
                        if (note != null)
                        {
                            currentTrial.AudioUrl = note.Item1;
                            this.EventAggregator.Notify(new PlayAudioMessage() { Url = currentTrial.AudioUrl, Duration = note.Item2, IsOpen = true });
                        }

                    }
                    catch (Exception ex)
                    {
                        this.ProcessErrorMessageText("音频获取失败！", ex);
                    }

                    // The state moves to closed only after EndTrialMixAsync has returned without
                    // throwing.
                    courtState = courtState.Close();

                    this.OnCourtStateChanged();

                    //上传文档
                    Task.Factory.StartNew(SendFilesUrl);

                    //语音播报
                    this.ProcessMessageText("现在闭庭");

                    // Reached only when ending the trial succeeded, even if note upload or audio
                    // retrieval failed earlier.
                    callBack?.Invoke(Service.Enums.OpStatusType.成功, "闭庭成功");
                }
                catch (RalraTecException icex)
                {
                    this.ProcessErrorMessageText(icex.Message, icex);
                    // The service exception's own status and message go to the caller unchanged.
                    callBack?.Invoke(icex.status, icex.Message);
                    return;
                }
                catch (Exception ex)
                {
                    //发生错误
                    this.ProcessErrorMessageText("闭庭失败", ex);
                    // Unknown errors are reported with AuthError status, whatever their cause.
                    callBack?.Invoke(Service.Enums.OpStatusType.AuthError, "抱歉，您的操作发生未知错误，请稍后重试");
                }
                finally
                {
                    // Runs after every path inside the try, including the return in the first
                    // catch.
                    this.ShowOrCloseWaitForm(false);
                }
            }
        }

        #endregion
    }
}
