using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.Mvvm;
using DevExpress.Utils.MVVM;
using DevExpress.Utils.MVVM.Services;
using DevExpress.XtraBars.Navigation;
using milefen.Court.Client.Core;
using milefen.Court.Client.Events;
using milefen.Court.Client.Infrastructure.Utils;
using MessageProcessBox = milefen.Court.Client.Infrastructure.Notify.MessageProcessBox;
using ProcessingState = milefen.Court.Client.Infrastructure.Notify.ProcessingState;
using milefen.Court.Client.Messages;
using milefen.Court.Client.Service;
using milefen.Court.Client.Views;

namespace milefen.Court.Client
{
    public partial class MainView
    {
        /// <summary>The view model's "viewLoadStatus" notices for the host (Program sends them on).</summary>
        public event EventHandler<EventArgs<string>> ViewLoadCompleted;

        /// <summary>Buttons to commands, view-model properties to the window's setters, and the callbacks the view model uses.</summary>
        private void InitializeBindings()
        {
            var fluent = mvvmContext1.OfType<MainViewModel>();
            var vm = fluent.ViewModel;
            fluent.BindCommand(btnOpenCourt, x => x.OpenCourt());
            fluent.BindCommand(btnPauseCourt, x => x.PauseCourt());
            fluent.BindCommand(btnCloseCourt, x => x.CloseCourt());
            fluent.BindCommand(btnEvidence, x => x.SendBtnEvidence());
            fluent.BindCommand(btnProjectionScreen, x => x.ProjectionScreen());
            fluent.BindCommand(btnSign, x => x.Sign());
            fluent.BindCommand(btnTransform, x => x.Transform());
            fluent.BindCommand(btnStopTransform, x => x.StopTransform());
            fluent.BindCommand(btnMark, x => x.Mark());
            fluent.BindCommand(btnListenBack, x => x.ListenBack());
            fluent.BindCommand(btnTemplates, x => x.OpenTemplates());
            fluent.BindCommand(btnSaveAsTemplate, x => x.SaveAsTemplate());
            fluent.BindCommand(btnImport, x => x.Import());
            fluent.BindCommand(btnExport, x => x.Export());
            fluent.BindCommand(barButtonItem4, x => x.Export());
            fluent.BindCommand(barButtonItem9, x => x.ExportTransform());
            fluent.BindCommand(barButtonItem10, x => x.ExportPdf());
            fluent.BindCommand(barButtonItem5, x => x.UploadFile());
            fluent.BindCommand(btnSave, x => x.Save());
            fluent.BindCommand(barBtnRecordBack, x => x.RecordBack());
            barButtonItem1.ItemClick += (s, e) => vm.Broadcast(BroadcastType.TrailRules);
            barButtonItem2.ItemClick += (s, e) => vm.Broadcast(BroadcastType.WitnessesArrived);
            barButtonItem3.ItemClick += (s, e) => vm.Broadcast(BroadcastType.JugeArrived);
            barFuzzySearchItem.ItemClick += (s, e) => vm.EventAggregator.Notify(new FuzzySearchMessage());
            btnUser.ItemClick += (s, e) => { using (var view = new UserCenterView()) view.ShowDialog(this); };
            btnAuthentication.ItemClick += (s, e) => { using (var view = new AuthenticationView()) view.ShowDialog(this); };
            btnAddEvidence.ItemClick += (s, e) => Process.Start(serviceUrl);
            btnSystemSetting.ItemClick += (s, e) => { using (var view = new SettingsView()) view.ShowDialog(this); };

            fluent.SetTrigger(x => x.State, OnAppStateChanged);
            fluent.SetTrigger(x => x.ShowMainView, SetShowInTaskbar);
            fluent.SetTrigger(x => x.IsVisible, SetLayoutClosed);
            fluent.SetTrigger(x => x.IsPatternVisible, SetPatternMode);
            fluent.SetTrigger(x => x.IsShowNewComment, SetNewCommentNotice);
            fluent.SetTrigger(x => x.DowloadProgress, SetDownloadProgressVisible);
            fluent.SetTrigger(x => x.HaiKangVisible, SetEvidenceVisible);
            fluent.SetTrigger(x => x.ImageCanChange, SetEvidenceShowState);
            fluent.SetTrigger(x => x.WordVisibility, SetPrintEnabled);
            fluent.SetTrigger(x => x.SuccessText, ShowLoadingMessage);
            fluent.SetTrigger(x => x.ErrorText, ShowFailMessage);
            fluent.SetBinding(btnEvidence, b => b.Caption, x => x.BtnEvidenceText);
            fluent.SetBinding(barStaticTrailInfo, b => b.Caption, x => x.TrailInfo);
            fluent.SetBinding(barError, b => b.Caption, x => x.ErrorText);
            fluent.SetTrigger(x => x.CaptionText, text => Text = text);
            vm.ViewLoadCompleted += OnViewLoadCompleted;
            vm.ShowOrCloseWaitForm = show => OnUI(() => waitingForm = ShowOrClose(waitingForm, show, ProcessingState.Loading, "请稍候……"));
            vm.ShowOrCloseWarningForm = (show, text) => OnUI(() => warningForm = ShowOrClose(warningForm, show, ProcessingState.WarningShow, text));
            HandleCreated += (s, e) => vm.FormHandle = Handle.ToString();
            // ShutDown returns whether closing must wait; it saves, uploads and closes the hearing first.
            FormClosing += (s, e) => e.Cancel = vm.ShutDown();
        }

