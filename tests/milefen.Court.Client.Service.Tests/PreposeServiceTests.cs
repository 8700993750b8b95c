using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.IO;
using System.Net.Sockets;
using System.Text;
using milefen.Court.Client.Service.Abutment;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using Xunit;

namespace milefen.Court.Client.Service.Tests
{
    public class PreposeServiceTests
    {
        /// <summary>
        /// Waits at most 10 s for the next reply, so a missing reply fails the test instead of
        /// hanging it. Replies are taken in arrival order, so each call pairs with the command sent
        /// just before it.
        /// </summary>
        private static JObject Next(BlockingCollection<JObject> replies)
        {
            Assert.True(replies.TryTake(out var reply, 10000), "no reply");
            return reply;
        }

        private static void AssertReply(JObject reply, string action, string result, string msg)
        {
            // Comparing one tuple shows all three fields in a single failure message.
            Assert.Equal((action, result, msg), ((string)reply["action"], (string)reply["result"], (string)reply["msg"]));
        }

        [Fact]
        public void HostControlCommandsOverWebSocketAndTcpRaiseTheirEventsAndGetTheirReplies()
        {
            // Both ports come from this test's own app settings under the same keys the service
            // reads.
            int tcpPort = int.Parse(ConfigurationManager.AppSettings["ListenPort"]), wsPort = int.Parse(ConfigurationManager.AppSettings["WebSocketListenPort"]);
            var process = new BlockingCollection<ProcessControlEventArgs>();
            var court = new BlockingCollection<CourtControlEventArgs>();
            EventHandler<ProcessControlEventArgs> onProcess = (s, e) => process.Add(e);
            EventHandler<CourtControlEventArgs> onCourt = (s, e) => court.Add(e);
            // The export handler calls its sender as the reply callback, so whatever it passes is
            // the reply the host receives. The check at the exportFunc step reads that object
            // back.
            EventHandler<ExportFuncEventArgs> onExport = (s, e) => ((Action<object>)s)(new { action = "export", func = e.FuncName, data = e.jsonData });
            // These events are static. The handlers are removed in the finally block so later
            // tests do not feed these collections.
            MessageReceived.OnProcessControlEvent += onProcess;
            MessageReceived.OnCourtControlEvent += onCourt;
            MessageReceived.OnExportFuncEvent += onExport;
            var service = new PreposeService { IsServiceStart = true };
            service.Open();
            try
            {
                var replies = new BlockingCollection<JObject>();
                using (var ws = new WebSocket("ws://127.0.0.1:" + wsPort + "/"))
                {
                    // A frame may come as text or binary, and both are parsed as UTF-8 JSON.
                    ws.OnMessage += (s, e) => replies.Add(JObject.Parse(e.IsText ? e.Data : Encoding.UTF8.GetString(e.RawData)));
                    ws.Connect();
                    // The first frame after connecting is the greeting. It must be taken before
                    // the command replies, or every later reply would be off by one.
                    Assert.Equal("serviceStart", (string)Next(replies)["action"]);

                    ws.Send("{\"operation\":\"processControl\",\"controlType\":1,\"caseName\":\"(2024)京0105民初1号\",\"timesSpeak\":true,\"caseData\":{\"xyId\":\"x1\",\"soundCardMac\":\"mac\"}}");
                    Assert.True(process.TryTake(out var started, 10000));
                    Assert.Equal((ProcessControlType.Start, "(2024)京0105民初1号", true, "x1"), (started.ProcessControlType, started.StartMessage.CaseName, started.StartMessage.IsTimesSpeak, started.StartMessage.CaseData.xyId));
                    // The start message is kept on the static MessageReceived.StartMessage as the
                    // same instance the event carried.
                    Assert.Same(started.StartMessage, MessageReceived.StartMessage);
                    AssertReply(Next(replies), "reply", "success", "拉起指令接收成功！");

                    // The same command without caseName is answered with a failed reply.
                    ws.Send("{\"operation\":\"processControl\",\"controlType\":1}");
                    AssertReply(Next(replies), "reply", "failed", "案件号为空！");

                    ws.Send("{\"operation\":\"courtControl\",\"controlType\":2}");
                    Assert.True(court.TryTake(out var suspended, 10000));
                    Assert.Equal(ControlCourtType.Suspend, suspended.ControlCourtType);
                    AssertReply(Next(replies), "reply", "success", "控制指令接收成功！");

                    // No event collection is involved here: the reply is exactly what onExport
                    // handed to its sender.
                    ws.Send("{\"operation\":\"exportFunc\",\"funcName\":\"getNotes\",\"data\":{\"caseId\":\"c9\"}}");
                    var exported = Next(replies);
                    Assert.Equal(("export", "getNotes", "c9"), ((string)exported["action"], (string)exported["func"], (string)exported["data"]["caseId"]));

                    ws.Send("{\"operation\":\"heartbeat\"}");
                    AssertReply(Next(replies), "heartbeat", "success", "心跳消息收取成功！");

                    ws.Send("{\"operation\":\"dance\"}");
                    AssertReply(Next(replies), "reply", "failed", "未识别的操作指令！");
                }

                // Over TCP the replies are JSON objects written back to back with no framing.
                // SupportMultipleContent lets one reader take them in turn.
                using (var tcp = new TcpClient("127.0.0.1", tcpPort) { ReceiveTimeout = 10000 })
                {
                    var stream = tcp.GetStream();
                    var reader = new JsonTextReader(new StreamReader(stream, Encoding.UTF8)) { SupportMultipleContent = true };
                    Action<string> send = text => { var b = Encoding.UTF8.GetBytes(text); stream.Write(b, 0, b.Length); };
                    // Read moves to the start of the next object, and Load then consumes the whole
                    // object.
                    Func<JObject> read = () => { Assert.True(reader.Read()); return JObject.Load(reader); };

                    // A bare heartbeat gets no reply: the first reply read is the one to the command after it.
                    send("heartbeat");
                    send("{\"operation\":\"processControl\",\"controlType\":3}");
                    Assert.True(process.TryTake(out var restart, 10000));
                    Assert.Equal(ProcessControlType.Restart, restart.ProcessControlType);
                    AssertReply(read(), "reply", "success", "重启指令接收成功！");

                    send("{\"operation\":\"courtControl\",\"controlType\":4}");
                    Assert.True(court.TryTake(out var ended, 10000));
                    Assert.Equal(ControlCourtType.End, ended.ControlCourtType);
                    AssertReply(read(), "reply", "success", "控制指令接收成功！");

                    send("{\"operation\":\"exportFunc\",\"funcName\":\"getCase\"}");
                    Assert.Equal("getCase", (string)read()["func"]);

                    // controlType 9 names no ProcessControlType, so it gets a failed reply with
                    // its own message.
                    send("{\"operation\":\"processControl\",\"controlType\":9}");
                    AssertReply(read(), "reply", "failed", "未识别的进程操作指令！");
                }
            }
            finally
            {
                // The service is closed before the handlers are removed, so no command can arrive
                // while they are being taken off.
                service.Close();
                MessageReceived.OnProcessControlEvent -= onProcess;
                MessageReceived.OnCourtControlEvent -= onCourt;
                MessageReceived.OnExportFuncEvent -= onExport;
            }
        }
    }
}
