/*
 * Embeds a running Word or WPS application window in a WinForms control, moving and sizing it by a
 * measured strip height so that its top strip sits outside the visible area. A timer-driven
 * watchdog looks for the tracked process id among winword and wps processes and, when it is gone,
 * calls Reset to start a fresh instance and reload the path last recorded by
 * DocumentManager_DocumentOpened. When a different document is opened in the same Word instance,
 * Wd_DocumentOpen parks that instance in oldApps and starts another, and the watchdog later kills
 * parked instances once they hold no documents. The Restarting flag and the syncObject lock keep
 * these restart paths from overlapping. The control also renders thumbnails through clipboard
 * metafile copies, runs ribbon commands, disables keys and tears down its COM objects.
 */
namespace milefen.Court.Client.Office
{
    using Microsoft.Office.Interop.Word;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using milefen.Court.Client.Core;
    using milefen.Court.Client.Office.Model;

    public partial class WordControl : UserControl
    {
        #region UI Elements

        /// <summary>
        /// Handle of the Word top-level window; OnResize returns early while it is IntPtr.Zero, and
        /// IsActive compares the foreground window against it.
        /// </summary>
        private IntPtr wordWnd = IntPtr.Zero;
        /// <summary>
        /// Passed by reference for each optional COM parameter the code leaves unset, as in the
        /// Quit, BuildKeyCode and FindKey calls.
        /// </summary>
        private Object missing = System.Reflection.Missing.Value;
        private System.ComponentModel.Container components = null;
        #endregion

        /// <summary>
        /// Helpers exposed through the read-only properties below; handlers such as
        /// DocumentManager_DocumentOpened and DialogManager_PrintChanged act on them.
        /// </summary>
        private WordSelectionManager wordSelectionManager;
        private DialogManager dialogManager;
        private DocumentManager documentManager;

        /// <summary>
        /// Watchdog period in seconds: StartWordDogTimer multiplies it by 1000, so 5 gives a 5000
        /// ms period, and 0 makes the timer fire only once.
        /// </summary>
        private int duration;
        /// <summary>
        /// Held by the watchdog check and by the restart task in Wd_DocumentOpen, so that process
        /// checks, oldApps changes and app re-creation do not interleave.
        /// </summary>
        private object syncObject = new object();
        /// <summary>
        /// Height bounds for FindRibbonHeight: OnResize tries the expanded pair first and falls
        /// back to the collapsed pair when nothing matches.
        /// </summary>
        private int expandedRibbonMin;
        private int collapsedRibbonMin;
        private int expandedRibbonMax;
        private int collapsedRibbonMax;
        /// <summary>
        /// Id of the process the watchdog looks for; CloseControl sets it back to 0, which also
        /// makes KillCurrent do nothing.
        /// </summary>
        private int wordProcessId;
        private System.Threading.Timer wordDogTimer;
        private object asyncObject = new object();
        private bool isWps;
        private bool isInited;
        /// <summary>
        /// Count of failed watchdog resets; a successful Reset sets it back to 0, and a value above
        /// 3 stops the watchdog.
        /// </summary>
        private int restartTime;
        private bool _isWordAvailable;

        /// <summary>
        /// When false, the watchdog disposes itself on its next tick; InitWordApp clears it when no
        /// Word instance can be created.
        /// </summary>
        private bool isSupportSummaryNote { get; set; }

        #region 事件

        /// <summary>
        /// Raised with the new selection's range on each Word selection change while
        /// documentManager is set.
        /// </summary>
        public event EventHandler<EventArgs<RangeWrapper>> SelectionChanged;

        public event EventHandler<EventArgs<Tuple<int,int>>> UserOperation;

        /// <summary>
        /// dialog操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DialogManager_UserOperation(object sender, EventArgs<Tuple<int, int>> e)
        {
            // Re-raises the dialog manager's event with this control as the sender.
            UserOperation?.Invoke(this, e);
        }



