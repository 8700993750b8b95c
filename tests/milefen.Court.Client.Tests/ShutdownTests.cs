using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Apache.NMS;
using Apache.NMS.ActiveMQ;
using Apache.NMS.Util;
using milefen.Court.Client.Core;
using milefen.Court.Client.Infrastructure.Notify;
using milefen.Court.Client.Messages;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Local;
using Newtonsoft.Json.Linq;
using Xunit;

namespace milefen.Court.Client.Tests
{
    /// <summary>Announcements, notices and the log upload at exit.</summary>
    public class ShutdownTests
    {
        [Fact]
        public void ClosingTheClientDuringAHearingEndsItTellsTheCourtUploadsReportsAndClears()
        {
            using (var h = new HearingTests.Hearing())
            {
                // The launch as Hearing.Launch sends it; its reply and the view-loaded notice come in either order.
                h.Send(new { operation = "processControl", controlType = 1, caseName = HearingTests.Hearing.CaseNo, caseData = new { xyId = h.CourtId, soundCardMac = "AA-BB-CC-DD-EE-FF" }, templateUrl = "" });
                Func<JObject, bool> answer = HearingTests.Hearing.Answer(1, true), loaded = m => (string)m["type"] == "viewLoadStatus";
                var first = h.Next(m => answer(m) || loaded(m), 60);
                // Whichever message came first, this waits for the other one, so the test accepts
                // both orders.
                var second = h.Next(answer(first) ? loaded : answer, 60);
                // The launch reply carries "result" and the view-loaded notice carries "status",
                // so each falls back to the other field.
                Assert.Equal(("success", "success"), ((string)(first["result"] ?? first["status"]), (string)(second["result"] ?? second["status"])));
                var trialFile = Path.Combine(h.Dir, "TempFile", "trial.json");
                Assert.True(File.Exists(trialFile));
                // The notes open on a worker thread, which saves them last (the empty file becomes a package); the quit
                // comes once they are open, as a user's would.
                var notes = new FileInfo(Path.Combine(h.Dir, "TempFile", "Notes", h.CourtId, "1001_1", "Summary.docx"));
                Assert.True(Until(() => { notes.Refresh(); return notes.Exists && notes.Length > 0; }, 30000), "the notes did not open");
                h.Send(new { operation = "courtControl", controlType = 1 });
                // A failed result also ends the wait, so a refused opening fails the assertion at
                // once instead of running to the timeout.
                Assert.Equal("success", (string)h.Next(m => (string)m["action"] == "reply" && (string)m["msg"] == "开庭成功" || (string)m["result"] == "failed", 60)["result"]);

                // Subscribe before the quit. A topic holds nothing for a subscriber that joins
                // later, so the close notice would be lost.
                var connection = new ConnectionFactory("tcp://127.0.0.1:61613").CreateConnection();
                try
                {
                    var session = connection.CreateSession();
                    var heard = new System.Collections.Concurrent.BlockingCollection<string>();
                    session.CreateConsumer(SessionUtil.GetDestination(session, "topic://" + h.CourtId)).Listener += m => heard.Add(((ITextMessage)m).Text);
                    // No messages are delivered to the listener until the connection is started.
                    connection.Start();
                    // A host on the WebSocket port as well: its connection is closed at the quit.
                    var wsClosed = new ManualResetEventSlim();
                    var ws = new WebSocketSharp.WebSocket($"ws://127.0.0.1:{h.WsPort}/");
                    ws.OnClose += (s, e) => wsClosed.Set();
                    ws.Connect();

                    h.Send(new { operation = "processControl", controlType = 2 });
                    Assert.True(h.Client.WaitForExit(60000), "the client did not end");
                    Assert.Equal(0, h.Client.ExitCode);
                    Assert.True(wsClosed.Wait(10000), "the WebSocket host's connection was not closed");
                    string closed = null;
                    // Other messages on the court's topic are skipped. The loop gives up once 5 s
                    // pass with nothing new, leaving closed null.
                    while (closed == null && heard.TryTake(out var text, 5000))
                        if (text.Contains("\"Control\"")) closed = text;
                    Assert.NotNull(closed);
                    Assert.Equal((int)ControlType.ClientClosed, (int)JObject.Parse(closed)["messageMap"]["ControlContent"]);
                }
                finally { connection.Close(); }

                // After the exit, the court server's files show what the client sent: the hearing
                // ended, the analysis report, and the notes upload.
                Assert.Equal("end", (string)JObject.Parse(File.ReadAllText(Path.Combine(h.Data, "trialMix", "1001.json")))["state"]);
                var report = (JObject)JArray.Parse(File.ReadAllText(Path.Combine(h.Data, "stats", "analysis.json"))).Last["value"];
                Assert.Equal(("1001", h.CourtId), ((string)report["caseInfoId"], (string)report["courtId"]));
                var upload = JArray.Parse(File.ReadAllText(Path.Combine(h.Data, "notes", "1001", "uploads.json"))).Last;
                Assert.Equal(("2", "Summary.docx"), ((string)upload["fields"]["notesType"], (string)upload["files"][0]));
                Assert.True(File.Exists(Path.Combine(h.Data, "notes", "1001", "1", "Transform.rtf")));
                Assert.False(File.Exists(trialFile), "the trial was not cleared");
            }
        }

