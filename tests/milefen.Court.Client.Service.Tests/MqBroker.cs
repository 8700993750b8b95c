using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Apache.NMS;
using Apache.NMS.ActiveMQ;
using Apache.NMS.Util;
using Xunit;

namespace milefen.Court.Client.Service.Tests
{
    /// <summary>
    /// The ActiveMQ broker of stubs/ActiveMQ: started here unless .ci/run already started it, and then
    /// stopped again at the end.
    /// </summary>
    public sealed class MqBroker : IDisposable
    {
        public const string Url = "tcp://127.0.0.1:61613";
        private readonly bool startedHere;

        public MqBroker()
        {
            // Checked before start.sh runs, so Dispose stops the broker only if it was found down
            // here.
            startedHere = !IsUp();
            // start.sh runs even when the broker is already up, so it has to exit 0 in that case
            // too.
            Run("start.sh");
        }

        /// <summary>
        /// Stops the broker even when it was started elsewhere; every client connected to it loses
        /// its connection.
        /// </summary>
        public void Restart()
        {
            Run("stop.sh");
            Run("start.sh");
        }

        public void Dispose()
        {
            if (startedHere) Run("stop.sh");
        }

        private static bool IsUp()
        {
            try { using (new TcpClient("127.0.0.1", 61613)) return true; }
            catch (SocketException) { return false; }
        }

        private static void Run(string script)
        {
            // Walks up from the output folder to the first one holding stubs/ActiveMQ; if none
            // does, dir becomes null past the root and Path.Combine throws.
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "ActiveMQ", script))) dir = Path.GetDirectoryName(dir);
            using (var p = Process.Start(new ProcessStartInfo("bash", Path.Combine(dir, "stubs", "ActiveMQ", script)) { UseShellExecute = false }))
            {
                // Each script gets 90 000 ms, that is 90 s, and must exit with 0.
                Assert.True(p.WaitForExit(90000), script + " did not finish");
                Assert.Equal(0, p.ExitCode);
            }
        }
    }

    /// <summary>
    /// Classes in this collection share one broker and xUnit runs them one after another, so a
    /// Restart never lands in the middle of another test.
    /// </summary>
    [CollectionDefinition("broker")]
    public class MqBrokerCollection : ICollectionFixture<MqBroker>
    {
    }

    /// <summary>Another client of the broker: publishes texts on topics and keeps what one topic delivers.</summary>
    public sealed class MqPeer : IDisposable
    {
        private readonly IConnection connection = new ConnectionFactory(MqBroker.Url).CreateConnection();
        private readonly ISession session;
        public readonly BlockingCollection<string> Received = new BlockingCollection<string>();

        public MqPeer(string listenTopic = null)
        {
            session = connection.CreateSession();
            connection.Start();
            // Text messages are kept as they are and bytes messages are decoded as UTF-8; any
            // other message type fails the cast inside the listener.
            if (listenTopic != null)
                session.CreateConsumer(SessionUtil.GetDestination(session, "topic://" + listenTopic)).Listener += m =>
                    Received.Add(m is ITextMessage t ? t.Text : Encoding.UTF8.GetString(((IBytesMessage)m).Content));
        }

        public void Publish(string topic, string text)
        {
            var producer = session.CreateProducer(SessionUtil.GetDestination(session, "topic://" + topic));
            var message = producer.CreateTextMessage();
            message.Text = text;
            producer.Send(message);
        }

        public void Dispose() { connection.Close(); }
    }
}
