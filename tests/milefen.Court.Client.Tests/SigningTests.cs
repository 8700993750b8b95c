using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Apache.NMS;
using Apache.NMS.ActiveMQ;
using Apache.NMS.Util;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using static milefen.Court.Client.Tests.ClientStartTests;

namespace milefen.Court.Client.Tests
{
    /// <summary>
    /// Signing the notes. The client runs from its Program.Main in an application domain of its own
    /// (its files and settings copied with free ports, as ClientStartTests does), so that the test can press the
    /// ribbon's sign button and SignView's buttons as a user would. The host launches a hearing and opens the court
    /// over ListenPort first.
    /// </summary>
    public class SigningTests : IClassFixture<SigningTests.Hearing>
    {
        const string Pad = "P 40 150 300\nP 120 100 500\nP 200 180 900\nP 280 120 600\nP 280 120 0\nK confirm\nK clear\nK confirm\nF finger.pgm\nK confirm\n";
        readonly Hearing hearing;

        public SigningTests(Hearing hearing) { this.hearing = hearing; }

        [Fact]
        public void RemoteSigningSendsBeginSignTakesThePadsPngAndPutsTheMergedSignatureIntoTheNotes()
        {
            // SetRemoteSign answers with the value read back after the cached settings are
            // dropped, so "true" here shows SignView will read the new value.
            Assert.Equal("true", hearing.Call(nameof(Driver.SetRemoteSign), "true"));
            var received = new BlockingCollection<JObject>();
            // The broker the fixture started on 61613, or the one it found already answering
            // there.
            var connection = new ConnectionFactory("tcp://127.0.0.1:61613").CreateConnection();
            try
            {
                var session = connection.CreateSession();
                // The topic is the court id plus "Sign". A fresh CourtId per fixture keeps
                // messages from other runs off it.
                var topic = SessionUtil.GetDestination(session, "topic://" + hearing.CourtId + "Sign");
                var consumer = session.CreateConsumer(topic);
                // The listener runs on an NMS thread, and the BlockingCollection hands its
                // messages to the test thread.
                consumer.Listener += m => received.Add(JObject.Parse(((ITextMessage)m).Text));
                // Started before the sign view opens, because a topic does not keep BeginSign for
                // a consumer that subscribes after it was sent.
                connection.Start();
                // Taken before signing. The later check is "more than", so pictures left by
                // earlier tests in the fixture do not matter.
                int footer = (int)hearing.Call(nameof(Driver.FooterPictures));

                hearing.Call(nameof(Driver.OpenSignView));
                hearing.Call(nameof(Driver.AddSigner), "张三");
                JObject begin;
                // Other message types on the topic are skipped, and each wait is up to 20 s.
                do Assert.True(received.TryTake(out begin, 20000), "no BeginSignMessage on <CourtId>Sign");
                while ((string)begin["messageType"] != "BeginSign");
                Assert.Equal(("initialize", "张三", "left"), ((string)begin["messageMap"]["NoticeMessage"], (string)begin["messageMap"]["SignName"], (string)begin["messageMap"]["SignRole"]));

                // The remote pad answers with its picture.
                string png;
                // The merged file is checked below at 120x60, the same 2:1 proportion as this
                // 400x200 picture.
                using (var bitmap = new Bitmap(400, 200))
                using (var g = Graphics.FromImage(bitmap))
                using (var stream = new MemoryStream())
                {
                    g.DrawLine(new Pen(Color.Black, 5), 20, 150, 380, 40);
                    bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    png = Convert.ToBase64String(stream.ToArray());
                }
                // Sent on the topic the test listens to, so the test's own consumer also gets it.
                // The received queue is not read again.
                var producer = session.CreateProducer(topic);
                var message = producer.CreateTextMessage();
                message.Text = JsonConvert.SerializeObject(new { messageType = "SignImage", messageMap = new { ImageStream = png } });
                producer.Send(message);
                Wait(() => (bool)hearing.Call(nameof(Driver.Signed), "张三"), "the pad's picture did not reach the signer's tab");

                hearing.Call(nameof(Driver.Confirm));
                Wait(() => (int)hearing.Call(nameof(Driver.FooterPictures)) > footer, "the signature did not go into the notes");
                // Image.FromFile holds the file open until disposal, so the using keeps the folder
                // deletable in Dispose.
                using (var merged = Image.FromFile(Path.Combine(hearing.Dir, "TempFile", "SignImage.png")))
                    Assert.Equal((120, 60), (merged.Width, merged.Height));
            }
            finally { connection.Close(); }
        }

