using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Apache.NMS;
using Apache.NMS.ActiveMQ;
using Apache.NMS.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using static milefen.Court.Client.Tests.ClientStartTests;

namespace milefen.Court.Client.Tests
{
    /// <summary>
    /// The host launches a hearing over the control channel (TCP ListenPort) and drives the court;
    /// the client runs as a program against an in-process CourtServer and the broker.
    /// </summary>
    public class HearingTests
    {
        [Fact]
        public void TheHostsStartOpensTheTrialOnTheServerEndingOneOpenElsewhereAndAnUnknownCaseFails()
        {
            using (var h = new Hearing())
            {
                // The server holds no case by this name, so the launch answer is "failed" and the
                // view then reports "error". Each has its own timeout.
                h.Send(new { operation = "processControl", controlType = 1, caseName = "（2026）未知1号", caseData = new { xyId = h.CourtId, soundCardMac = "" }, templateUrl = "" });
                // Answer(1, true) matches only the process answer, the one carrying formHandle,
                // and skips the receipt sent before it.
                var failed = h.Next(Hearing.Answer(1, true), 60);
                Assert.Equal("failed", (string)failed["result"]);
                h.Next(m => (string)m["type"] == "viewLoadStatus" && (string)m["status"] == "error", 10);

                // A hearing of the case left open elsewhere is ended and a new one opened.
                var path = Path.Combine(h.Data, "trials", "1001.json");
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // Seeds an open trial of case 1001 (endTime null) under another court before the
                // launch. The launch must find this trial and end it.
                File.WriteAllText(path, "[{\"caseNums\":1,\"trialSessionId\":\"elsewhere\",\"courtId\":\"other\",\"endTime\":null}]");
                h.Launch();
                var trials = JArray.Parse(File.ReadAllText(path));
                // The seeded trial stays first and now has an endTime string. The new trial is
                // appended second, still open.
                Assert.Equal((2, JTokenType.String, JTokenType.Null), (trials.Count, trials[0]["endTime"].Type, trials[1]["endTime"].Type));
                Assert.Equal(h.CourtId, (string)trials[1]["courtId"]);
            }
        }

        [Fact]
        public void TheHostOpensPausesResumesAndClosesTheCourtAndEachStateIsPublished()
        {
            using (var h = new Hearing())
            {
                h.Launch();
                // The order matters: each command is answered before the next is sent, and Steps()
                // must read begin, suspend, recovery, end.
                foreach (var type in new[] { 1, 2, 3, 4 })
                {
                    h.Send(new { operation = "courtControl", controlType = type });
                    var reply = h.Next(Hearing.Answer(type), 60);
                    // On failure the message carries the reply and the client's System log.
                    Assert.True("success" == (string)reply["result"], reply.ToString() + h.Log("System"));
                    // Pausing and closing push the notes' links to the host.
                    if (type == 2 || type == 4) h.Next(m => (string)m["type"] == "notes" && ((string)m["recordContent"]).Contains("caseId=1001&trilNum=1&type=2"), 20);
                }
                var session = JObject.Parse(File.ReadAllText(Path.Combine(h.Data, "trialMix", "1001.json")));
                Assert.Equal(new[] { "begin", "suspend", "recovery", "end" }, h.Steps());
                // The MAC sent at Launch reaches the server without its dashes:
                // "AA-BB-CC-DD-EE-FF" becomes "AABBCCDDEEFF".
                Assert.Equal((Hearing.CaseNo, "AABBCCDDEEFF"), ((string)session["caseNo"], (string)session["mac"]));
                // Closing uploaded the notes.
                Assert.NotEmpty(Directory.GetFiles(Path.Combine(h.Data, "notes", "1001"), "*", SearchOption.AllDirectories));
                // Only this court's topic is listened on, since the consumer was made for CourtId.
                h.Topic(m => (string)m["messageType"] == "CourtState", 10);
            }
        }

