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
using DevExpress.Utils.MVVM;
using milefen.Court.Client.Core;
using milefen.Court.Client.Events;
using milefen.Court.Client.Infrastructure.Notify;
using milefen.Court.Client.Messages;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Local;
using Newtonsoft.Json.Linq;
using Xunit;

namespace milefen.Court.Client.Tests
{
    /// <summary>Issue 15: announcements, notices and the log upload at exit.</summary>
    public class ShutdownTests
    {
        [Fact]
        public void AnAnnouncementIsSpokenFromTheServersSpeechAndStoppingEndsIt()
        {
            var dir = Path.Combine(Path.GetTempPath(), "court-" + Guid.NewGuid().ToString("N"));
            var court = new CourtServer.Server(ClientStartTests.FreePort(), dir);
            court.Start();
            var client = InProcessClient.Start($"http://127.0.0.1:{court.Port}/");
            try
            {
                // 20 characters of court rules: 4 s of speech at the middle speed.
                Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFile"));
                client.Run(() => BroadcastManager.Save(new string('肃', 20), "证人到庭", "审判长入庭", "5"));
                // Stopped while its speech is still being fetched: it ends and does not start later.
                client.Run(() => { client.Click("barButtonItem1"); TtsService.Stop(); });
                Assert.True(Until(() => !client.Get(() => client.Model.Broadcasting), 1000), "stopping before the audio came did not end the announcement");
                Thread.Sleep(1500);
                Assert.False(client.Get(() => client.Model.Broadcasting), "the stopped announcement played");

                client.Run(() => client.Click("barButtonItem1"));
                Assert.True(Until(() => Directory.Exists(Path.Combine(dir, "tts")) && Directory.GetFiles(Path.Combine(dir, "tts")).Length == 2, 10000), "the server made no speech");
                Assert.True(Until(() => client.Get(() => client.Model.Broadcasting), 5000), "the announcement is not playing");
                Thread.Sleep(1000);
                Assert.True(client.Get(() => client.Model.Broadcasting), "the announcement ended before its audio");
                var stopped = Stopwatch.StartNew();
                TtsService.Stop();
                Assert.True(Until(() => !client.Get(() => client.Model.Broadcasting), 5000), "stopping did not end the announcement");
                Assert.True(stopped.ElapsedMilliseconds < 2000);
            }
            finally
            {
                client.Close();
                court.Stop();
            }
        }

        [Fact]
        public void ClosingTheClientDuringAHearingEndsItTellsTheCourtUploadsReportsAndClears()
        {
            using (var h = new HearingTests.Hearing())
            {
                // The launch as Hearing.Launch sends it; its reply and the view-loaded notice come in either order.
                h.Send(new { operation = "processControl", controlType = 1, caseName = HearingTests.Hearing.CaseNo, caseData = new { xyId = h.CourtId, soundCardMac = "AA-BB-CC-DD-EE-FF" }, templateUrl = "" });
                Func<JObject, bool> answer = HearingTests.Hearing.Answer(1, true), loaded = m => (string)m["type"] == "viewLoadStatus";
                var first = h.Next(m => answer(m) || loaded(m), 60);
                var second = h.Next(answer(first) ? loaded : answer, 60);
                Assert.Equal(("success", "success"), ((string)(first["result"] ?? first["status"]), (string)(second["result"] ?? second["status"])));
                var trialFile = Path.Combine(h.Dir, "TempFile", "trial.json");
                Assert.True(File.Exists(trialFile));
                h.Send(new { operation = "courtControl", controlType = 1 });
                Assert.Equal("success", (string)h.Next(m => (string)m["action"] == "reply" && (string)m["msg"] == "开庭成功" || (string)m["result"] == "failed", 60)["result"]);

                var connection = new ConnectionFactory("tcp://127.0.0.1:61613").CreateConnection();
                try
                {
                    var session = connection.CreateSession();
                    var heard = new System.Collections.Concurrent.BlockingCollection<string>();
                    session.CreateConsumer(SessionUtil.GetDestination(session, "topic://" + h.CourtId)).Listener += m => heard.Add(((ITextMessage)m).Text);
                    connection.Start();

                    h.Send(new { operation = "processControl", controlType = 2 });
                    Assert.True(h.Client.WaitForExit(60000), "the client did not end");
                    Assert.Equal(0, h.Client.ExitCode);
                    string closed = null;
                    while (closed == null && heard.TryTake(out var text, 5000))
                        if (text.Contains("\"Control\"")) closed = text;
                    Assert.NotNull(closed);
                    Assert.Equal((int)ControlType.ClientClosed, (int)JObject.Parse(closed)["messageMap"]["ControlContent"]);
                }
                finally { connection.Close(); }

                Assert.Equal("end", (string)JObject.Parse(File.ReadAllText(Path.Combine(h.Data, "trialMix", "1001.json")))["state"]);
                var report = (JObject)JArray.Parse(File.ReadAllText(Path.Combine(h.Data, "stats", "analysis.json"))).Last["value"];
                Assert.Equal(("1001", h.CourtId), ((string)report["caseInfoId"], (string)report["courtId"]));
                var upload = JArray.Parse(File.ReadAllText(Path.Combine(h.Data, "notes", "1001", "uploads.json"))).Last;
                Assert.Equal(("1", "Transform.rtf"), ((string)upload["fields"]["notesType"], (string)upload["files"][0]));
                Assert.True(File.Exists(Path.Combine(h.Data, "notes", "1001", "1", "Transform.rtf")));
                Assert.False(File.Exists(trialFile), "the trial was not cleared");
            }
        }

