using System.Diagnostics;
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

		public static void StartScreenshots()
		{
            
		}

		public static void KillScreenshots()
		{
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