        [Fact]
        public void OnTheHostsRestartTheProgramStartsAgainAndQuitsOnTheNextQuit()
        {
            using (var h = new Hearing())
            {
                // controlType 3 restarts the program. The old process must end, and a new one must
                // come up on the same ListenPort.
                h.Send(new { operation = "processControl", controlType = 3 });
                Assert.Equal("success", (string)h.Next(Hearing.Answer(3, true), 30)["result"]);
                Assert.True(h.Client.WaitForExit(30000), "the client did not end on restart");
                var deadline = DateTime.Now.AddSeconds(60);
                // The restarted program is not the Process held in Client, so its start is judged
                // only by ListenPort answering again.
                while (!Answers(h.ListenPort))
                {
                    Assert.True(DateTime.Now < deadline, "the client did not start again");
                    Thread.Sleep(200);
                }
                // This is a fresh connection, because the hearing's own one belonged to the client
                // that ended.
                using (var tcp = new TcpClient("127.0.0.1", h.ListenPort))
                {
                    var b = Encoding.UTF8.GetBytes("{\"operation\":\"processControl\",\"controlType\":2}");
                    tcp.GetStream().Write(b, 0, b.Length);
                    deadline = DateTime.Now.AddSeconds(30);
                    // The quit is judged by ListenPort no longer answering, within 30 s.
                    while (Answers(h.ListenPort))
                    {
                        Assert.True(DateTime.Now < deadline, "the restarted client did not quit");
                        Thread.Sleep(200);
                    }
                }
            }
        }

        [Fact]
        public void FromTheRibbonTheCourtOpensPausesResumesAndClosesAndEvidenceExaminationGoesOnAndOff()
        {
            // With ribbon the client runs in an application domain of this process, so Click and
            // Confirm can reach its forms.
            using (var h = new Hearing(ribbon: true))
            {
                h.Launch();
                h.Click("btnOpenCourt");
                // A message without messageMap or Status fails the match instead of throwing,
                // through the null-conditional and int?.
                h.Topic(m => (string)m["messageType"] == "CourtState" && (int?)m["messageMap"]?["Status"] > 0, 30);
                var witness = Path.Combine(h.Data, "mics", h.CourtId + ".witness.json");
                // Evidence examination toggles: the first click writes operationType 1 to the
                // witness file, and the second writes 0.
                foreach (var limited in new[] { true, false })
                {
                    h.Click("btnEvidence");
                    h.Topic(m => (string)m["messageType"] == "Evidence", 30);
                    Assert.Equal(limited ? 1 : 0, (int)JObject.Parse(File.ReadAllText(witness))["operationType"]);
                }
                // The open item also resumes a paused court, so it appears twice in the sequence.
                foreach (var (item, step) in new[] { ("btnPauseCourt", "suspend"), ("btnOpenCourt", "recovery"), ("btnCloseCourt", "end") })
                {
                    h.Click(item);
                    // Only closing asks for confirmation. If no box shows within 10 s, Confirm
                    // returns silently and the step check then fails.
                    if (step == "end") h.Confirm();
                    h.Topic(m => (string)m["messageType"] == "CourtState", 30);
                    // Each click adds one step to the server's session, so the last step is the
                    // one just taken.
                    Assert.Equal(step, h.Steps().Last());
                }
            }
        }

