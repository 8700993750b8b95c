using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using static milefen.Court.Client.Tests.ClientStartTests;

namespace milefen.Court.Client.Tests
{
    /// <summary>
    /// Issue 10: the host launches a hearing over the control channel (TCP ListenPort) and drives the court;
    /// the client runs as a program against an in-process CourtServer and the broker.
    /// </summary>
    public class HearingTests
    {
        [Fact]
        public void TheHostsStartOpensTheTrialOnTheServerAndAnUnknownCaseFails()
        {
            using (var h = new Hearing())
            {
                h.Send(new { operation = "processControl", controlType = 1, caseName = "（2026）未知1号", caseData = new { xyId = h.CourtId, soundCardMac = "" }, templateUrl = "" });
                var failed = h.Next(Hearing.Answer(1), 60);
                Assert.Equal("failed", (string)failed["result"]);
                h.Next(m => (string)m["type"] == "viewLoadStatus" && (string)m["status"] == "error", 10);

                h.Launch();
                var trials = JArray.Parse(File.ReadAllText(Path.Combine(h.Data, "trials", "1001.json")));
                Assert.Equal(JTokenType.Null, trials.Single()["endTime"].Type);
                Assert.Equal(h.CourtId, (string)trials.Single()["courtId"]);
            }
        }

        /// <summary>A client with its own court, a CourtServer that knows case 1001 and the host's TCP connection.</summary>
        internal sealed class Hearing : IDisposable
        {
            public readonly string Dir = Path.Combine(Path.GetTempPath(), "hearing-" + Guid.NewGuid().ToString("N"));
            public readonly string CourtId = "H" + Guid.NewGuid().ToString("N").Substring(0, 8);
            public const string CaseNo = "（2026）测民初1001号";
            public string Data => Path.Combine(Dir, "court");
            public readonly Process Client;
            private readonly CourtServer.Server court;
            private readonly TcpClient tcp;
            private readonly bool brokerStartedHere;
            private readonly BlockingCollection<JObject> received = new BlockingCollection<JObject>();

            public Hearing()
            {
                int listenPort = FreePort(), wsPort = FreePort(), courtPort = FreePort();
                Directory.CreateDirectory(Path.Combine(Data, "cases"));
                File.WriteAllText(Path.Combine(Data, "cases", "1001.json"), new JObject { ["caseInfoId"] = "1001", ["caseNo"] = CaseNo }.ToString());
                brokerStartedHere = !Answers(61613);
                if (brokerStartedHere) Script("start.sh");
                court = new CourtServer.Server(courtPort, Data);
                court.Start();
                Client = StartClient(Dir, CourtId, listenPort, wsPort, $"http://127.0.0.1:{courtPort}/");
                var deadline = DateTime.Now.AddSeconds(60);
                while (!Answers(listenPort))
                {
                    Assert.False(Client.HasExited, "the client ended before it listened on ListenPort");
                    Assert.True(DateTime.Now < deadline, "the client did not listen on ListenPort");
                    Thread.Sleep(200);
                }
                tcp = new TcpClient("127.0.0.1", listenPort);
                new Thread(() =>
                {
                    var reader = new JsonTextReader(new StreamReader(tcp.GetStream(), Encoding.UTF8)) { SupportMultipleContent = true };
                    try { while (reader.Read()) received.Add(JObject.Load(reader)); }
                    catch (Exception) { }
                }) { IsBackground = true }.Start();
            }

            public void Send(object command)
            {
                var b = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(command));
                tcp.GetStream().Write(b, 0, b.Length);
            }

            /// <summary>The next message from the client that matches (others are skipped).</summary>
            public JObject Next(Func<JObject, bool> match, int seconds)
            {
                var deadline = DateTime.Now.AddSeconds(seconds);
                while (received.TryTake(out var m, Math.Max(0, (int)(deadline - DateTime.Now).TotalMilliseconds)))
                    if (match(m)) return m;
                throw new TimeoutException("no matching message from the client; log: " + Log("System"));
            }

            /// <summary>The client's answer to a command of this control type (not the receipt sent first).</summary>
            public static Func<JObject, bool> Answer(int controlType) =>
                m => (string)m["action"] == "reply" && m["data"] is JObject d && (int?)d["controlType"] == controlType;

            /// <summary>Starts the hearing of case 1001 and waits for the view-loaded reply.</summary>
            public void Launch()
            {
                Send(new { operation = "processControl", controlType = 1, caseName = CaseNo, caseData = new { xyId = CourtId, soundCardMac = "AA-BB-CC-DD-EE-FF" }, templateUrl = "" });
                var reply = Next(Answer(1), 60);
                Assert.Equal("success", (string)reply["result"]);
                Assert.Equal("success", (string)Next(m => (string)m["type"] == "viewLoadStatus", 60)["status"]);
            }

            public string Log(string name)
            {
                var path = Path.Combine(Dir, "Log", DateTime.Now.ToString("yyyy-MM-dd"), name + ".log");
                return File.Exists(path) ? ReadShared(path) : "";
            }

            public void Dispose()
            {
                tcp?.Close();
                if (Client != null && !Client.HasExited) Client.Kill();
                court.Stop();
                if (brokerStartedHere) Script("stop.sh");
                try { Directory.Delete(Dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            }
        }
    }
}
