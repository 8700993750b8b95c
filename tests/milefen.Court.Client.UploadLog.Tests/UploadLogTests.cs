/*
 * Runs the UploadLog program under mono as a separate process, from a temp copy of this test's
 * binaries, against a CourtServer.Server on a free loopback port whose data goes to a temp folder.
 * xUnit builds a new instance for each test, so each test gets its own program copy, data folder
 * and server. Dispose stops the server and deletes both folders. Each test passes one
 * UploadLogInArgs, encoded with ToBase64, that names the server URL and a process id to watch. The
 * tests check that an upload lands under data/logs only after that process has ended, and that the
 * program exits.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using milefen.Court.Client.Core;
using Newtonsoft.Json.Linq;
using Xunit;

namespace milefen.Court.Client.UploadLog.Tests
{
    /// <summary>milefen.Court.Client.UploadLog uploads the day's logs once the client has ended.</summary>
    public class UploadLogTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID names each instance's data folder, so uploads from one test never show up
        /// in another test's checks.
        /// </summary>
        private readonly string data = Path.Combine(Path.GetTempPath(), "court-" + Guid.NewGuid().ToString("N"));
        private readonly string program = Path.Combine(Path.GetTempPath(), "uploadlog-" + Guid.NewGuid().ToString("N"));
        private readonly CourtServer.Server server;
        private readonly string url;

        public UploadLogTests()
        {
            // milefen.Court.Client.UploadLog works beside itself (Log/<today>, TempFileZip), so it runs from a copy of its output.
            Directory.CreateDirectory(program);
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory)
                         .Where(f => f.EndsWith(".dll") || f.EndsWith(".exe") || f.EndsWith(".config")))
                File.Copy(file, Path.Combine(program, Path.GetFileName(file)));
            // Port 0 makes the OS choose a free port. The listener is stopped at once so the
            // server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = new CourtServer.Server(port, data);
            server.Start();
            url = $"http://127.0.0.1:{port}/";
        }

        /// <summary>
        /// Arguments are joined with spaces and not quoted. Base64 text has no spaces, so one
        /// encoded argument reaches the program as one argument.
        /// </summary>
        private Process Start(params string[] args) =>
            Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(program, "milefen.Court.Client.UploadLog.exe") + "\" " + string.Join(" ", args))
            {
                UseShellExecute = false,
                CreateNoWindow = true
            });

        [Fact]
        public void UploadsTodaysLogsAfterTheParentEnds()
        {
            // The folder is named by today's local date in yyyy-MM-dd form, under Log beside the
            // copied program.
            var today = Path.Combine(program, "Log", DateTime.Now.ToString("yyyy-MM-dd"));
            Directory.CreateDirectory(today);
            File.WriteAllText(Path.Combine(today, "System.log"), "system lines");
            File.WriteAllText(Path.Combine(today, "MQ.log"), "mq lines");
            // This sleeping process is the parent the program watches. Its id goes in ProcessId.
            var parent = Process.Start(new ProcessStartInfo("sleep", "60") { UseShellExecute = false });

            var args = new UploadLogInArgs { ControlCenterURL = url, ProcessId = parent.Id };
            var upload = Start(args.ToBase64());
            // The 2.5 s pause gives the program time to upload if it did not wait, so an absent
            // data/logs folder shows it is still waiting.
            System.Threading.Thread.Sleep(2500);
            Assert.False(Directory.Exists(Path.Combine(data, "logs")));   // the parent still runs
            parent.Kill();

            // Once the parent is killed, the program has 30 s to zip, upload and exit with code 0.
            Assert.True(upload.WaitForExit(30000));
            Assert.Equal(0, upload.ExitCode);
            // Single() also asserts that exactly one upload folder and exactly one zip exist.
            var folder = Directory.GetDirectories(Path.Combine(data, "logs")).Single();
            var zip = Directory.GetFiles(folder, "*.zip").Single();
            using (var archive = ZipFile.OpenRead(zip))
            {
                // Names are sorted so the check does not depend on entry order. The entries sit at
                // the zip's root, with no date folder.
                Assert.Equal(new[] { "MQ.log", "System.log" }, archive.Entries.Select(e => e.FullName).OrderBy(n => n));
                Assert.Equal("system lines", new StreamReader(archive.GetEntry("System.log").Open()).ReadToEnd());
            }
            // uploads.json is an array holding one record. Its fields show ah and caseId sent
            // empty, and courtId equal to the MAC address.
            var fields = JArray.Parse(File.ReadAllText(Path.Combine(folder, "uploads.json"))).Single()["fields"];
            Assert.Equal("", (string)fields["ah"]);
            Assert.Equal("", (string)fields["caseId"]);
            Assert.Equal(GetSystemInfoHelper.GetMacAddress(), (string)fields["courtId"]);
        }

        [Fact]
        public void AFailedUploadStillEndsTheHelper()
        {
            // This process has already exited, so the program should not wait and should go
            // straight to the upload.
            var parent = Process.Start(new ProcessStartInfo("true") { UseShellExecute = false });
            parent.WaitForExit();
            // A port is picked the same way but left closed, so the connection is refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);   // a port nothing listens on: the upload is refused
            listener.Start();
            var down = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
            listener.Stop();

            var upload = Start(new UploadLogInArgs { ControlCenterURL = down, ProcessId = parent.Id }.ToBase64());
            bool exited = upload.WaitForExit(30000);
            // A program that hangs is killed so it does not outlive the test.
            if (!exited) upload.Kill();
            Assert.True(exited, "the helper waits on after the failed upload");
        }

        [Fact]
        public void WithoutAnArgumentItWaitsAndUploadsNothing()
        {
            // With no argument the program keeps running. Three seconds without an exit pass the
            // check, then it is killed and the test confirms that nothing was uploaded.
            var upload = Start();
            Assert.False(upload.WaitForExit(3000));
            upload.Kill();
            Assert.False(Directory.Exists(Path.Combine(data, "logs")));
        }

        public void Dispose()
        {
            server.Stop();
            // An IOException is ignored so that a folder which can't be deleted does not fail the
            // run.
            try { Directory.Delete(data, true); Directory.Delete(program, true); } catch (IOException) { }
        }
    }
}
