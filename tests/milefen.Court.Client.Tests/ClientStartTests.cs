using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Apache.NMS;
using Apache.NMS.ActiveMQ;
using Apache.NMS.Util;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using Xunit;

namespace milefen.Court.Client.Tests
{
    /// <summary>
    /// The client as a program (mono milefen.Court.Client.exe, on the display the tests run under),
    /// with the ActiveMQ broker of stubs/ActiveMQ and a CourtServer, from a copy of its files whose
    /// settings name free ports and a court of its own.
    /// </summary>
    public class ClientStartTests
    {
        [Fact]
        public void TheClientShowsItsWindowListensToTheHostSubscribesToItsCourtAndClosesOnTheHostsCommand()
        {
            string dir = Path.Combine(Path.GetTempPath(), "client-" + Guid.NewGuid().ToString("N"));
            string courtId = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            int listenPort = FreePort(), wsPort = FreePort(), courtPort = FreePort();
            // The broker may already be running. Only a broker started here is stopped in the
            // finally block.
            bool brokerStartedHere = !Answers(61613);
            if (brokerStartedHere) Script("start.sh");
            // The court data lives under dir, so deleting dir at the end removes it too.
            var court = new CourtServer.Server(courtPort, Path.Combine(dir, "court"));
            court.Start();
            Process client = null;
            try
            {
                client = StartClient(dir, courtId, listenPort, wsPort, $"http://127.0.0.1:{courtPort}/");
                var deadline = DateTime.Now.AddSeconds(60);
                // Waits up to 60 s for the port and fails at once if the client has already
                // exited.
                while (!Answers(listenPort))
                {
                    Assert.False(client.HasExited, "the client ended before it listened on ListenPort");
                    Assert.True(DateTime.Now < deadline, "the client did not listen on ListenPort");
                    Thread.Sleep(200);
                }

                using (var tcp = new TcpClient("127.0.0.1", listenPort) { ReceiveTimeout = 20000 })
                {
                    var stream = tcp.GetStream();
                    Action<string> send = text => { var b = Encoding.UTF8.GetBytes(text); stream.Write(b, 0, b.Length); };
                    // Objects is used rather than JsonTextReader, for the reason given on Objects.
                    var read = Objects(stream);

                    // The main window answers with its handle.
                    send("{\"operation\":\"exportFunc\",\"funcName\":\"getWindowHandle\"}");
                    var handle = read();
                    Assert.Equal("getWindowHandle", (string)handle["functionName"]);
                    // A nonzero handle shows the main window was created.
                    Assert.True(long.Parse((string)handle["msg"]["windowHandle"]) != 0);
                    Assert.Empty(ProcessesOf(Path.Combine(dir, "ralraTec_Screenshots"))); // CloudSync "0": no screenshots program

                    // The WebSocket side of the host channel greets with the service state.
                    var greetings = new BlockingCollection<string>();
                    using (var ws = new WebSocket($"ws://127.0.0.1:{wsPort}/"))
                    {
                        ws.OnMessage += (s, e) => greetings.Add(e.IsText ? e.Data : Encoding.UTF8.GetString(e.RawData));
                        ws.Connect();
                        Assert.True(greetings.TryTake(out var greeting, 10000), "no greeting on WebSocketListenPort");
                        Assert.Equal("serviceStart", (string)JObject.Parse(greeting)["action"]);
                    }

                    // A text on the court's topic reaches the client's subscription (which logs it).
                    string text = "{\"probe\":\"" + Guid.NewGuid().ToString("N") + "\"}";
                    // The topic is named after this run's unique court id, so messages from other
                    // runs cannot match.
                    var connection = new ConnectionFactory("tcp://127.0.0.1:61613").CreateConnection();
                    try
                    {
                        var session = connection.CreateSession();
                        connection.Start();
                        var producer = session.CreateProducer(SessionUtil.GetDestination(session, "topic://" + courtId));
                        var message = producer.CreateTextMessage();
                        message.Text = text;
                        producer.Send(message);
                    }
                    finally { connection.Close(); }
                    // The log folder is named by today's date. A run that crosses midnight looks
                    // in the new day's folder.
                    var mqLog = Path.Combine(dir, "Log", DateTime.Now.ToString("yyyy-MM-dd"), "MQ.log");
                    deadline = DateTime.Now.AddSeconds(10);
                    while (!(File.Exists(mqLog) && ReadShared(mqLog).Contains(text)) && DateTime.Now < deadline) Thread.Sleep(200);
                    Assert.Contains(text, File.Exists(mqLog) ? ReadShared(mqLog) : "");

                    // Quit: the window closes and the program ends, freeing its ports.
                    send("{\"operation\":\"processControl\",\"controlType\":2}");
                    var reply = read();
                    // The quit reply echoes controlType 2.
                    Assert.Equal(("success", 2), ((string)reply["result"], (int)reply["data"]["controlType"]));
                }
                Assert.True(client.WaitForExit(30000), "the client did not end after the host's quit");
                Assert.Equal(0, client.ExitCode);
                // After exit the listening port must be free.
                Assert.False(Answers(listenPort));
            }
            finally
            {
                // Kill only if the client is still running. EndProcessesIn also ends its helpers.
                if (client != null && !client.HasExited) client.Kill();
                EndProcessesIn(dir);
                court.Stop();
                if (brokerStartedHere) Script("stop.sh");
                // Deletion errors are ignored, since a just-ended process may still hold files.
                try { Directory.Delete(dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            }
        }

        [Fact]
        public void WithCloudSyncTheClientKeepsTheScreenshotsProgramBesideItRunningAndEndsItWhenItQuits()
        {
            string dir = Path.Combine(Path.GetTempPath(), "client-" + Guid.NewGuid().ToString("N"));
            int listenPort = FreePort(), shotsPort = FreePort(), courtPort = FreePort();
            var court = new CourtServer.Server(courtPort, Path.Combine(dir, "court"));
            court.Start();
            Process client = null;
            try
            {
                client = StartClient(dir, "T" + Guid.NewGuid().ToString("N").Substring(0, 8), listenPort, FreePort(), $"http://127.0.0.1:{courtPort}/", prepare: () =>
                {
                    // prepare runs after the config is written and before the client starts, so
                    // these values win.
                    Setting(Path.Combine(dir, "milefen.Court.Client.exe.config"), "CloudSync", "1");
                    Setting(Path.Combine(dir, "ralraTec_Screenshots.exe.config"), "ListenPort", shotsPort.ToString());
                });
                Func<int[]> shots = () => ProcessesOf(Path.Combine(dir, "ralraTec_Screenshots"));
                Func<Func<bool>, bool> until = done => { for (var d = DateTime.Now.AddSeconds(60); !done() && DateTime.Now < d;) Thread.Sleep(200); return done(); };
                // The screenshots program runs as two processes.
                Assert.True(until(() => shots().Length == 2), "the client did not start the screenshots program's two processes");
                var first = shots();
                Process.GetProcessById(first[0]).Kill();
                // Restarted means two processes again, none with an old id.
                Assert.True(until(() => shots().Length == 2 && !shots().Intersect(first).Any()), "the watchdog did not start it again");

                Func<int, string, TcpClient> send = (port, text) =>
                {
                    var tcp = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 10000 };
                    var bytes = Encoding.UTF8.GetBytes(text);
                    tcp.GetStream().Write(bytes, 0, bytes.Length);
                    return tcp;
                };
                JObject reply = null;
                Assert.True(until(() =>
                {
                    // The program may not be listening yet or may close without answering, so the
                    // send is retried until the 60 s limit.
                    try { using (var tcp = send(shotsPort, "{\"actiontype\":\"restart\"}")) reply = Objects(tcp.GetStream())(); }
                    catch (Exception ex) when (ex is SocketException || ex is IOException) { } // not yet, or closed unanswered
                    return reply != null;
                }), "the screenshots program did not answer on its ListenPort");
                Assert.Equal("success", (string)reply["status"]);

                send(listenPort, "{\"operation\":\"processControl\",\"controlType\":2}").Dispose();
                Assert.True(client.WaitForExit(30000), "the client did not end after the host's quit");
                Assert.True(until(() => shots().Length == 0), "the screenshots program outlived the client");
            }
            finally
            {
                if (client != null && !client.HasExited) client.Kill();
                EndProcessesIn(dir);
                court.Stop();
                try { Directory.Delete(dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            }
        }


        private static void Setting(string config, string key, string value)
        {
            var xml = XDocument.Load(config);
            // Single throws if the key is missing or appears twice.
            xml.Descendants("add").Single(e => (string)e.Attribute("key") == key).SetAttributeValue("value", value);
            xml.Save(config);
        }

        /// <summary>The client's files beside the tests (the screenshots program's native bundle among them), copied
        /// with its settings on these ports; prepare may change them before the client starts.</summary>
        internal static Process StartClient(string dir, string courtId, int listenPort, int wsPort, string url, bool start = true, Action prepare = null)
        {
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(dir);
            // The screenshots bundle has no extension, so it is matched by name.
            foreach (var file in Directory.GetFiles(bin).Where(f => f.EndsWith(".dll") || f.EndsWith(".exe") || f.EndsWith(".config") || f.EndsWith("ralraTec_Screenshots")))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)), true);
            // Only these four keys are rewritten. Every other setting keeps the value from
            // client.config.
            var config = XDocument.Load(Path.Combine(bin, "client.config"));
            foreach (var add in config.Root.Element("appSettings").Elements("add"))
            {
                switch ((string)add.Attribute("key"))
                {
                    case "CourtId": add.SetAttributeValue("value", courtId); break;
                    case "ListenPort": add.SetAttributeValue("value", listenPort); break;
                    case "WebSocketListenPort": add.SetAttributeValue("value", wsPort); break;
                    case "URL": add.SetAttributeValue("value", url); break;
                }
            }
            config.Save(Path.Combine(dir, "milefen.Court.Client.exe.config"));
            prepare?.Invoke();
            // With start false, the files are prepared and null is returned.
            if (!start) return null;
            var info = new ProcessStartInfo("mono", "milefen.Court.Client.exe")
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            var process = Process.Start(info);
            // Both redirected streams are drained asynchronously. An unread pipe that fills up
            // would block the client.
            process.OutputDataReceived += (s, e) => { };
            process.ErrorDataReceived += (s, e) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        /// <summary>The ids of the processes whose command line names the path (programs started from a folder), the test host left out.</summary>
        internal static int[] ProcessesOf(string path) => Directory.GetDirectories("/proc").Select(Path.GetFileName).Where(p => p.All(char.IsDigit)).Select(int.Parse)
            .Where(pid => { try { return pid != Process.GetCurrentProcess().Id && File.ReadAllText($"/proc/{pid}/cmdline").Contains(path); } catch (IOException) { return false; } })
            .ToArray();

        /// <summary>Ends, by their ids, the processes started from the folder (the client, its log-upload helper, the screenshots program).</summary>
        internal static void EndProcessesIn(string dir)
        {
            foreach (var pid in ProcessesOf(dir))
                try { Process.GetProcessById(pid).Kill(); } catch (Exception) { }
        }

        internal static string ReadShared(string path)
        {
            // FileShare.ReadWrite and FileShare.Delete let the read succeed while the client's
            // logger holds the file open.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            using (var reader = new StreamReader(stream, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        /// <summary>Reads the JSON objects that the client writes back to back on the stream, each as soon as its closing brace
        /// has come: Json.NET's reader may wait for text past an object that ends beyond its buffer.</summary>
        internal static Func<JObject> Objects(Stream stream)
        {
            var reader = new StreamReader(stream, Encoding.UTF8);
            return () =>
            {
                var text = new StringBuilder();
                int depth = 0, c;
                bool quoted = false, escaped = false;
                while ((c = reader.Read()) >= 0)
                {
                    var ch = (char)c;
                    // Any text before an object's opening brace, such as whitespace between
                    // objects, is skipped.
                    if (depth == 0 && ch != '{') continue;
                    text.Append(ch);
                    // Brackets inside strings do not count, and an escaped quote does not end a
                    // string. For example, {"a":"}"} returns at its last brace.
                    if (escaped) escaped = false;
                    else if (quoted) { escaped = ch == '\\'; quoted = ch != '"'; }
                    else if (ch == '"') quoted = true;
                    else if (ch == '{' || ch == '[') depth++;
                    else if ((ch == '}' || ch == ']') && --depth == 0) return JObject.Parse(text.ToString());
                }
                // The stream ended before an object closed.
                throw new EndOfStreamException("the client closed the connection");
            };
        }

        internal static bool Answers(int port)
        {
            try { using (new TcpClient("127.0.0.1", port)) return true; }
            catch (SocketException) { return false; }
        }

        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // The port is released here, so another process could take it before the test binds
            // it.
            listener.Stop();
            return port;
        }

        /// <summary>Runs stubs/ActiveMQ/start.sh or stop.sh of the repository.</summary>
        internal static void Script(string name)
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "ActiveMQ", name))) dir = Path.GetDirectoryName(dir);
            using (var p = Process.Start(new ProcessStartInfo("bash", Path.Combine(dir, "stubs", "ActiveMQ", name)) { UseShellExecute = false }))
            {
                // Waits up to 90 s for the script, which must exit with code 0.
                Assert.True(p.WaitForExit(90000), name + " did not finish");
                Assert.Equal(0, p.ExitCode);
            }
        }
    }
}