        /// <summary>
        /// The services of this window for every view model created from now on (the notes view of
        /// InitOfficeSource among them): message boxes, dialogs, file dialogs, the wait form and the
        /// tabbed documents. The in-process messages, the queue and the microphones are registered
        /// by Program before any view exists, since the views' view models fetch them when created.
        /// </summary>
        private void InitializeServices()
        {
            MVVMContext.RegisterDefaultService(MessageBoxService.CreateMessageBoxService(this));
            MVVMContext.RegisterDefaultService(DialogService.Create(this, title));
            MVVMContext.RegisterDefaultService(OpenFileDialogService.Create());
            MVVMContext.RegisterDefaultService(SaveFileDialogService.Create());
            MVVMContext.RegisterDefaultService(SplashScreenService.Create(splashScreenManager2));
            MVVMContext.RegisterDefaultService(DocumentManagerService.Create(tabbedView));
        }

        /// <summary>
        /// The notes view (the Word record, the full transcript and the player) in the notes area;
        /// the Word editing items of the ribbon get its WordControl, the full-transcript items its
        /// rich edit, once it announces them.
        /// </summary>
        private void InitOfficeSource()
        {
            ServiceContainer.Default.GetService<IEventAggregator>().Subscribe<CurrentWordControlChangedMessage>(x =>
            {
                var targets = ribbonControl.Items.Cast<object>().Concat(ribbonControl.Pages.SelectMany(p => p.Groups));
                foreach (var target in targets)
                    target.GetType().GetProperty("WordControl")?.SetValue(target, x.WordControl);
                richEditBarController1.Control = x.RichEditControl;
            });
            var page = new NavigationPage { Caption = "笔录" };
            page.Controls.Add(new AudioTransformerView { Dock = DockStyle.Fill });
            navigationFrame1.Pages.Add(page);
            navigationFrame1.SelectedPage = page;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            InitCatchLog();
            // The screenshots program (cloud sync's side) runs with the client; KillScreenshots, which acts
            // only with CloudSync "1", ends it and its watchdog when the window closes.
            if (isNewCloudSync)
            {
                ScreenshotsProcessManager.StartScreenshots();
                FormClosed += (s, a) => ScreenshotsProcessManager.KillScreenshots();
            }
        }

        /// <summary>Keys the keyboard-hook helper (hookProcess) sends as WM_COPYDATA (MyStruct) go to the view models.</summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_COPYDATA)
            {
                var data = (COPYDATASTRUCT)m.GetLParam(typeof(COPYDATASTRUCT));
                var key = (MyStruct)Marshal.PtrToStructure(data.lpData, typeof(MyStruct));
                ServiceContainer.Default.GetService<IEventAggregator>()?.Notify(new KeyboardHookMessage { Key = (Keys)key.Number, Alt = key.Alt, Ctrl = key.Ctrl });
            }
            base.WndProc(ref m);
        }

        void OnUI(Action action)
        {
            if (InvokeRequired) Invoke(action); else action();
        }

        /// <summary>Shows a notice box over the notes area, or closes the one shown.</summary>
        MessageProcessBox ShowOrClose(MessageProcessBox box, bool show, ProcessingState state, string text)
        {
            if (box != null && !box.IsDisposed) box.Close();
            if (!show) return null;
            Point point = this.PointToScreen(layoutControl2.Location);
            box = new MessageProcessBox(state, new Point(point.X + layoutControl2.Width / 2, point.Y), text);
            box.Show();
            return box;
        }
    }
}
