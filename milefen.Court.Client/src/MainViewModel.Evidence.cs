/*
 * Toggles the court's evidence state from the main view's button and opens the court. Each click
 * calls the business service's mic-role control, sends an EvidenceMessage through emProcesser,
 * flips the button label between the two evidence constants and reports the outcome. OpenCourt
 * delegates to OpenCourt_Inner with a null argument.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.XtraRichEdit;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using System.Linq.Expressions;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Local;
using milefen.Court.Client.Service.MQ;
using milefen.Court.Client.Service.Enums;

namespace milefen.Court.Client
{
    /// <summary>
    /// 主界面
    /// </summary>
    public partial class MainViewModel : ViewModelBase
    {
        #region 事件处理

        /// <summary>
        /// 发送质证事件
        /// </summary>
        public async Task SendBtnEvidence()
        {
            // Records the click as an evidence operation before any service call, so it is logged
            // even when the call fails.
            DataBuryingManager.AddOperationData(OperationType.Evidence, OperationArea.事件处理);
            try
            {
                switch (BtnEvidenceText)
                {
                    case ClosedEvidence:
                        // The service call is awaited first, so if it throws, no message is sent
                        // and the label keeps its old value.
                        var closeResult = await bussinessService.MicRoleControl(new { courtId, operationType = 0 });
                        var closeMsg = new EvidenceMessage() { Message = true };
                        emProcesser.Send(closeMsg);
                        BtnEvidenceText = OpenEvidence;
                        break;
                    case OpenEvidence:
                        // The open branch mirrors the close branch with operationType 1 and
                        // Message false.
                        var openResult = await bussinessService.MicRoleControl(new { courtId, operationType = 1 });
                        var openMsg = new EvidenceMessage() { Message = false };
                        emProcesser.Send(openMsg);
                        BtnEvidenceText = ClosedEvidence;
                        break;
                }

                // Raised explicitly so the bound button shows the new label.
                RaisePropertyChanged(() => BtnEvidenceText);
                // The label has already flipped, so this picks the label the button showed before
                // the click. For example, a click on ClosedEvidence leaves OpenEvidence, and the
                // text reads ClosedEvidence plus 成功.
                ProcessMessageText((BtnEvidenceText == OpenEvidence ? ClosedEvidence : OpenEvidence) + "成功");
            }
            catch (Exception e)
            {
                ProcessErrorMessageText((BtnEvidenceText == OpenEvidence ? ClosedEvidence : OpenEvidence) + "失败", e);
                LogManager.SystemLogger.Error(e, "发送质证消息失败");
            }

        }
        #endregion
        #region 庭审交互
        /// <summary>
        /// 打开法庭
        /// </summary>
        public async Task OpenCourt()
        {
            await OpenCourt_Inner(null);
        }
        #endregion
    }
}
