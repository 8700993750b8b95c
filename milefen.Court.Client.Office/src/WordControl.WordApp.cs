namespace milefen.Court.Client.Office
{
    using Microsoft.Office.Interop.Word;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Windows.Forms;
    using milefen.Court.Client.Core;

    public partial class WordControl
    {
        private ApplicationClass wd;

        /// <summary>
        /// 重启时保留的旧Word实例（按进程ID），看门狗在其文档全部关闭后结束进程
        /// </summary>
        private Dictionary<int, ApplicationClass> oldApps = new Dictionary<int, ApplicationClass>();

        public WordControl()
        {
            InitializeComponent();
            documentManager = new DocumentManager(prefix);
            wordSelectionManager = new WordSelectionManager(this, prefix);
            dialogManager = new DialogManager();
            // All three managers report user operations and COM exceptions to the same handlers.
            documentManager.UserOperation += DialogManager_UserOperation;
            wordSelectionManager.UserOperation += DialogManager_UserOperation;
            dialogManager.UserOperation += DialogManager_UserOperation;
            documentManager.ComExceptionOccur += ProcessComException;
            wordSelectionManager.ComExceptionOccur += ProcessComException;
            dialogManager.ComExceptionOccur += ProcessComException;
            documentManager.FileChanged += DocumentManager_DocumentOpened;
            dialogManager.PrintChanged += DialogManager_PrintChanged;
            // 看门狗检查Word进程的间隔（秒）
            duration = 10;
            // 功能区子窗口的高度范围（top - bottom，为负值）：展开的功能区、折叠的功能区
            expandedRibbonMin = -200;
            expandedRibbonMax = -120;
            collapsedRibbonMin = -120;
            collapsedRibbonMax = -60;
        }

        /// <summary>
        /// 使用已启动的Word：设置各控制器，订阅Word事件，嵌入Word窗口
        /// </summary>
        public void InitWordApp(ApplicationClassWrapper wrapper)
        {
            // Unsubscribes the previous instance first, so a re-init neither leaves handlers on
            // the old app nor adds them twice.
            DisposeWordAppEvent();
            wd = wrapper.ApplicationClass;
            documentManager.app = wd;
            wordSelectionManager.App = wd;
            dialogManager.App = wd;
            wd.DocumentChange += Wd_DocumentChange;
            wd.DocumentOpen += Wd_DocumentOpen;
            wd.WindowSelectionChange += Wd_WindowSelectionChange;
            // WPS is recognised only by its application name.
            isWps = wd.Name.IndexOf("WPS", StringComparison.OrdinalIgnoreCase) >= 0;
            // Invariant culture so "16.0" reads as 16 under any locale; if parsing fails
            // wordVersion is 0.
            double.TryParse(wd.Version, NumberStyles.Float, CultureInfo.InvariantCulture, out wordVersion);
            // Made visible before its window handle is taken and attached.
            wd.Visible = true;
            wordWnd = new IntPtr(wd.Hwnd);
            try
            {
                WindowsHelper.GetWindowThreadProcessId(wordWnd, out wordProcessId);
            }
            catch (Exception ex)
            {
                // 没有user32（Mono）：Word不是单独的进程
                LogManager.SystemLogger.Error(ex);
                wordProcessId = 0;
            }
            // Subscribers receive 0 when no separate Word process was found.
            SaveProcess?.Invoke(wordProcessId);
            // 只有Word作为单独进程运行时，看门狗才有进程可查
            isSupportSummaryNote = wordProcessId > 0;
            IsWordAvailable = true;
            try
            {
                AttachWordWindow();
            }
            catch (Exception)
            {
                // 没有user32（Mono）：Word窗口是本进程的控件，直接放入本控件
                var view = Control.FromHandle(wordWnd);
                if (view != null)
                {
                    view.Dock = DockStyle.Fill;
                    Controls.Add(view);
                }
            }
            DisableKeys();
            isInited = true;
            // Forces a first layout of the embedded window now that initialisation is complete.
            OnResize(this, EventArgs.Empty);
        }

        /// <summary>
        /// 取消订阅当前Word的事件
        /// </summary>
        private void DisposeWordAppEvent()
        {
            if (wd == null) return;
            wd.DocumentChange -= Wd_DocumentChange;
            wd.DocumentOpen -= Wd_DocumentOpen;
            wd.WindowSelectionChange -= Wd_WindowSelectionChange;
        }
    }
}