        /// <summary>
        /// 启动主时钟
        /// </summary>
        public void StartWordDogTimer()
        {
            //重启前关掉其它线程
            wordDogTimer?.Dispose();
            // Each tick runs in this order: give up after too many failed resets, stop if
            // unsupported, skip while a restart runs, then under syncObject restart a vanished
            // process and reap parked instances. Every exception is swallowed, so the timer keeps
            // running.
            wordDogTimer = new System.Threading.Timer(delegate (object x)
            {
                try
                {
                    // restartTime is raised by the catch below; after four failed resets in a row
                    // it reaches 4, unavailability is reported, and the following check stops the
                    // timer.
                    if (restartTime > 3)
                    {
                        LogManager.SystemLogger.Debug($"Word重启已超过上限，不再重试");
                        isSupportSummaryNote = false;
                        Func_WordAvialableChanged?.Invoke(false);
                    }
                    // Disposing the timer inside its own callback ends further ticks; returning
                    // skips all checks for this tick.
                    if (!isSupportSummaryNote)
                    {
                        try
                        {
                            LogManager.SystemLogger.Debug($"停止Word检测线程");
                            wordDogTimer?.Dispose();
                            wordDogTimer = null;
                            return;
                        }
                        catch
                        {

                        }
                    }
                    // A restart from Reset or Wd_DocumentOpen is already replacing the instance,
                    // so the tracked id could look missing.
                    if (Restarting)
                    {
                        LogManager.SystemLogger.Debug($"重启标识已设置，跳过Word进程检测");
                        return;
                    }
                    lock (syncObject)
                    {
                        //检查当前word进程是否退出，退出则重启
                        var p = QueryAllWordProcess().Where(z => z.Id == wordProcessId).FirstOrDefault();
                        // The match is by id only, so a wps process with the tracked id also
                        // counts as alive.
                        if (p == null)
                        {
                            //当前进程已经关闭
                            LogManager.SystemLogger.Error("Word restart");
                            try
                            {
                                // Reset rethrows on failure, which lands in the catch and
                                // increments restartTime; on success the callback sets the counter
                                // to 0. If Reset returns early because Restarting is set, neither
                                // happens.
                                Reset(success_Func: delegate { restartTime = 0; });
                            }
                            catch
                            {
                                // The flag was true at the earlier check, so it is false here only
                                // when InitWordApp, called by Reset, could not create an instance.
                                if (!isSupportSummaryNote)
                                {
                                    Func_WordAvialableChanged?.Invoke(false);
                                }
                                restartTime++;
                            }
                        }
                        //检查原有被占用的进程（word只允许单进程，检查到进程已经关闭后，从原有被占用的word进程中查询是否有关闭的空闲进程，并释放资源
                        var olds = new List<int>();
                        // oldApps is keyed by process id; the ids to drop are collected first and
                        // removed after the loop, because a dictionary cannot change while it is
                        // enumerated.
                        foreach (var pid in oldApps.Keys)
                        {
                            try
                            {
                                // A parked instance with a Documents count of 0 has its process
                                // killed. A COM failure reading the count skips that entry, which
                                // is then retried on a later tick.
                                if (oldApps[pid].Documents.Count == 0)
                                {
                                    Process pr = Process.GetProcesses().Where(c => c.Id == pid).FirstOrDefault();
                                    if (pr != null)
                                    {
                                        pr.Kill();
                                    }
                                    // Added even when no process with that id still runs, so stale
                                    // entries are removed as well.
                                    olds.Add(pid);
                                    LogManager.SystemLogger.Info($"原有被占用word进程已被释放，关闭空闲word进程ID：{pid}");
                                }
                            }
                            catch
                            {
                            }
                        }
                        foreach (var oldPid in olds)
                        {
                            this.oldApps.Remove(oldPid);
                        }
                    }
                }
                catch
                {
                }

            }, null, 0, duration * 1000);
        }



        #endregion

        /// <summary>
        /// The setter also pushes the value to documentManager when it exists; a value set before
        /// that exists stays only in this field.
        /// </summary>
        public bool IsWordAvailable
        {
            get
            {
                return _isWordAvailable;
            }
            set
            {
                _isWordAvailable = value;
                if (documentManager != null)
                {
                    documentManager.IsWordAvailable = value;
                }
            }
        }
        /// <summary>
        /// Callback the watchdog invokes with false when it gives up or when instance creation
        /// fails.
        /// </summary>
        public Action<bool> Func_WordAvialableChanged { get; set; } = null;