        [Fact]
        public void AfterTheClientExitsItsLogUploadHelperSendsTheDaysLogsToTheServer()
        {
            string dir = Path.Combine(Path.GetTempPath(), "client-" + Guid.NewGuid().ToString("N"));
            int listenPort = ClientStartTests.FreePort(), courtPort = ClientStartTests.FreePort();
            // The broker is started only if nothing answers on its port, and only a broker started
            // here is stopped at the end.
            bool brokerStartedHere = !ClientStartTests.Answers(61613);
            if (brokerStartedHere) ClientStartTests.Script("start.sh");
            var court = new CourtServer.Server(courtPort, Path.Combine(dir, "court"));
            court.Start();
            var url = $"http://127.0.0.1:{courtPort}/";
            Process client = null;
            try
            {
                client = ClientStartTests.StartClient(dir, "T" + Guid.NewGuid().ToString("N").Substring(0, 8), listenPort, ClientStartTests.FreePort(), url);
                // A client that dies during start-up ends the wait early, and the second check
                // then fails.
                Assert.True(Until(() => ClientStartTests.Answers(listenPort) || client.HasExited, 60000) && !client.HasExited, "the client did not start");

                // The helper runs beside the client with the client's process id and the server's address.
                var helper = Path.Combine(dir, "milefen.Court.Client.UploadLog.exe");
                // Finds the helper among running processes by its command line, whose arguments
                // are separated by NUL characters. A process that ends mid-scan reads as empty
                // rather than throwing.
                var args = Until(() => Directory.GetDirectories("/proc").Select(p => Read(Path.Combine(p, "cmdline")).Split('\0'))
                    .FirstOrDefault(a => a.Contains(helper)), 10000);
                Assert.NotNull(args);
                // The argument right after the helper's path is its encoded input.
                var inArgs = UploadLogInArgs.ParseBase64(args[Array.IndexOf(args, helper) + 1]);
                Assert.Equal((client.Id, url), (inArgs.ProcessId, inArgs.ControlCenterURL));

                using (var tcp = new System.Net.Sockets.TcpClient("127.0.0.1", listenPort))
                {
                    var quit = Encoding.UTF8.GetBytes("{\"operation\":\"processControl\",\"controlType\":2}");
                    tcp.GetStream().Write(quit, 0, quit.Length);
                    Assert.True(client.WaitForExit(30000), "the client did not end");
                }

                // The expected archive is named by today's local date.
                var zipName = "Log_" + DateTime.Now.ToString("yyyy-MM-dd") + ".zip";
                // The logs folder exists only after an upload, so it is checked before the search
                // to avoid a missing-directory error.
                var uploaded = Until(() => Directory.Exists(Path.Combine(dir, "court", "logs"))
                    ? Directory.GetFiles(Path.Combine(dir, "court", "logs"), zipName, SearchOption.AllDirectories).FirstOrDefault() : null, 20000);
                Assert.NotNull(uploaded);
                using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(uploaded))
                    Assert.Contains(zip.Cast<ICSharpCode.SharpZipLib.Zip.ZipEntry>(), e => e.Name.EndsWith(".log"));
            }
            finally
            {
                // Cleanup runs even when an assertion failed, so no client, helper or broker
                // outlives the test.
                if (client != null && !client.HasExited) client.Kill();
                ClientStartTests.EndProcessesIn(dir);
                court.Stop();
                if (brokerStartedHere) ClientStartTests.Script("stop.sh");
                // Files may still be held when the folder is deleted, so a failed delete is
                // ignored.
                try { Directory.Delete(dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            }
        }

        private static string Read(string path)
        {
            try { return File.ReadAllText(path); } catch (Exception) { return ""; }
        }

        /// <summary>
        /// Polls every 100 ms until get returns a non-default value or the time runs out, and
        /// returns the last value, so a timeout yields false or null for the caller to assert on.
        /// get always runs at least once, even with ms of 0.
        /// </summary>
        private static T Until<T>(Func<T> get, int ms)
        {
            var deadline = DateTime.Now.AddMilliseconds(ms);
            T value;
            while (Equals(value = get(), default(T)) && DateTime.Now < deadline) Thread.Sleep(100);
            return value;
        }
    }

    /// <summary>Announcements and notices in the running client (its domain, a hearing open).</summary>
    [Collection("notes")]
    public class AnnouncementTests : IClassFixture<NotesHearing>
    {
        private readonly NotesHearing hearing;

        public AnnouncementTests(NotesHearing hearing) { this.hearing = hearing; }