        [Fact]
        public void LocalPadSigningShowsThePlayedBackStrokesAndPutsTheSignatureIntoTheNotesAndAnUnpluggedPadIsLogged()
        {
            Assert.Equal("false", hearing.Call(nameof(Driver.SetRemoteSign), "false"));
            File.WriteAllText(Path.Combine(hearing.Dir, "pad.txt"), Pad);
            Fingerprint(Path.Combine(hearing.Dir, "finger.pgm"));
            // Set after both files exist. The variable is process-wide, so the client in its own
            // domain sees it too.
            Environment.SetEnvironmentVariable("HWPAD_SCRIPT", Path.Combine(hearing.Dir, "pad.txt"));
            try
            {
                int footer = (int)hearing.Call(nameof(Driver.FooterPictures));
                hearing.Call(nameof(Driver.OpenSignView));
                hearing.Call(nameof(Driver.AddSigner), "李四");
                Wait(() => (bool)hearing.Call(nameof(Driver.Signed), "李四"), "the pad's signature did not reach the signer's tab");
                hearing.Call(nameof(Driver.Confirm));
                Wait(() => (int)hearing.Call(nameof(Driver.FooterPictures)) > footer, "the signature did not go into the notes");

                // Unplugged: the pad window does not open, the signer stays unsigned and the error is logged.
                Environment.SetEnvironmentVariable("HWPAD_DEVICE", "none");
                hearing.Call(nameof(Driver.OpenSignView));
                hearing.Call(nameof(Driver.AddSigner), "王五");
                // The client logs under Log/<today>/System.log in its folder.
                var log = Path.Combine(hearing.Dir, "Log", DateTime.Now.ToString("yyyy-MM-dd"), "System.log");
                // File.Exists comes first, so ReadShared is not called before the client has made
                // the log.
                Wait(() => File.Exists(log) && ReadShared(log).Contains("设备未正确连接电脑或不正常工作"), "the missing pad was not logged");
                Assert.False((bool)hearing.Call(nameof(Driver.Signed), "王五"));
                // Closed so that no visible SignView is left for the next test's Find.
                hearing.Call(nameof(Driver.CloseSignView));
            }
            finally
            {
                Environment.SetEnvironmentVariable("HWPAD_SCRIPT", null);
                Environment.SetEnvironmentVariable("HWPAD_DEVICE", null);
            }
        }

        /// <summary>
        /// Calls done at least once, then every 200 ms, and fails on the first false after 30 s.
        /// </summary>
        static void Wait(Func<bool> done, string message)
        {
            var deadline = DateTime.Now.AddSeconds(30);
            while (!done())
            {
                Assert.True(DateTime.Now < deadline, message);
                Thread.Sleep(200);
            }
        }

        /// <summary>A 120x160 greyscale fingerprint for the pad's finger reader.</summary>
        static void Fingerprint(string path)
        {
            // Row-major with 120 columns and 160 rows: i % 120 is the column and i / 120 the row.
            // Rings around (60, 80) take 128 + 127·sin(r/2), always within 1..255, with 128 at the
            // centre.
            var pixels = new byte[120 * 160];
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = (byte)(128 + 127 * Math.Sin(Math.Sqrt(Math.Pow(i % 120 - 60, 2) + Math.Pow(i / 120 - 80, 2)) / 2));
            // Binary PGM (P5): width 120, height 160, largest grey 255, then the raw bytes.
            var header = Encoding.ASCII.GetBytes("P5\n120 160\n255\n");
            File.WriteAllBytes(path, header.Concat(pixels).ToArray());
        }

        /// <summary>The client in its own domain with a hearing launched by the host and the court opened.</summary>
        public class Hearing : IDisposable
        {
            public readonly string Dir = Path.Combine(Path.GetTempPath(), "signing-" + Guid.NewGuid().ToString("N"));
            public readonly string CourtId = "S" + Guid.NewGuid().ToString("N").Substring(0, 8);
            /// <summary>
            /// A field initializer, so it runs before the constructor. A broker already on 61613 is
            /// neither started nor stopped by this fixture.
            /// </summary>
            readonly bool brokerStartedHere = !Answers(61613);
            readonly CourtServer.Server court;
            readonly AppDomain client;
            readonly string previous;