        /// <summary>
        /// Creates two Word instances, quits the first without saving and releases it, and keeps
        /// the second in wd for the wrapper overload. A creation failure clears
        /// isSupportSummaryNote, which stops the watchdog, and surfaces as NotSupportWpsException.
        /// </summary>
        public void InitWordApp()
        {

            ApplicationClass discardedWord = null;
            try
            {
                discardedWord = new ApplicationClass();
                wd = new ApplicationClass();

            }
            catch (Exception ex)
            {
                this.isSupportSummaryNote = false;
                throw new NotSupportWpsException("请安装office2010或以上版本，若已安装wps请提前卸载", ex);
            }
            try
            {
                // False is the SaveChanges argument, so Quit discards any changes.
                object m = false;
                discardedWord.Quit(ref m, ref missing, ref missing);
                if (Marshal.IsComObject(discardedWord)) Marshal.FinalReleaseComObject(discardedWord);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            InitWordApp(new ApplicationClassWrapper(wd));
        }

        /// <summary>
        /// wps切换文件时会切换documentopen事件
        /// </summary>
        private void Wd_DocumentChange()
        {
            try
            {
                LogManager.SystemLogger.Debug($"Wd_DocumentChange");
                // Runs on a worker task and waits two seconds before reading ActiveDocument, so
                // the event handler returns at once; errors are logged rather than thrown.
                Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.Sleep(2000);
                    try
                    {
                        Wd_DocumentOpen(wd.ActiveDocument);
                    }
                    catch (Exception ex)
                    {
                        LogManager.SystemLogger.Error(ex);
                    }
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs a built-in ribbon control by its Mso id after activating Word; any failure is
        /// logged, not thrown.
        /// </summary>
        public void CommandExec(string id)
        {
            try
            {
                // 当前存在对话框时，将显示的焦点设置给word不再是对话框
                wd.Activate();
                wd.CommandBars.ExecuteMso(id);
            }
            catch (Exception e)
            {
                LogManager.SystemLogger.Error(e,"用户操作错误");
            }
        }

        /// <summary>
        /// Wd文档打开
        /// </summary>
        /// <param name="Doc"></param>
        private void Wd_DocumentOpen(Document Doc)
        {

            //wps不进行重启打开，重启打开也会出现异常
            if (isWps) return;
            //一旦发现不一致的地方就需要重置word
            if (!string.IsNullOrEmpty(documentManager.GetFullName()) && Doc.FullName != documentManager.GetFullName() && !Doc.FullName.Contains(AppDomain.CurrentDomain.BaseDirectory))
            {
                // Reached when a path is already managed and the opened document is a different
                // file outside the application's base directory, e.g. a.docx is managed and b.docx
                // is opened from elsewhere; files under the base directory never trigger it. Only
                // one restart runs at a time, and a second mismatch during a restart is ignored.
                if (Restarting) return;
                LogManager.SystemLogger.Debug($"设置Word重启标识为True Doc.Name:{Doc.FullName} documentManager:{documentManager.GetFullName()}");
                // Set before the task starts, so the watchdog skips its process check while the
                // instance is replaced.
                Restarting = true;
                Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            lock (syncObject)
                            {
                                // The managed path is read before CloseDocument so it can be
                                // reloaded into the new instance.
                                var path = documentManager.GetFullName();
                                documentManager.ResetCommandBars();
                                DisposeWordAppEvent();
                                documentManager.CloseDocument();
                                // The old instance, which still holds the other document, is
                                // parked under its process id instead of being quit; the watchdog
                                // kills it once its document count drops to 0. An id already
                                // present is not added twice.
                                if (!oldApps.ContainsKey(wordProcessId))
                                {
                                    oldApps.Add(wordProcessId, wd);
                                    LogManager.SystemLogger.Info($"进程被占用，重新启动word，原有word进程ID：{wordProcessId}");
                                }
                                // InitWordApp replaces wd, so the parked entry keeps the only
                                // reference to the old instance.
                                InitWordApp();
                                documentManager.LoadDocument(path);
                                CloseWordDialog();
                            }

                        }
                        catch (Exception e)
                        {
                            LogManager.SystemLogger.Error(e);
                        }
                        finally
                        {
                            LogManager.SystemLogger.Debug($"设置Word重启标识为False Doc.Name");
                            // Cleared in finally, so a failed restart does not leave the watchdog
                            // skipping its checks for good.
                            Restarting = false;
                        }
                    });
            }
        }
        /// <summary>
        /// 检查所有作为进程
        /// </summary>
        /// <returns></returns>
        private IList<Process> QueryAllWordProcess()
        {
            // Matches by process name only, so every winword and wps process on the machine is
            // returned, not just the ones this control started.
            var wordProcess = (from p in Process.GetProcessesByName("winword") select p).ToList();
            var wpsProcess = from p in Process.GetProcessesByName("wps") select p;
            wordProcess.AddRange(wpsProcess);
            return wordProcess;
        }