        [Fact]
        public void AnAnnouncementIsSpokenFromTheServersSpeechAndStoppingEndsIt()
        {
            var driver = hearing.Driver;
            var tts = Path.Combine(hearing.Dir, "court", "tts");
            // 20 characters of court rules: 4 s of speech at the middle speed.
            driver.Settings(true, new string('肃', 20), "证人到庭", 5);
            // Stopped while its speech is still being fetched: it ends and does not start later.
            driver.Announce(stopAtOnce: true);
            // Stopping before the audio arrives must end the announcement. The pause then checks
            // that it does not start late.
            NotesHearing.Until(() => !driver.Broadcasting(), 1, "stopping before the audio came did not end the announcement");
            Thread.Sleep(1500);
            Assert.False(driver.Broadcasting(), "the stopped announcement played");

            driver.Announce(stopAtOnce: false);
            NotesHearing.Until(() => Directory.Exists(tts) && Directory.GetFiles(tts).Length == 2, 10, "the server made no speech");
            NotesHearing.Until(() => driver.Broadcasting(), 5, "the announcement is not playing");
            // The speech lasts about 4 s, so 1 s in it must still be playing.
            Thread.Sleep(1000);
            Assert.True(driver.Broadcasting(), "the announcement ended before its audio");
            var stopped = Stopwatch.StartNew();
            driver.StopSpeech();
            NotesHearing.Until(() => !driver.Broadcasting(), 5, "stopping did not end the announcement");
            // Stopping must take effect well before the 4 s speech would have ended by itself.
            Assert.True(stopped.ElapsedMilliseconds < 2000);
        }

        [Fact]
        public void WaitAndWarningBoxesAndNoticesShowAndCloseAsTheViewModelAsks()
        {
            var driver = hearing.Driver;
            driver.WaitForm(true);
            Assert.Contains("请稍候……", driver.Notices());
            driver.WaitForm(false);
            Assert.DoesNotContain("请稍候……", driver.Notices());

            driver.Notify(ProcessingState.WarningShow, true, "音频中断");
            NotesHearing.Until(() => driver.Notices().Contains("音频中断"), 5, "no warning box");
            // Clear without a warning closes the open warning box.
            driver.Notify(ProcessingState.Clear, false, null);
            NotesHearing.Until(() => !driver.Notices().Contains("音频中断"), 5, "the warning box stayed");

            driver.Notify(ProcessingState.Message, false, "上传成功");
            driver.Notify(ProcessingState.Error, false, "上传失败");
            NotesHearing.Until(() => driver.Notices().Contains("上传成功") && driver.Notices().Contains("上传失败"), 5, "no notices");
            // Message and error notices close on their own within 8 s.
            NotesHearing.Until(() => !driver.Notices().Any(n => n.StartsWith("上传")), 8, "the notices did not close by themselves");
        }
    }

    public partial class Driver
    {
        /// <summary>In 设置 → 系统设置: the mode, the court-rules and witness announcements and their speed, and (given a name)
        /// the first microphone's name and language; then 保存.</summary>
        public void Settings(bool learning, string rules, string witness, int speed, string mic = null, string language = null)
        {
            Click("btnSystemSetting");
            // The microphone rows are awaited only when a name is given, because only then is the
            // first row used.
            NotesHearing.Until(() => OnUI(() => Form("SettingsView")?.Visible == true && (mic == null || ((Control)Target("SettingsView.panelMics")).Controls.Count > 0)),
                15, "the settings dialog did not open with its microphones");
            OnUI(() =>
            {
                ((CheckBox)Target("SettingsView.checkLearning")).Checked = learning;
                ((Control)Target("SettingsView.textTrailRules")).Text = rules;
                ((Control)Target("SettingsView.textWitnessesArrived")).Text = witness;
                ((NumericUpDown)Target("SettingsView.numSpeak")).Value = speed;
                if (mic != null)
                {
                    var row = ((Control)Target("SettingsView.panelMics")).Controls[0];
                    ((Control)Field(row, "textMicName")).Text = mic;
                    ((Control)Field(row, "comboBoxLanguage")).Text = language;
                }
                ((Button)Target("SettingsView.btnSave")).PerformClick();
                // OnUI needs a result, and this one is discarded.
                return 0;
            });
        }

        /// <summary>Clicks the court-rules announcement; stopAtOnce stops the speech in the same step.</summary>
        public void Announce(bool stopAtOnce) => OnUI(() =>
        {
            ((DevExpress.XtraBars.BarItem)Field(Form("MainView"), "barButtonItem1")).PerformClick();
            // Stopping inside the same UI step means no other UI work runs between the click and
            // the stop.
            if (stopAtOnce) TtsService.Stop();
            return 0;
        });

        public void StopSpeech() => TtsService.Stop();

        public bool Broadcasting() => OnUI(() => Model().Broadcasting);

        public void WaitForm(bool show) => OnUI(() => { Model().ShowOrCloseWaitForm(show); return 0; });

        public void Notify(ProcessingState state, bool warning, string text) =>
            OnUI(() => { Model().EventAggregator.Notify(new NotificationMessage { State = state, IsWarningShow = warning, Text = text }); return 0; });

        /// <summary>The texts of the notice boxes open now.</summary>
        public string[] Notices() => OnUI(() => Application.OpenForms.OfType<MessageProcessBox>().Select(b => b.Controls["lbMessage"].Text).ToArray());
    }
}
