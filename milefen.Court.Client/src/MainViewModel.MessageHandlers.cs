/*
 * Reacts to messages and events from elsewhere in the client by updating the main view model's
 * bound properties, command availability and usage statistics. Handlers that touch bound state or
 * commands from other threads go through DispatcherService.BeginInvoke. Speech-speed setup,
 * mode-time accounting and file upload run on background tasks so the handler returns at once. The
 * command-refresh helpers re-query each command's CanExecute so buttons follow the Word view's
 * visibility and the transcription state.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using milefen.Court.Client.Core;
using milefen.Court.Client.Events;
using milefen.Court.Client.Infrastructure;
using milefen.Court.Client.Messages;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Abutment;
using milefen.Court.Client.Service.Enums;
using milefen.Court.Client.Service.Local;
using milefen.Court.Client.Service.State;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;

namespace milefen.Court.Client
{
    public partial class MainViewModel : ViewModelBase
    {
        private void OnWordVisibleChanged(WordVisibleChangedMessage msg)
        {
            // The field is set first because the property assignment and the explicit change
            // notification both follow it. Every command below depends on the document view, so
            // all of them are re-queried together.
            wordVisibility = msg.IsVisible;
            WordVisibility = wordVisibility;
            this.RaisePropertyChanged(() => WordVisibility);
            this.RaiseCanExecuteChanged(x => x.Import());
            this.RaiseCanExecuteChanged(x => x.Transform());
            this.RaiseCanExecuteChanged(x => x.ListenBack());
            this.RaiseCanExecuteChanged(x => x.StopTransform());
            this.RaiseCanExecuteChanged(x => x.Mark());
            this.RaiseCanExecuteChanged(x => x.UploadFile());
            this.RaiseCanExecuteChanged(x => x.Save());
            this.RaiseCanExecuteChanged(x => x.Export());
            this.RaiseCanExecuteChanged(x => x.ExportTransform());
            this.RaiseCanExecuteChanged(x => x.ExportPdf());
            this.RaiseCanExecuteChanged(x => x.OpenCourt());
            this.RaiseCanExecuteChanged(x => x.CloseCourt());
            this.RaiseCanExecuteChanged(x => x.PauseCourt());
            this.RaiseCanExecuteChanged(x => x.Sign());
        }

        private void OnLearningListenBack(LearningListenBackMassage x)
        {
            if (courtState.CanListenBack)
            {
                // The message is forwarded only when the court state allows listen-back. It is
                // marked as a plain position jump rather than a word bookmark.
                EventAggregator.Notify(new ListenBackMessage() { IsWordBookMark = false, Position = x.Position });
            }
        }

        private void OnSystemSettingsChanged(SystemSettingsChangedMessage x)
        {
            try
            {
                //菜单数据埋点
                DataBuryingManager.AddOperationData(OperationType.IdentifyPattern, OperationArea.Menu);
                OnPartternChanged(x.Message);
                // Minutes are counted from the last switch time in dateTimeNow and added to one of
                // the two mode accumulators. dateTimeNow is then reset so the next switch counts
                // only its own interval. For example, a switch 12.5 minutes after the last one
                // adds 12.5.
                Task.Factory.StartNew(() =>
                {
                    if (x.IsLearning)
                    {
                        //菜单数据埋点
                        DataBuryingManager.AddOperationData(OperationType.Skilled, OperationArea.Menu);
                        // Because this runs on a background task, the try/catch around StartNew
                        // does not catch exceptions thrown here.
                        skilledTime += (DateTime.Now - dateTimeNow).TotalMinutes;
                    }
                    if (x.IsSkilled)
                    {
                        //菜单数据埋点
                        DataBuryingManager.AddOperationData(OperationType.Learning, OperationArea.Menu);
                        learningTime += (DateTime.Now - dateTimeNow).TotalMinutes;
                    }
                    dateTimeNow = DateTime.Now;
                });
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }

        private void OnKeyboardHook(KeyboardHookMessage x)
        {
            // Only Alt+Q is handled. It toggles transcription on the UI thread, starting it when
            // StateBase reports idle and stopping it otherwise.
            if (x.Alt && x.Key == Keys.Q)
            {
                DispatcherService.BeginInvoke(() =>
                {
                    if (!StateBase.IsTransforming)
                    {
                        Transform();
                    }
                    else
                    {
                        StopTransform();
                    }
                });
            }
        }

        private void OnMicLanguage(MicLanguageMessage x)
        {
            try
            {
                //赋值语音播报内容
                micLanguage = x.MicLanguage;
                //获取语速
                speechSpeed = BroadcastManager.GetInt(BroadcastType.Speak);
                //初始化语速
                Task.Factory.StartNew(() => TtsService.SetSpeed(speechSpeed * 6553));
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }

        private void OnOpenOrClosedLeft(OpenOrClosedLeftMessage x)
        {
            try
            {
                //系统按钮埋点
                DataBuryingManager.AddOperationData(OperationType.ShrinkageLeftView, OperationArea.SystemButton);
                // The left-panel visibility comes straight from the message's IsClosed flag. Any
                // exception here is swallowed without logging.
                IsVisible = x.IsClosed;
                this.RaisePropertyChanged(() => IsVisible);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 热点更新（小喇叭改变显示）
        /// </summary>
        /// <param name="x"></param>
        private void OnChangeCommentImage(ChangeCommentImageMessage x)
        {
            try
            {
                //赋值
                IsShowNewComment = true;
                //发送属性通知
                this.RaisePropertyChanged(() => IsShowNewComment);
                //没改变进行（隐藏）
                IsShowNewComment = false;
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }

        }

        /// <summary>
        /// 上传文件信息
        /// </summary>
        private void OnUploadFile(UploadFileMessage x)
        {
            // The outer task wraps an async lambda and is not awaited, so the handler returns
            // before the upload finishes. The trial type is read when the inner task runs, not
            // when the message arrives.
            Task.Factory.StartNew(async () =>
            {
                //文件上传接口项目
                await Task.Factory.StartNew(() => new FileUpLoadService { TrialType = TrialTypeManager.Current.TrialType }.UploadFile(x.DownLoadId));
            });
        }

        private void OnBroadcastStarted(object s, EventArgs e)
        {
            // Broadcast events may come from the TTS side's thread, so the flag is set on the
            // dispatcher.
            DispatcherService.BeginInvoke(() =>
            {
                Broadcasting = true;
            });
        }

        private void OnBroadcastCompleted(object s, EventArgs e)
        {
            DispatcherService.BeginInvoke(() =>
            {
                Broadcasting = false;
            });
        }

        private void OnStatePropertyChanged(object s, PropertyChangedEventArgs e)
        {
            // Only IsTransforming changes matter here. Other state properties are ignored.
            if (e.PropertyName == nameof(StateBase.IsTransforming))
            {
                DispatcherService.BeginInvoke(RaiseTransformCommandsCanExecuteChanged);
            }
        }

        /// <summary>
        /// These commands' CanExecute depends on whether transcription is running, so they are
        /// re-queried whenever that flag flips.
        /// </summary>
        private void RaiseTransformCommandsCanExecuteChanged()
        {
            this.RaiseCanExecuteChanged(x => x.Export());
            this.RaiseCanExecuteChanged(x => x.ExportTransform());
            this.RaiseCanExecuteChanged(x => x.ExportPdf());
            this.RaiseCanExecuteChanged(x => x.SaveAsTemplate());
            this.RaiseCanExecuteChanged(x => x.StopTransform());
            this.RaiseCanExecuteChanged(x => x.Transform());
            this.RaiseCanExecuteChanged(x => x.Save());
            this.RaiseCanExecuteChanged(x => x.UploadFile());
        }

        private void UploadUserOperation() => DataBuryingManager.UploadUserOperation(currentTrial.CaseNo, currentTrial.CaseNums);

        /// <summary>
        /// Sends the accumulated learning and skilled minutes for the current case.
        /// </summary>
        private void UploadPartternTime() => DataBuryingManager.UploadPartternTime(currentTrial.CaseNo, currentTrial.CaseNums, learningTime, skilledTime);

        private void NotifyStateChanged()
        {
            //发送消息
            EventAggregator.Notify(new StateChangedMessage()
            {
                State = courtState
            });
            // The state is published through the aggregator first, then SendStateChangedMessage is
            // called.
            SendStateChangedMessage();
        }
    }
}
