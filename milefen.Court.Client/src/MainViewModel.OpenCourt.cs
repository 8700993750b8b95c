/*
 * Starts a court session for the current trial and reports the outcome through an optional
 * callback. The microphone language is resolved and sent to transcription even when the court
 * state does not allow starting. If starting is allowed, a new trial is begun when no session id
 * is held, or the existing one is recovered. A non-empty server message stops the start; otherwise
 * messaging is connected, the state advances, opening audio plays and Transform runs.
 */
using System;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using milefen.Court.Client.Core;
using milefen.Court.Client.Messages;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Enums;
using milefen.Court.Client.Service.Local;
using Newtonsoft.Json;

namespace milefen.Court.Client
{
    public partial class MainViewModel : ViewModelBase
    {
        #region 正式开庭
        public async Task OpenCourt_Inner(Action<OpStatusType, string> callBack = null)
        {
            try
            {
                DataBuryingManager.AddOperationData(OperationType.OpenCourt, OperationArea.clientMenu);
                // Keeps an already chosen language and falls back to the court's default only when
                // micLanguage is null.
                micLanguage = micLanguage ?? await DefaultMicLanguageManager.GetDefaultLanguage(courtId);//校级默认语言
                EventAggregator.Notify(new TransMicMessage() { MicLanguage = micLanguage });//发送消息给转录
                if (courtState.CanStart)
                {
                    ShowOrCloseWaitForm(true);
                    var requestObject = new { appId, caseInfoId = currentTrial.CaseInfoId, caseNo = currentTrial.CaseNo, courtId, courtCode, trialSessionId = currentTrial.TrialSessionId, sid, caseNums = currentTrial.CaseNums, mac = soundCardMac, micLanguage = JsonConvert.SerializeObject(micLanguage) };
                    dynamic workDataJson;
                    // An empty sid means no server session exists yet, so a new trial is begun;
                    // the returned deputySid replaces the trial's session id and the trial is
                    // saved.
                    if (string.IsNullOrEmpty(sid))//不存在会话服务器开启标记,需要调用后台开庭
                    {
                        workDataJson = await bussinessService.BeginTrialMix(requestObject);
                        sid = workDataJson.result.sid;//赋值会话
                        currentTrial.TrialSessionId = workDataJson.result.deputySid;
                        ExceptionProcesser.Save(currentTrial);
                    }
                    else//不调用市中院开庭
                    {
                        workDataJson = await bussinessService.RecoveryTrialMixAsync(requestObject);
                        sid = workDataJson.result.sid;
                    }

                    // A non-empty msg means the server refused; sid is cleared so the next attempt
                    // begins a trial again instead of recovering.
                    if (!string.IsNullOrEmpty(workDataJson.result.msg.ToString()))
                    {
                        ProcessMessageText((string)workDataJson.result.msg.ToString());
                        sid = null;
                        if (callBack != null) callBack(OpStatusType.operationNotSupported, (string)workDataJson.result.msg.ToString());
                        return;
                    }
                    MQConnection();
                    // State advances only after the messaging connection call returns, and
                    // listeners are then told of the new state.
                    courtState = courtState.Start();
                    OnCourtStateChanged();
                    //开庭播放庭审提示音
                    EventAggregator.Notify(new PlayAudioMessage()
                    {
                        Url = currentTrial.AudioUrl,
                        IsOpen = false
                    });
                    ProcessMessageText("正式开庭");
                    if (callBack != null) callBack(OpStatusType.成功, "开庭成功");
                    Transform();
                }
            }
            catch (RalraTecException ex)
            {
                //系统日志
                ProcessErrorMessageText("开庭失败", ex);
                // Service exceptions pass their own status and message to the caller; any other
                // exception gets a generic unknown-error status.
                if (callBack != null) callBack(ex.status, ex.Message);
            }
            catch (Exception ex)
            {
                //系统日志
                ProcessErrorMessageText("开庭失败", ex);
                if (callBack != null) callBack(OpStatusType.未知系统异常, "系统出现未知异常，请联系本院技术人员或将此信息拍照发至‘示例服务中心’公众号");
            }
            finally
            {
                // Runs on every path, including when CanStart is false, so the wait form is closed
                // and the language is logged whatever the outcome.
                ShowOrCloseWaitForm(false);
                LogManager.SystemLogger.Debug(JsonConvert.SerializeObject(micLanguage));
            }
        }
        #endregion
    }
}
