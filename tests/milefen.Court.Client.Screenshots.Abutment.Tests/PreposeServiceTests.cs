using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace milefen.Court.Client.Screenshots.Abutment.Tests
{
    /// <summary>
    /// Runs a PreposeService on a free local port and talks to it as two clients would.
    /// </summary>
    public class PreposeServiceTests
    {
        private sealed class Peer : IDisposable
        {
            private readonly TcpClient tcp;
            private readonly JsonTextReader reader;

            public Peer(int port)
            {
                // The 10 s timeout makes a missing message fail the test rather than hang it.
                tcp = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 10000 };
                // SupportMultipleContent lets consecutive JSON objects on one stream be read one
                // at a time, both replies and pushed messages.
                reader = new JsonTextReader(new StreamReader(tcp.GetStream(), Encoding.UTF8)) { SupportMultipleContent = true };
            }

            public JObject Ask(string command)
            {
                var bytes = Encoding.UTF8.GetBytes(command);
                tcp.GetStream().Write(bytes, 0, bytes.Length);
                return Read();
            }

            public JObject Read()
            {
                // Fails when the stream ends before another object arrives.
                Assert.True(reader.Read());
                return JObject.Load(reader);
            }

            public void Dispose() { tcp.Close(); }
        }

        [Fact]
        public void TwoClientsGetWhatTheServiceSendsAndACommandGetsItsReply()
        {
            // Binds port 0 to get a free port, then frees it for the service.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            var service = new PreposeService(port);
            int restarts = 0;
            // RestartScreenshotsProcess.PropertyChanged is a static event. The handler is removed
            // in finally so it does not count restarts in other tests.
            PropertyChangedEventHandler onRestart = (s, e) => restarts++;
            RestartScreenshotsProcess.PropertyChanged += onRestart;
            service.Open();
            try
            {
                using (var a = new Peer(port))
                using (var b = new Peer(port))
                {
                    // "restart" must reply success and raise the event exactly once.
                    var reply = a.Ask("{\"actiontype\":\"restart\"}");
                    Assert.Equal(("reply", "success"), ((string)reply["actiontype"], (string)reply["status"]));
                    Assert.Equal(1, restarts);
                    // An unknown actiontype gets a "failed" reply.
                    reply = b.Ask("{\"actiontype\":\"paint\"}");
                    Assert.Equal(("reply", "failed"), ((string)reply["actiontype"], (string)reply["status"]));

                    // One SendMessage must reach every connected client.
                    service.SendMessage(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { actiontype = "notice", msg = "截图服务已启动" })));
                    Assert.Equal("截图服务已启动", (string)a.Read()["msg"]);
                    Assert.Equal("截图服务已启动", (string)b.Read()["msg"]);
                }
            }
            finally
            {
                RestartScreenshotsProcess.PropertyChanged -= onRestart;
                service.Close();
            }
        }
    }
}