        /// <summary>
        /// Wd选择变化
        /// </summary>
        /// <param name="Sel"></param>
        private void Wd_WindowSelectionChange(Selection Sel)
        {
            try
            {
                // Errors from wrapping the range or from subscribers are swallowed, so a failing
                // handler never reaches Word's event source.
                if (documentManager != null)
                {
                    SelectionChanged?.Invoke(this, new EventArgs<RangeWrapper>() { Data = new RangeWrapper(Sel.Range) });
                }
                if (!documentManager.IsFolow)
                {
                    return;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Standard clipboard format number for an enhanced metafile, read back after
        /// CopyAsPicture.
        /// </summary>
        const int CF_ENHMETAFILE = 14;

        /// <summary>
        /// Path of the last opened document, set in DocumentManager_DocumentOpened and reloaded by
        /// Reset.
        /// </summary>
        private string currentFilePath;

        /// <summary>
        /// Renders the document active in the embedded instance, with this control's handle as the
        /// clipboard owner.
        /// </summary>
        public void SaveAsThumbnail(string thumbnailPath)
        {
            CreateThumbnail(thumbnailPath, wd, this.Handle);
        }

        /// <summary>
        /// Opens the file in a separate, newly created Word instance, so the embedded one is
        /// untouched. A missing file or any error returns without writing a thumbnail, and the
        /// caller gets no signal.
        /// </summary>
        public static void CreateThumbnail(string docPath, string thumbnailPath, IntPtr handler)
        {
            if (!File.Exists(docPath))
            {
                return;
            }
            try
            {
                Microsoft.Office.Interop.Word.Application app = new Microsoft.Office.Interop.Word.ApplicationClass();
                Documents docs = app.Documents;
               
                Document doc = null;
                try
                {
                    // Only the file name is given; every other Open option keeps its default.
                    doc = docs.Open(docPath,System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing,System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing, System.Type.Missing);
                    CreateThumbnail(thumbnailPath, app, handler);
                }
                finally
                {
                    // Close and Quit run even when opening or copying throws, so that instance
                    // does not keep running.
                    if (doc != null)
                    {
                        try
                        {
                            doc.Close();
                        }
                        catch
                        {
                        }
                    }
                    app.Application.Quit(false, System.Type.Missing, System.Type.Missing);
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(app);
                    if (doc != null)
                    {
                        System.Runtime.InteropServices.Marshal.FinalReleaseComObject(doc);
                    }
                    doc = null;
                    app = null;
                    // Forces a collection so the released runtime wrappers are finalized now.
                    System.GC.Collect();
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// 预览文件转换成缩略图
        /// </summary>
        private static void CreateThumbnail(string thumbnailPath, Microsoft.Office.Interop.Word.Application app, IntPtr handler)
        {
            // Selects the whole active document and copies it as a picture. Only the enhanced
            // metafile format is read back, so nothing is saved if the clipboard cannot be opened
            // or lacks that format.
            app.ActiveDocument.Select();
            app.Selection.CopyAsPicture();
            var open = ClipboardAPI.OpenClipboard(handler);
            if (open)
            {
                IntPtr intptr = ClipboardAPI.GetClipboardData(CF_ENHMETAFILE);
                if (intptr != IntPtr.Zero)
                {
                    // Passing true makes the Metafile own the handle and delete it when disposed.
                    Metafile mf = new Metafile(intptr, true);
                    ClipboardAPI.CloseClipboard();
                    // Rasterises the metafile at its own size and saves it as PNG, whatever
                    // extension thumbnailPath has.
                    Bitmap bm = new Bitmap(mf);
                    bm.Save(thumbnailPath, ImageFormat.Png);
                    bm.Dispose();
                }
            }
        }

        #region

        /// <summary>
        /// 获取WordSelectionManager控制器
        /// </summary>
        public WordSelectionManager WordSelectionManager
        {
            get { return wordSelectionManager; }
        }
        /// <summary>
        /// 获取DialogManager控制器
        /// </summary>
        public DialogManager DialogManager
        {
            get { return dialogManager; }
        }
        /// <summary>
        /// 获取DocumentManager控制器
        /// </summary>
        public DocumentManager DocumentManager
        {
            get { return documentManager; }
        }
        #endregion

        #region 对外实用函数

        /// <summary>
        /// 激活窗口
        /// </summary>
        public void Activate()
        {
            // Brings the embedded Word window to the foreground.
            WindowsHelper.SetForegroundWindow(wordWnd);
        }
        /// <summary>
        /// 判断控件已被激活
        /// </summary>
        public bool IsActive()
        {
            // True only when the Word window itself, not this control or another window, is in the
            // foreground.
            return WindowsHelper.GetForegroundWindow() == wordWnd;
        }

        #endregion

        #region functions



        public Action UpdateTransferStatus { get; set; }
        /// <summary>
        /// Set by Reset and by the restart task in Wd_DocumentOpen; while it is true, the watchdog
        /// skips its check, and Reset and KillCurrent return at once.
        /// </summary>
        bool Restarting = false;
        /// <summary>
        /// 重置word应用
        /// </summary>
        public void Reset(bool killCurrent = true, Action success_Func = null)
        {
            // Returns silently while another restart runs, so a caller sees a skipped reset only
            // through success_Func not being called.
            if (this.Restarting) return;
            try
            {
                LogManager.SystemLogger.Debug($"设置Word重启标识为True");
                Restarting = true;
                // Captured before InitWordApp; it is whatever DocumentManager_DocumentOpened last
                // recorded.
                string path = currentFilePath;
                try
                {
                    // Creates a new instance, reopens the file, closes Word dialogs through
                    // CloseWordDialog and saves, in that order.
                    InitWordApp();
                    documentManager.LoadDocument(path);
                    CloseWordDialog();
                    documentManager.Save();
                }
                catch (Exception ex)
                {
                    try
                    {
                        // On failure, the process under wordProcessId is killed, falling back to
                        // LorriroWordUtils.KillWordProcess when that fails, and the original
                        // exception is rethrown.
                        Process process1 = Process.GetProcessById(wordProcessId);
                        process1.Kill();
                    }
                    catch (Exception e)
                    {
                        LogManager.SystemLogger.Error(e);
                        LorriroWordUtils.KillWordProcess();
                    }
                    throw ex;
                }
                // Fits the new window and returns to the previous scroll position before reporting
                // success.
                OnResize(this, EventArgs.Empty);
                documentManager.ScrollToCurrentPosition();
                success_Func?.Invoke();
            }
            catch (Exception e)
            {
                LogManager.SystemLogger.Error(e);
                throw e;
            }
            finally
            {
                LogManager.SystemLogger.Debug($"设置Word重启标识为False");
                // Cleared whether or not the reset failed.
                Restarting = false;
            }

        }

        /// <summary>
        /// 关闭word产生的弹框
        /// </summary>
        /// <returns></returns>
        public bool CloseWordDialog()
        {
            return LorriroWordUtils.CloseWordDialog();
        }

        /// <summary>
        /// 枪毙当前进程
        /// </summary>
        public void KillCurrent()
        {
            // Does nothing during a restart or when no process id is recorded (0 after
            // CloseControl); a missing process or a failed close or kill is ignored.
            if (Restarting) return;
            if (wordProcessId > 0)
            {
                Process process1 = Process.GetProcesses().Where(c => c.Id == wordProcessId).FirstOrDefault();
                if (process1 != null)
                {
                    try
                    {
                        // Asks the main window to close, then kills the process right away without
                        // waiting.
                        process1.CloseMainWindow();
                        process1.Kill();
                    }
                    catch
                    {
                    }
                }
            }
        }
        /// <summary>
        /// 调整控件大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// 
        #endregion
        public void OnResize(object sender, EventArgs e)
        {
            // Needs both the instance and its window handle; CloseControl clears both, so resizing
            // is skipped after teardown.
            if (wd == null) return;
            if (wordWnd == IntPtr.Zero) return;
            try
            {
                //由于word严格控制了外部控件直嵌入生成，故改用更改窗口显示位置的模式并调整大小为合适值
                int fix = FindRibbonHeight(this.expandedRibbonMin, this.expandedRibbonMax);
                //高度不足32的是word中的需要被隐藏的窗口,可能根据窗口的风格不同导致其不同
                if (fix == 0)
                {
                    // Falls back to the collapsed range when no child matches the expanded one.
                    fix = FindRibbonHeight(this.collapsedRibbonMin, this.collapsedRibbonMax);
                }
                // For Word 11.0 and older the offset drops by 30, so a fix of 0 becomes -30 and is
                // replaced by -160 only for WPS.
                if (wordVersion <= 11.0)
                {
                    fix = fix - 30;
                }
                // -160 is used for WPS and whenever no strip height was found.
                if (fix == 0 || isWps)
                {
                    fix = -160;
                }
                int extraHeight = 0;
                if (isWps)
                    extraHeight = 3;
                else
                    extraHeight = 15;
                // Example: WPS with Bounds (0, 0, 800, 600) gives fix -160 and extraHeight 3, so
                // the window moves to (-10, -163) at 820 x 763. The top 163 pixels lie above the
                // control, 10 spill over each side, and the bottom ends at 600.
                WindowsHelper.MoveWindow(wordWnd, this.Bounds.X - 10, this.Bounds.Y + fix - 3, this.Bounds.Width + 20, this.Bounds.Height + extraHeight + Math.Abs(fix), true);
            }
            catch { }
        }


        public Action<int> SaveProcess { get; set; }


        #region word初始化

        /// <summary>
        /// 获得窗口正合适的高度
        /// </summary>
        /// <returns></returns>
        private int FindRibbonHeight(int min, int max)
        {
            // Walks every child window of the Word window and takes, for each, its top minus its
            // bottom. The last child whose value lies strictly between min and max wins; 0 means
            // no match, which OnResize treats as not found.
            WindowHandleInfo windowHandleInfo = new WindowHandleInfo(wordWnd);
            List<IntPtr> allChild = windowHandleInfo.GetAllChildHandles();
            int target = 0;
            foreach (IntPtr childHandle in allChild)
            {
                WindowsHelper.RECT wndRect = new WindowsHelper.RECT();
                WindowsHelper.GetWindowRect(childHandle, ref wndRect);
                int tempHeight = wndRect.top - wndRect.bottom;
                if (tempHeight > min && tempHeight < max)
                {
                    target = tempHeight;
                }
            }
            return target;
        }
        #endregion
        #region 释放资源


        #region 释放资源

        /// <summary>
        /// Tears down only when isInited is set; otherwise nothing is released, base.Dispose
        /// included. Exceptions are logged, not thrown.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (this.isInited)
                {
                    CloseControl();
                    if (disposing && components != null) components.Dispose();
                    base.Dispose(disposing);
                }
            }
            catch(Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }
        /// <summary>
        /// dispose
        /// </summary>
        private void CloseControl()
        {
            try
            {
                // The watchdog stops first, so during teardown it does not see the process vanish
                // and start a new instance.
                if (wordDogTimer != null)
                {
                    wordDogTimer.Dispose();
                }
                Object nothing = null;
                //这里可能会捕获异常，不处理异常
                if (documentManager != null)
                {
                    try
                    {
                        documentManager.CloseDocument();
                    }
                    catch
                    {
                    }
                }
                // Quits wd and also a freshly created instance, ignoring errors from either Quit,
                // then releases the fresh instance.
                if (wd != null)
                {
                    //杀死自身的应用
                    var killApp = new ApplicationClass();
                    try
                    {
                        wd.Quit(ref nothing, ref nothing, ref nothing);
                    }
                    catch
                    {
                    }
                    try
                    {
                        killApp.Quit(ref nothing);
                    }catch
                    {
                    }
                    Marshal.FinalReleaseComObject(killApp);
                }
            }
            catch
            {
            }
            finally
            {
                // Runs even if quitting threw: wd is released and set to null, and the process id
                // and window handle are cleared, so OnResize and KillCurrent then do nothing.
                if (wd != null)
                {
                    try
                    {
                        Marshal.FinalReleaseComObject(wd);
                    }catch
                    {
                    }
                    wd = null;
                }
                wordProcessId = 0;
                wordWnd = IntPtr.Zero;
                GC.Collect();
            }
        }


        #endregion

        #endregion
        #region 界面相关
        /// <summary>
        /// 初始化组件
        /// </summary>
        private void InitializeComponent()
        {
            this.Name = "WordControl";
            this.Margin = new Padding(0);
            this.Padding = new Padding(0);
            this.Resize += new System.EventHandler(this.OnResize);
        }
        #endregion

        #region 界面元素

        private const string prefix = "：";
        private double wordVersion = 0.0;
        #endregion

        /// <summary>
        /// Disables F1 to F12, Esc and Ctrl+W in the instance held by wd, so it can only run after
        /// wd is assigned.
        /// </summary>
        private void DisableKeys()
        {
            DisableKey(WdKey.wdKeyF1);
            DisableKey(WdKey.wdKeyF2);
            DisableKey(WdKey.wdKeyF3);
            DisableKey(WdKey.wdKeyF4);
            DisableKey(WdKey.wdKeyF5);
            DisableKey(WdKey.wdKeyF6);
            DisableKey(WdKey.wdKeyF7);
            DisableKey(WdKey.wdKeyF8);
            DisableKey(WdKey.wdKeyF9);
            DisableKey(WdKey.wdKeyF10);
            DisableKey(WdKey.wdKeyF11);
            DisableKey(WdKey.wdKeyF12);
            DisableKey(WdKey.wdKeyEsc);
            DisableKey(WdKey.wdKeyW, WdKey.wdKeyControl);
        }
        private void DisableKey(WdKey key)
        {
            // FindKey returns the binding for the built key code; only keys with a bound command
            // are disabled, and unassigned keys are left alone.
            if (!string.IsNullOrEmpty(wd.get_FindKey(wd.BuildKeyCode(key, missing, missing, missing), ref missing).Command))
                wd.get_FindKey(wd.BuildKeyCode(key, missing, missing, missing), ref missing).Disable();
        }

        private void DisableKey(WdKey key, WdKey key2)
        {
            // Same check for a two-key combination, such as W with Control for Ctrl+W.
            if (!string.IsNullOrEmpty(wd.get_FindKey(wd.BuildKeyCode(key, key2, missing, missing), ref missing).Command))
                wd.get_FindKey(wd.BuildKeyCode(key, key2, missing, missing), ref missing).Disable();
        }

        /// <summary>
        /// 将通讯类的COM异常转换为操作超时异常后抛出
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        private void ProcessComException(object sender, EventArgs<COMException> ex)
        {

            // Read as unsigned so the code can be compared with the hexadecimal case values, which
            // exceed int range.
            var code = (uint)ex.Data.ErrorCode;
            switch (code)
            {
                //RPC服务器不可用
                case 0x800706BA:
                //服务器异常
                case 0x80010105:
                //对象已与客户端断开连接
                case 0x80010108:
                //远程过程调用失败
                case 0x800706BE:
                //呼叫被被调用方拒绝
                case 0x80010001:
                    // The five listed codes all become WordOperationTimeOutException, thrown to
                    // whoever raised the event; any other code rethrows the original COMException.
                    throw new WordOperationTimeOutException();
                default:
                    throw ex.Data;
            }
        }

        /// <summary>
        /// 文档打开后记录路径并最大化word窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DocumentManager_DocumentOpened(object sender, EventArgs<string> e)
        {
            try
            {
                // Recorded for Reset, which reopens this path after a restart.
                currentFilePath = e.Data;
                // Maximises the Word window and fits it to the control; failures here are ignored.
                wd.WindowState = WdWindowState.wdWindowStateMaximize;
                OnResize(this, EventArgs.Empty);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 打印状态变化时清除或恢复标记
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DialogManager_PrintChanged(object sender, EventArgs<bool> e)
        {
            try
            {
                // True clears marks through ClearMark; false calls RestoreMark with a null range.
                // Errors are logged with their message only.
                if (e.Data)
                {
                    documentManager.ClearMark();
                }
                else
                {
                    documentManager.RestoreMark((RangeWrapper)null);
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error("dialogManager.PrintChanged：" + ex.Message);
            }
        }

        /// <summary>
        /// 将word窗口嵌入到当前控件
        /// </summary>
        private void AttachWordWindow()
        {
            // Makes the Word window a child of this control, so the coordinates OnResize passes to
            // MoveWindow are taken relative to the control.
            WindowsHelper.SetParent(wordWnd, this.Handle);
        }

    }
    /// <summary>
    /// word操作请求超时
    /// </summary>
    public class WordOperationTimeOutException : COMException
    {
        /// <summary>
        /// 80010105
        /// </summary>
        public override int ErrorCode
        {
            get
            {
                // Reports this fixed HRESULT for every instance. unchecked is needed because the
                // value exceeds int.MaxValue, so it becomes a negative int.
                return unchecked((int)0x80010105);
            }
        }
    }
}
