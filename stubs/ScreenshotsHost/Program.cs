// Stand-in for ralraTec_Screenshots, the screenshots program that milefen.Court.Client.Infrastructure's ScreenshotsProcessManager keeps
// running and that hosts milefen.Court.Client.Screenshots.Abutment's abutment server (the program itself, which captures and syncs the screens,
// is not in this project). It does the host's part: opens milefen.Court.Client.Screenshots.Abutment's PreposeService on the port of the
// ListenPort setting (or of its first argument) and stays up. It runs as the two processes of its name that
// the watchdog counts: this host and a capture worker (argument "capture"), which ends with its host and
// which the host starts anew when a client asks for a restart ({"actiontype":"restart"}).
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using milefen.Court.Client.Core;
using milefen.Court.Client.Screenshots.Abutment;

namespace ScreenshotsHost
{
    internal static class Program
    {
        private static readonly object workerLock = new object();
        private static Process worker;

        private static void Main(string[] args)
        {
            if (args.Length == 1 && args[0] == "capture")
            {
                // Its input is a pipe from the host, which closes when the host ends.
                Console.In.ReadToEnd();
                return;
            }
            int port = int.Parse(args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["ListenPort"]);
            new PreposeService(port).Open();
            LogManager.ScreenLogger.Info($"截屏程序已启动，对接端口：{port}");
            RestartScreenshotsProcess.PropertyChanged += (s, e) =>
            {
                if (RestartScreenshotsProcess.IsRestart) StartWorker();
            };
            StartWorker();
            Thread.Sleep(Timeout.Infinite);
        }

        private static void StartWorker()
        {
            lock (workerLock)
            {
                if (worker != null && !worker.HasExited) worker.Kill();
                // The program file: this one, or under plain mono (no bundle) its .exe.
                string self = Process.GetCurrentProcess().MainModule.FileName;
                if (Path.GetFileNameWithoutExtension(self) != "ralraTec_Screenshots") self = Assembly.GetEntryAssembly().Location;
                worker = Process.Start(new ProcessStartInfo(self, "capture") { UseShellExecute = false, RedirectStandardInput = true });
            }
        }
    }
}