        [Fact]
        public void AfterTheClientExitsItsLogUploadHelperSendsTheDaysLogsToTheServer()
        {
            string dir = Path.Combine(Path.GetTempPath(), "client-" + Guid.NewGuid().ToString("N"));
            int listenPort = ClientStartTests.FreePort(), courtPort = ClientStartTests.FreePort();
            bool brokerStartedHere = !ClientStartTests.Answers(61613);
            if (brokerStartedHere) ClientStartTests.Script("start.sh");
            var court = new CourtServer.Server(courtPort, Path.Combine(dir, "court"));
            court.Start();
            var url = $"http://127.0.0.1:{courtPort}/";
            Process client = null;
            try
            {
                client = ClientStartTests.StartClient(dir, "T" + Guid.NewGuid().ToString("N").Substring(0, 8), listenPort, ClientStartTests.FreePort(), url);
                Assert.True(Until(() => ClientStartTests.Answers(listenPort) || client.HasExited, 60000) && !client.HasExited, "the client did not start");

                // The helper runs beside the client with the client's process id and the server's address.
                var helper = Path.Combine(dir, "milefen.Court.Client.UploadLog.exe");
                var args = Until(() => Directory.GetDirectories("/proc").Select(p => Read(Path.Combine(p, "cmdline")).Split('\0'))
                    .FirstOrDefault(a => a.Contains(helper)), 10000);
                Assert.NotNull(args);
                var inArgs = UploadLogInArgs.ParseBase64(args[Array.IndexOf(args, helper) + 1]);
                Assert.Equal((client.Id, url), (inArgs.ProcessId, inArgs.ControlCenterURL));

                using (var tcp = new System.Net.Sockets.TcpClient("127.0.0.1", listenPort))
                {
                    var quit = Encoding.UTF8.GetBytes("{\"operation\":\"processControl\",\"controlType\":2}");
                    tcp.GetStream().Write(quit, 0, quit.Length);
                    Assert.True(client.WaitForExit(30000), "the client did not end");
                }

                var zipName = "Log_" + DateTime.Now.ToString("yyyy-MM-dd") + ".zip";
                var uploaded = Until(() => Directory.Exists(Path.Combine(dir, "court", "logs"))
                    ? Directory.GetFiles(Path.Combine(dir, "court", "logs"), zipName, SearchOption.AllDirectories).FirstOrDefault() : null, 20000);
                Assert.NotNull(uploaded);
                using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(uploaded))
                    Assert.Contains(zip.Cast<ICSharpCode.SharpZipLib.Zip.ZipEntry>(), e => e.Name.EndsWith(".log"));
            }
            finally
            {
                if (client != null && !client.HasExited) client.Kill();
                court.Stop();
                if (brokerStartedHere) ClientStartTests.Script("stop.sh");
                try { Directory.Delete(dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            }
        }

        private static string Read(string path)
        {
            try { return File.ReadAllText(path); } catch (Exception) { return ""; }
        }

        private static T Until<T>(Func<T> get, int ms)
        {
            var deadline = DateTime.Now.AddMilliseconds(ms);
            T value;
            while (Equals(value = get(), default(T)) && DateTime.Now < deadline) Thread.Sleep(100);
            return value;
        }

        /// <summary>
        /// The main window and its view model in this process, on a UI thread of their own, with the
        /// services Program registers; the window is not shown, so no log-upload helper starts.
        /// </summary>
        private class InProcessClient
        {
            private static InProcessClient current;
            private MainView view;
            public MainViewModel Model;

            public static InProcessClient Start(string url)
            {
                ConfigurationService.LoadFormAppconfig();
                ConfigurationService.ControlCenterURL = url;
                if (current != null) return current;
                var client = new InProcessClient();
                Exception error = null;
                var ready = new ManualResetEvent(false);
                var thread = new Thread(() =>
                {
                    try
                    {
                        var ui = new Control { Visible = false };
                        var handle = ui.Handle;
                        MVVMContext.RegisterDefaultService(new EventAggregator(new ControlDispatcherFacade(ui)));
                        MVVMContext.RegisterDefaultService(new Service.MQ.ActiveMQMessageService());
                        MVVMContext.RegisterDefaultService(new MicrophoneManager());
                        client.view = new MainView();
                        handle = client.view.Handle;
                        var context = (MVVMContext)typeof(MainView).GetField("mvvmContext1", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(client.view);
                        client.Model = context.GetViewModel<MainViewModel>();
                    }
                    catch (Exception ex) { error = ex; }
                    ready.Set();
                    if (error == null) Application.Run();
                }) { IsBackground = true };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                Assert.True(ready.WaitOne(60000), "the main window was not made");
                Assert.Null(error);
                return current = client;
            }

            public void Run(Action action) => view.Invoke(action);

            public T Get<T>(Func<T> get) => (T)view.Invoke(get);

            public void Click(string item) =>
                ((DevExpress.XtraBars.BarItem)typeof(MainView).GetField(item, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(view)).PerformClick();

            /// <summary>The texts of the notice boxes open now.</summary>
            public string[] Notices() => Get(() => Application.OpenForms.OfType<MessageProcessBox>().Select(b => b.Controls["lbMessage"].Text).ToArray());

            public void Close()
            {
                Run(() => { foreach (var box in Application.OpenForms.OfType<MessageProcessBox>().ToList()) box.Close(); });
                // Its message loop ends with the test, so nothing keeps the test process up.
                view.BeginInvoke(new Action(Application.ExitThread));
                current = null;
            }
        }
    }
}
