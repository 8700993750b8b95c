using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using milefen.Court.Client.Infrastructure.Utils;
using Newtonsoft.Json.Linq;
using Xunit;

namespace milefen.Court.Client.Infrastructure.Tests
{
    /// <summary>
    /// Runs the screenshots program from this test's folder and checks that it comes back after
    /// being killed, and that it stays down after KillScreenshots.
    /// </summary>
    public class ScreenshotsWatchdogTests
    {
        /// <summary>The copies started from this test's folder (by their command line), no others of the machine.</summary>
        private static Process[] Running() => Process.GetProcessesByName("ralraTec_Screenshots")
            .Where(p => { try { return File.ReadAllText($"/proc/{p.Id}/cmdline").Contains(AppDomain.CurrentDomain.BaseDirectory); } catch (IOException) { return false; } }).ToArray();

        /// <summary>
        /// Polls every 200 ms and fails the test with the given text once 30 s have passed.
        /// </summary>
        private static void WaitFor(Func<bool> condition, string what)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "timed out waiting until " + what);
                Thread.Sleep(200);
            }
        }

        /// <summary>Sends a command to the abutment port and reads the reply; null while nothing answers.</summary>
        private static JObject Ask(int port, string command)
        {
            try
            {
                // The 5 s receive timeout turns a silent peer into an IOException, so Ask returns
                // null instead of blocking.
                using (var tcp = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 5000 })
                {
                    var bytes = Encoding.UTF8.GetBytes(command);
                    tcp.GetStream().Write(bytes, 0, bytes.Length);
                    var buffer = new byte[4096];
                    // Only the first read is parsed, so the reply must come in one piece of at
                    // most 4096 bytes.
                    int n = tcp.GetStream().Read(buffer, 0, buffer.Length);
                    return JObject.Parse(Encoding.UTF8.GetString(buffer, 0, n));
                }
            }
            catch (SocketException) { return null; }
            catch (IOException) { return null; }
        }

        [Fact]
        public void Watchdog_starts_the_screenshots_program_starts_it_again_when_killed_and_KillScreenshots_ends_it()
        {
            // Binding port 0 makes the OS pick a free port. The listener is stopped at once so the
            // program can bind that port itself.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            // ListenPort must be written into the program's config before it starts, because Ask
            // talks to the port chosen above.
            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ralraTec_Screenshots.exe.config");
            var xml = XDocument.Load(config);
            xml.Descendants("add").Single(e => (string)e.Attribute("key") == "ListenPort").SetAttributeValue("value", port);
            xml.Save(config);
            try
            {
                ScreenshotsProcessManager.StartScreenshots();
                // Exactly two copies from this folder are expected while the program runs.
                WaitFor(() => Running().Length == 2, "the program runs");
                WaitFor(() => Ask(port, "{\"actiontype\":\"status\"}") != null, "its abutment port answers");
                Assert.Equal("reply", (string)Ask(port, "{\"actiontype\":\"status\"}")["actiontype"]);

                // The ids are taken before the kill so the next wait can tell new copies from the
                // killed ones.
                var first = Running().Select(p => p.Id).ToArray();
                foreach (var p in Running()) p.Kill();
                WaitFor(() => Running().Length == 2 && !Running().Any(p => first.Contains(p.Id)), "the watchdog starts it again");
                WaitFor(() => Ask(port, "{\"actiontype\":\"status\"}") != null, "its abutment port answers again");

                ScreenshotsProcessManager.KillScreenshots();
                WaitFor(() => Running().Length == 0, "KillScreenshots ends it");
                // Waits a further 6 s so that a copy started late by the watchdog would show up
                // and fail the check below.
                Thread.Sleep(6000);
                Assert.Empty(Running());
            }
            finally
            {
                // Kills any leftover copies so a failed assert does not leave processes running
                // for later tests.
                foreach (var p in Running()) p.Kill();
            }
        }
    }
}