            public Hearing()
            {
                if (brokerStartedHere) Script("start.sh");
                // Fresh ports, so the copy does not collide with another client or court server.
                int listenPort = FreePort(), wsPort = FreePort(), courtPort = FreePort();
                Directory.CreateDirectory(Path.Combine(Dir, "court", "cases"));
                // caseNo matches the caseName the launch sends below.
                File.WriteAllText(Path.Combine(Dir, "court", "cases", "C13.json"), "{\"caseInfoId\":\"C13\",\"caseNo\":\"(2026)签13号\",\"caseName\":\"签名案\"}");
                court = new CourtServer.Server(courtPort, Path.Combine(Dir, "court"));
                court.Start();
                // The notes template the host names at launch.
                var template = Path.Combine(Dir, "court", "笔录模板.docx");
                using (var doc = WordprocessingDocument.Create(template, WordprocessingDocumentType.Document))
                    doc.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text("庭审笔录")))));
                // The copy and its settings as ClientStartTests makes them; the process it starts is not used.
                StartClient(Dir, CourtId, listenPort, wsPort, $"http://127.0.0.1:{courtPort}/").Kill();
                // With the pad SDK's native stand-in, which PrinoTro.dll.config maps.
                foreach (var so in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.so"))
                    File.Copy(so, Path.Combine(Dir, Path.GetFileName(so)), true);
                // The process's current folder, where the later fixtures' file dialogs start, is given back at the end.
                previous = Environment.CurrentDirectory;
                Environment.CurrentDirectory = Dir;
                // The domain's base and configuration file are the copy's, so ConfigurationManager
                // inside it reads the settings SetRemoteSign edits.
                client = AppDomain.CreateDomain("client", null, new AppDomainSetup { ApplicationBase = Dir, ConfigurationFile = Path.Combine(Dir, "milefen.Court.Client.exe.config") });
                // ExecuteAssembly returns only when Main does, so it gets its own thread. The
                // thread is background, so a client that never quits cannot hold the test process
                // open. Windows Forms wants its UI thread in a single-threaded apartment.
                var main = new Thread(() => client.ExecuteAssembly(Path.Combine(Dir, "milefen.Court.Client.exe"))) { IsBackground = true };
                main.SetApartmentState(ApartmentState.STA);
                main.Start();
                var deadline = DateTime.Now.AddSeconds(60);
                while (!Answers(listenPort))
                {
                    Assert.True(DateTime.Now < deadline, "the client did not listen on ListenPort");
                    Thread.Sleep(200);
                }
                // A reply that takes over 60 s throws instead of hanging the fixture.
                using (var tcp = new TcpClient("127.0.0.1", listenPort) { ReceiveTimeout = 60000 })
                {
                    var stream = tcp.GetStream();
                    var read = Objects(stream);
                    // Writes the request, then reads objects until reply accepts one. Any "failed"
                    // result on the way fails the fixture.
                    Action<string, Func<JObject, bool>> send = (text, reply) =>
                    {
                        var b = Encoding.UTF8.GetBytes(text);
                        stream.Write(b, 0, b.Length);
                        JObject r;
                        do { r = read(); Assert.NotEqual("failed", (string)r["result"]); }
                        while (!reply(r));
                    };
                    // controlType 1 launches the hearing. JsonConvert.ToString quotes and escapes
                    // the template path. xyId is the fixture's CourtId, the court whose Sign topic
                    // the remote test uses.
                    send("{\"operation\":\"processControl\",\"controlType\":1,\"caseName\":\"(2026)签13号\",\"templateUrl\":" + JsonConvert.ToString(template) + ",\"caseData\":{\"xyId\":\"" + CourtId + "\",\"soundCardMac\":\"00-11-22-33-44-55\"}}",
                        r => (string)r["type"] == "viewLoadStatus");
                    // Opens the court and awaits the reply carrying "开庭成功".
                    send("{\"operation\":\"courtControl\",\"controlType\":1}", r => (string)r["msg"] == "开庭成功");
                }
                var ready = DateTime.Now.AddSeconds(30);
                // Polled because the button comes on some time after the court opens.
                while (!(bool)Call(nameof(Driver.CanSign)))
                {
                    Assert.True(DateTime.Now < ready, "the sign button did not come on with the court open");
                    Thread.Sleep(200);
                }
            }

            /// <summary>Runs a Driver method in the client's domain.</summary>
            public object Call(string method, string arg = null)
            {
                // The method name and argument go over as domain data, and DoCallBack runs
                // Driver.Run inside the client's domain on this thread. Results cross the domain
                // boundary, so they must be serializable; here they are bools, ints, strings or
                // null.
                client.SetData("method", method);
                client.SetData("arg", arg);
                client.DoCallBack(Driver.Run);
                return client.GetData("result");
            }

            public void Dispose()
            {
                // The client may already be gone, and a failure here must not stop the rest of the
                // cleanup.
                try { Call(nameof(Driver.Quit)); } catch (Exception) { }
                EndProcessesIn(Dir);
                Environment.CurrentDirectory = previous;
                court.Stop();
                if (brokerStartedHere) Script("stop.sh");
                // A folder that cannot be removed is left in the temp directory rather than
                // failing the run.
                try { Directory.Delete(Dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
            }
        }

        /// <summary>Runs in the client's domain: finds its windows and presses their buttons on their own thread.</summary>
        public static class Driver
        {
            const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

            public static void Run()
            {
                var domain = AppDomain.CurrentDomain;
                // Looked up by name and called with one argument, so every Driver method takes one
                // string, even when it ignores it.
                var result = typeof(Driver).GetMethod((string)domain.GetData("method")).Invoke(null, new[] { domain.GetData("arg") });
                domain.SetData("result", result);
            }

            static Form Find(string name)
            {
                var deadline = DateTime.Now.AddSeconds(20);
                while (true)
                {
                    // A snapshot, so forms opening or closing on the UI thread cannot break the
                    // enumeration. Only visible forms count, and it gives null after 20 s.
                    var form = Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(f => f.GetType().Name == name && f.Visible);
                    if (form != null || DateTime.Now > deadline) return form;
                    Thread.Sleep(100);
                }
            }

            /// <summary>
            /// Reads the client's private fields by name, so a renamed field fails only at run
            /// time.
            /// </summary>
            static object Field(object o, string name) => o.GetType().GetField(name, Any).GetValue(o);
            /// <summary>
            /// Control.Invoke runs f on the control's UI thread and waits for its result.
            /// </summary>
            static object On(Control c, Func<object> f) => c.Invoke(f);

            public static object CanSign(string _)
            {
                var sign = Field(Find("MainView"), "btnSign");
                return (bool)sign.GetType().GetProperty("Enabled").GetValue(sign);
            }

            public static object OpenSignView(string _)
            {
                var main = Find("MainView");
                var sign = Field(main, "btnSign");
                // Queued rather than invoked, so the call does not wait on the click's handler.
                // Find then waits up to 20 s for SignView.
                main.BeginInvoke(new Action(() => sign.GetType().GetMethod("PerformClick").Invoke(sign, null)));
                return Find("SignView") != null;
            }

            public static object AddSigner(string name)
            {
                var view = Find("SignView");
                // Invoke waits, so the name is in the box before the queued click reads it.
                On(view, () => ((Control)Field(view, "textSigner")).Text = name);
                // BeginInvoke: the local pad's window opens modally from the click.
                view.BeginInvoke(new Action(((Button)Field(view, "btnAdd")).PerformClick));
                return null;
            }

            public static object Signed(string name)
            {
                var view = Find("SignView");
                // pageImage maps a signer's name to a picture. A missing or null entry means
                // unsigned.
                return On(view, () => ((Dictionary<string, Image>)Field(view, "pageImage")).TryGetValue(name, out var image) && image != null);
            }

            public static object Confirm(string _)
            {
                var view = Find("SignView");
                // Queued. The test waits on the footer's picture count instead.
                view.BeginInvoke(new Action(((Button)Field(view, "btnConfirm")).PerformClick));
                return null;
            }

            public static object CloseSignView(string _)
            {
                var view = Find("SignView");
                On(view, () => { view.Close(); return null; });
                return null;
            }

            /// <summary>Pictures in the footer of the notes document (where AddWatermark puts the signature).</summary>
            public static object FooterPictures(string _)
            {
                var main = Find("MainView");
                return On(main, () =>
                {
                    // The first WordControl anywhere in the main window's tree.
                    var word = All(main).OfType<milefen.Court.Client.Office.WordControl>().First();
                    var document = (Microsoft.Office.Interop.Word.Document)word.DocumentManager.GetType().GetProperty("document", Any).GetValue(word.DocumentManager);
                    // Word's Sections and Footers are 1-based. This counts the shapes in the first
                    // section's primary footer.
                    return document.Sections[1].Footers[Microsoft.Office.Interop.Word.WdHeaderFooterIndex.wdHeaderFooterPrimary].Shapes.Count;
                });
            }

            /// <summary>
            /// Depth-first, with the control itself first.
            /// </summary>
            static IEnumerable<Control> All(Control c) => new[] { c }.Concat(c.Controls.Cast<Control>().SelectMany(All));

            /// <summary>RemoteSign as the settings say when SignView reads it (the settings are read-only in memory).</summary>
            public static object SetRemoteSign(string value)
            {
                var system = (System.Configuration.Internal.IInternalConfigSystem)typeof(ConfigurationManager)
                    .GetProperty("ConfigurationSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                var path = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
                var config = System.Xml.Linq.XDocument.Load(path);
                // First throws when the copy's config has no RemoteSign entry, which fails the
                // call.
                config.Root.Element("appSettings").Elements("add").First(a => (string)a.Attribute("key") == "RemoteSign").SetAttributeValue("value", value);
                config.Save(path);
                // Mono keeps the settings read at first use; dropping them makes the next read take the file.
                system.GetType().GetField("cfg", Any).SetValue(system, null);
                return ConfigurationManager.AppSettings["RemoteSign"];
            }

            public static object Quit(string _)
            {
                var main = Find("MainView");
                // Null when no MainView showed within 20 s. Application.Exit ends the message
                // loops, so Main and ExecuteAssembly return.
                main?.BeginInvoke(new Action(Application.Exit));
                return null;
            }
        }
    }
}