        /// <summary>Runs in the client's application domain: clicks the main window's ribbon item named in "click".</summary>
        private static void ClickRibbonItem()
        {
            // Runs in the client's domain, so OpenForms lists the client's windows. First throws
            // if the main window is not open yet.
            var form = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().First(f => f.GetType().Name == "MainView");
            // The field name travels through domain data, because DoCallBack takes only a static
            // method without arguments.
            var item = form.GetType().GetField((string)AppDomain.CurrentDomain.GetData("click"), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
            // BeginInvoke lets the callback return without waiting for what the click opens, such
            // as the box Confirm answers.
            form.BeginInvoke(new Action(() => item.GetType().GetMethod("PerformClick").Invoke(item, null)));
        }

        /// <summary>Runs in the client's application domain: answers the confirmation box shown (within 10 s) with its first button (是).</summary>
        private static void ConfirmBox()
        {
            // Polls every 100 ms. After 10 s it returns without clicking anything.
            for (var deadline = DateTime.Now.AddSeconds(10); DateTime.Now < deadline; Thread.Sleep(100))
            {
                var box = System.Windows.Forms.Application.OpenForms.OfType<milefen.Court.Client.Infrastructure.Notify.ConfirmMessageBox>().FirstOrDefault();
                if (box != null) { box.BeginInvoke(new Action(() => ((System.Windows.Forms.IButtonControl)box.AcceptButton).PerformClick())); return; }
            }
        }

        /// <summary>A client with its own court, a CourtServer that knows case 1001 and the host's TCP connection.</summary>
        internal sealed class Hearing : IDisposable
        {
            // The host's copy of the client (milefen.Court.Client.Host…): closing asks no confirmation there.
            public readonly string Dir = Path.Combine(Path.GetTempPath(), "milefen.Court.Client.Host-" + Guid.NewGuid().ToString("N"));
            /// <summary>
            /// A court per hearing, "H" plus 8 hex digits (e.g. "H1a2b3c4d"), so topics and server
            /// files of different tests never meet.
            /// </summary>
            public readonly string CourtId = "H" + Guid.NewGuid().ToString("N").Substring(0, 8);
            public const string CaseNo = "（2026）测民初1001号";
            public string Data => Path.Combine(Dir, "court");
            public readonly Process Client;
            public readonly int ListenPort, WsPort;
            private readonly CourtServer.Server court;
            private readonly TcpClient tcp;
            private readonly bool brokerStartedHere;
            private readonly BlockingCollection<JObject> received = new BlockingCollection<JObject>(), published = new BlockingCollection<JObject>();
            private readonly IConnection broker;
            private Exception readError;
            private readonly StringBuilder seen = new StringBuilder();

            private readonly AppDomain domain;

            /// <summary>ribbon: the client runs in an application domain of this process, so that the test can click its ribbon.</summary>
            public Hearing(bool ribbon = false)
            {
                // Three free ports: the host's control channel, the WebSocket listener, and the
                // CourtServer.
                int listenPort = ListenPort = FreePort(), wsPort = WsPort = FreePort(), courtPort = FreePort();
                Directory.CreateDirectory(Path.Combine(Data, "cases"));
                // The only case the server knows. Its caseNo must equal CaseNo, which Launch sends
                // as caseName.
                File.WriteAllText(Path.Combine(Data, "cases", "1001.json"), new JObject { ["caseInfoId"] = "1001", ["caseNo"] = CaseNo }.ToString());
                // The broker is started, and in Dispose stopped, only when nothing already answers
                // on 61613. A broker that was running is left as it was.
                brokerStartedHere = !Answers(61613);
                if (brokerStartedHere) Script("start.sh");
                court = new CourtServer.Server(courtPort, Data);
                court.Start();
                broker = new ConnectionFactory("tcp://127.0.0.1:61613").CreateConnection();
                var session = broker.CreateSession();
                // Subscribed before the client starts, so no message the client publishes on its
                // court's topic is missed.
                session.CreateConsumer(SessionUtil.GetDestination(session, "topic://" + CourtId)).Listener += m => published.Add(JObject.Parse(((ITextMessage)m).Text));
                broker.Start();
                Client = StartClient(Dir, CourtId, listenPort, wsPort, $"http://127.0.0.1:{courtPort}/", !ribbon);
                if (ribbon)
                {
                    domain = AppDomain.CreateDomain("client", null, new AppDomainSetup { ApplicationBase = Dir + Path.DirectorySeparatorChar, ConfigurationFile = Path.Combine(Dir, "milefen.Court.Client.exe.config") });
                    var thread = new Thread(() => domain.ExecuteAssembly(Path.Combine(Dir, "milefen.Court.Client.exe"))) { IsBackground = true };
                    // The client's forms need an STA thread. As a background thread it cannot keep
                    // the test host alive.
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                }
                var deadline = DateTime.Now.AddSeconds(60);
                while (!Answers(listenPort))
                {
                    // Client can be null, so a missing process counts as not ended.
                    Assert.False(Client?.HasExited == true, "the client ended before it listened on ListenPort");
                    Assert.True(DateTime.Now < deadline, "the client did not listen on ListenPort");
                    Thread.Sleep(200);
                }
                tcp = new TcpClient("127.0.0.1", listenPort);
                new Thread(() =>
                {
                    // Every object the client sends is queued. A read error ends the loop and is
                    // kept for the timeout message in Take.
                    var read = Objects(tcp.GetStream());
                    try { while (true) received.Add(read()); }
                    catch (Exception ex) { readError = ex; }
                }) { IsBackground = true }.Start();
            }

            /// <summary>The steps of case 1001's panel-hearing session on the server.</summary>
            public string[] Steps() =>
                JObject.Parse(File.ReadAllText(Path.Combine(Data, "trialMix", "1001.json")))["steps"].Select(s => (string)s["step"]).ToArray();

            public void Click(string item)
            {
                domain.SetData("click", item);
                domain.DoCallBack(ClickRibbonItem);
            }

            public void Confirm() => domain.DoCallBack(ConfirmBox);

            public void Send(object command)
            {
                var b = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(command));
                tcp.GetStream().Write(b, 0, b.Length);
            }

            /// <summary>The next message from the client that matches (others are skipped).</summary>
            public JObject Next(Func<JObject, bool> match, int seconds) => Take(received, match, seconds);

            /// <summary>The next message on the court's topic that matches.</summary>
            public JObject Topic(Func<JObject, bool> match, int seconds) => Take(published, match, seconds);

            private JObject Take(BlockingCollection<JObject> from, Func<JObject, bool> match, int seconds)
            {
                var deadline = DateTime.Now.AddSeconds(seconds);
                // The wait shrinks to what is left of the deadline. Math.Max keeps it at zero or
                // above, since TryTake rejects negative timeouts and -1 means waiting forever.
                while (from.TryTake(out var m, Math.Max(0, (int)(deadline - DateTime.Now).TotalMilliseconds)))
                {
                    // Every message taken is recorded, matched or not, so a timeout shows the
                    // whole history.
                    seen.AppendLine(m.ToString(Formatting.None));
                    if (match(m)) return m;
                }
                throw new TimeoutException($"no matching message ({readError}) after:\n{seen}log: " + Log("System"));
            }

            /// <summary>The client's answer to a process (else court) command of this control type, not the receipt sent first.</summary>
            public static Func<JObject, bool> Answer(int controlType, bool process = false) =>
                m => (string)m["action"] == "reply" && m["data"] is JObject d && (int?)d["controlType"] == controlType && d["formHandle"] != null == process;

            /// <summary>Starts the hearing of case 1001 and waits for the answer and the view-loaded message (in either order).</summary>
            public void Launch()
            {
                Send(new { operation = "processControl", controlType = 1, caseName = CaseNo, caseData = new { xyId = CourtId, soundCardMac = "AA-BB-CC-DD-EE-FF" }, templateUrl = "" });
                JObject reply = null, loaded = null;
                // The non-short-circuit & runs both assignments for every message. The match holds
                // once the reply and the view status have both been seen, in either order.
                Next(m => (reply = Answer(1, true)(m) ? m : reply) != null & (loaded = (string)m["type"] == "viewLoadStatus" ? m : loaded) != null, 60);
                Assert.Equal(("success", "success"), ((string)reply["result"], (string)loaded["status"]));
            }

            public string Log(string name)
            {
                // The client's log is looked for in today's dated folder. An empty string comes
                // back when it is absent.
                var path = Path.Combine(Dir, "Log", DateTime.Now.ToString("yyyy-MM-dd"), name + ".log");
                return File.Exists(path) ? ReadShared(path) : "";
            }

            public void Dispose()
            {
                if (domain != null)
                {
                    // The ribbon client is asked to quit through the control channel, and given 3
                    // s to do so.
                    Send(new { operation = "processControl", controlType = 2 });
                    // The domain is not unloaded: under Mono the unload can wait forever on a client thread and
                    // keep the test host from ending.
                    Thread.Sleep(3000);
                }
                // The host connection and broker close first. The client's processes end before
                // the court server and the broker stop.
                tcp?.Close();
                broker?.Close();
                if (Client != null && !Client.HasExited) Client.Kill();
                EndProcessesIn(Dir);
                court.Stop();
                if (brokerStartedHere) Script("stop.sh");
                // A directory still in use is left behind rather than failing the test.
                try { Directory.Delete(Dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            }
        }
    }
}
