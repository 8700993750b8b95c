using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using milefen.Court.Client.Core;
using System.Configuration;

namespace milefen.Court.Client.Infrastructure.Utils
{
	public class ScreenshotsProcessManager
	{
		private static readonly string _processName = "ralraTec_Screenshots";

		private static object _processLock = new object();

		private static Timer _timer;

		/// <summary>
		/// 守护检查间隔（毫秒）
		/// </summary>
		private const int CheckInterval = 5000;

        //云同步
        private static bool isNewCloudSync = "1".Equals(ConfigurationManager.AppSettings["CloudSync"]);

        private static void TimeCallback(object obj)
		{
			lock (_processLock)
			{
				Process[] processesByName = Process.GetProcessesByName(_processName);
				// Anything other than exactly two processes with this name counts as not running,
				// so restart is attempted.
				if (processesByName == null || processesByName.Length != 2)
				{
					LogManager.SystemLogger.Info("检测到截屏进程未启动，正在恢复…");
					StartScreenshots();
				}
			}
		}

		/// <summary>
		/// Starts the screenshots program that lies beside this program (on Windows ralraTec_Screenshots.exe;
		/// under Mono its native bundle ralraTec_Screenshots, see stubs/ScreenshotsHost) in that folder, after
		/// ending what is left of a broken run so the new one can open its port. The first call starts the
		/// watchdog timer, which calls this again whenever the program is not running as its two processes.
		/// </summary>
		public static void StartScreenshots()
		{
			try
			{
				lock (_processLock)
				{
					if (_timer == null)
					{
						_timer = new Timer(TimeCallback, null, CheckInterval, CheckInterval);
					}
					foreach (Process process in Process.GetProcessesByName(_processName))
					{
						process.Kill();
						process.WaitForExit(5000);
					}
					string folder = AppDomain.CurrentDomain.BaseDirectory;
					Process.Start(new ProcessStartInfo(Path.Combine(folder, _processName)) { WorkingDirectory = folder, UseShellExecute = false });
				}
			}
			catch (Exception ex)
			{
				LogManager.SystemLogger.Error(ex, "启动截屏同步进程失败！");
			}
		}

		public static void KillScreenshots()
		{
			// Under the watchdog's lock, so a check in progress cannot start the program again meanwhile.
			lock (_processLock)
            try
			{
                // Does nothing unless the CloudSync app setting is "1", read once when the class
                // loads.
                if (!isNewCloudSync)
                {
                    return;
                }
				// The watchdog timer is stopped first so its callback does not relaunch the
				// processes being killed.
				_timer?.Dispose();
                Process[] processesByName = Process.GetProcessesByName("ralraTec_Screenshots");
                foreach (Process process in processesByName)
                {
                    // Kill follows CloseMainWindow without waiting; any failure is logged, not
                    // thrown.
                    process.CloseMainWindow();
                    process.Kill();
                }
			}
			catch (System.Exception ex)
			{
				LogManager.SystemLogger.Error(ex, "关闭截屏同步进程失败！");
			}
		}
	}
}
