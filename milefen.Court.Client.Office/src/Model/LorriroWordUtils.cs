/*
 * Starts a Word COM instance ahead of time on a background task and lets callers wait for it.
 * StartWordInThread kills leftover window-less winword and wps processes, creates the shared
 * WordStatus in Result, and on a task builds the application wrapper and closes startup dialogs.
 * WaitWordHandle then polls Result.IsFinished, after which Result.WordHandle holds the wrapper, or
 * null if startup failed. Win32Api finds top-level windows by class and title and posts them a
 * close message.
 */
using Microsoft.Office.Interop.Word;
using milefen.Court.Client.Core;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace milefen.Court.Client.Office.Model
{
    public static class LorriroWordUtils
    {
        /// <summary>
        /// Shared by all callers; null until the first StartWordInThread call and never reset here.
        /// </summary>
        public static WordStatus Result { get; set; }
        /// <summary>
        /// Ends leftover window-less Word processes, then starts Word, only once; later calls
        /// reuse Result and leave its window-less Word running.
        /// </summary>
        public static void StartWordInThread()
        {
            if (Result == null)
            {
                KillWordProcess();
                LogManager.SystemLogger.Debug("在线程预启动Word");
                // Result is set before the task starts, so a WaitWordHandle call made right away
                // sees it and waits for the task.
                Result = new WordStatus();
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        LogManager.SystemLogger.Debug("开始预启动Word");
                        Result.WordHandle = new ApplicationClassWrapper(new ApplicationClass());
                        LogManager.SystemLogger.Debug("完成预启动Word");
                        CloseWordDialog();
                    }
                    catch 
                    {
                        LogManager.SystemLogger.Debug("预启动Word失败");
                        Result.WordHandle = null;
                    }
                    // Set on both the success and the failure path, so WaitWordHandle's loop can
                    // end either way.
                    Result.IsFinished = true;
                });
            }
        }

        /// <summary>
        /// Returns false in every case, whether or not a window was found and closed.
        /// </summary>
        public static bool CloseWordDialog()
        {
            try
            {
                // Waits half a second before looking; windows that have not appeared by then are
                // left open.
                Thread.Sleep(500);
                Win32Api.CloseWindow("NUIDialog", "Microsoft Office 激活向导");
                Win32Api.CloseWindow("#32770", "Microsoft Word");
            }
            catch (System.Exception exp)
            {
                LogManager.SystemLogger.Error(exp);
            }
            return false;
        }

        public static void WaitWordHandle()
        {
            // Returns at once if Word was never pre-started.
            if (Result == null) return;
            LogManager.SystemLogger.Debug("等待Word初始化");
            // Polls every millisecond with no timeout, so this blocks until the startup task sets
            // IsFinished.
            while (!Result.IsFinished)
            {
                Thread.Sleep(1);
            }
            LogManager.SystemLogger.Debug("等待Word初始化结束");
        }

        public static void KillWordProcess()
        {
            Action<string> f = (string pName) =>
            {
                try
                {
                    var pro = Process.GetProcessesByName(pName);
                    foreach (var p in pro)
                    {
                        try
                        {
                            // Only processes with no main window title are killed; Word or WPS
                            // instances showing a window are left running.
                            if (string.IsNullOrEmpty(p.MainWindowTitle))
                            {
                                LogManager.SystemLogger.Debug(string.Format("关闭Word进程,PID:{0}", p.Id));
                                p.Kill();
                            }
                        }
                        catch (System.Exception exp)
                        {
                            LogManager.SystemLogger.Error(exp);
                        }
                    }
                }
                catch (System.Exception exp)
                {
                    LogManager.SystemLogger.Error(exp);
                }
            };
            // Process names are given without the .exe extension, as GetProcessesByName expects.
            f("winword");
            f("wps");
        }
    }

    public class WordStatus
    {
        public ApplicationClassWrapper WordHandle { get; set; }
        public bool IsFinished { get; set; } = false;
    }

    public static class Win32Api
    {
        public const int WM_CLOSE = 0x0010;

        [DllImport("user32.dll", EntryPoint="FindWindow")]
        private extern static IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "PostMessage")]
        private extern static int PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        public static bool CloseWindow(string lpClassName, string lpWindowName)
        {
            var ptr = Win32Api.FindWindow(lpClassName, lpWindowName);
            if (ptr != IntPtr.Zero)
            {
                // PostMessage queues WM_CLOSE without waiting, so true means the window was found,
                // not that it has closed.
                PostMessage(ptr, Win32Api.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                return true;
            }
            return false;
        }
    }
}
