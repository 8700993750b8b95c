// Stands in for Apache.NMS.ActiveMQ (not served): ConnectionFactory, the connection, Session,
// consumers and producers the client calls, speaking STOMP 1.x over TCP to the ActiveMQ broker
// (broker URI e.g. tcp://127.0.0.1:61613). A SEND without content-length is a text message to
// ActiveMQ; a MESSAGE frame with content-length arrives as a bytes message, one without as text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Apache.NMS.ActiveMQ
{
    public class ConnectionFactory
    {
        private readonly Uri uri;

        public ConnectionFactory(string brokerUri)
        {
            if (brokerUri.StartsWith("activemq:")) brokerUri = brokerUri.Substring("activemq:".Length);
            uri = new Uri(brokerUri);
        }

        public IConnection CreateConnection()
        {
            return new Connection(uri.Host, uri.Port > 0 ? uri.Port : 61613);
        }
    }

    internal sealed class StompDestination : IDestination
    {
        internal readonly string Name;
        internal StompDestination(string name) { Name = name; }
        public override string ToString() { return Name; }
    }

    internal sealed class StompFrame
    {
        internal string Command;
        internal Dictionary<string, string> Headers = new Dictionary<string, string>();
        internal byte[] Body = new byte[0];

        internal string Header(string name)
        {
            string v;
            return Headers.TryGetValue(name, out v) ? v : null;
        }
    }

    public class Connection : IConnection
    {
        private readonly TcpClient tcp;
        private readonly Stream stream;
        private readonly object writeLock = new object();
        private readonly Dictionary<string, MessageConsumer> consumers = new Dictionary<string, MessageConsumer>();
        private readonly Dictionary<string, StompFrame[]> receipts = new Dictionary<string, StompFrame[]>();
        private readonly BlockingCollection<Action> deliveries = new BlockingCollection<Action>();
        private int nextId;
        private volatile bool closed;
        private volatile bool closing;
        private volatile bool started;

        public event ExceptionListener ExceptionListener;

        public TimeSpan RequestTimeout { get; set; } = TimeSpan.FromSeconds(30);

        public bool IsStarted => started;

        internal Connection(string host, int port)
        {
            tcp = new TcpClient();
            tcp.Connect(host, port);
            stream = tcp.GetStream();
            Write("CONNECT", null, "accept-version", "1.0,1.1,1.2", "host", host, "heart-beat", "0,0");
            tcp.ReceiveTimeout = (int)RequestTimeout.TotalMilliseconds;
            StompFrame answer;
            try
            {
                answer = ReadFrame();
            }
            catch (Exception ex)
            {
                tcp.Close();
                throw new NMSException("The broker did not answer CONNECT.", ex);
            }
            if (answer == null || answer.Command != "CONNECTED")
            {
                tcp.Close();
                throw new NMSException("The broker refused the connection: " + answer?.Header("message"));
            }
            tcp.ReceiveTimeout = 0;
            new Thread(ReadLoop) { IsBackground = true, Name = "STOMP reader" }.Start();
            // Listeners run on their own thread, as in NMS, so that they may call the broker themselves.
            new Thread(() => { foreach (var d in deliveries.GetConsumingEnumerable()) d(); }) { IsBackground = true, Name = "STOMP delivery" }.Start();
        }

        public ISession CreateSession()
        {
            if (closed) throw new NMSException("The connection is closed.");
            return new Session(this);
        }

        /// <summary>
        /// This stub only sets a flag, and messages reach listeners whether or not Start was
        /// called. In NMS, a connection delivers nothing to consumers until it is started, and Stop
        /// holds delivery back again.
        /// </summary>
        public void Start() { started = true; }

        public void Stop() { started = false; }

        public void Close()
        {
            if (closed || closing) return;
            closing = true;
            try
            {
                Request("DISCONNECT");
            }
            catch (Exception)
            {
                // The broker may be gone already; the socket is closed all the same.
            }
            closed = true;
            started = false;
            tcp.Close();
        }

        internal string NextId() { return Interlocked.Increment(ref nextId).ToString(); }

        internal void AddConsumer(string id, MessageConsumer consumer)
        {
            lock (consumers) consumers[id] = consumer;
        }

        internal void RemoveConsumer(string id)
        {
            lock (consumers) consumers.Remove(id);
        }

        /// <summary>Sends a frame with a receipt header and waits up to RequestTimeout for the broker's RECEIPT.</summary>
        internal void Request(string command, params string[] headers)
        {
            var receipt = "r" + NextId();
            var slot = new StompFrame[1];
            lock (receipts) receipts[receipt] = slot;
            try
            {
                var all = new List<string>(headers) { "receipt", receipt };
                Write(command, null, all.ToArray());
                lock (slot)
                {
                    if (slot[0] == null) Monitor.Wait(slot, RequestTimeout);
                }
                if (slot[0] == null) throw new NMSException(command + " got no receipt within " + RequestTimeout + ".");
                if (slot[0].Command == "ERROR") throw new NMSException(slot[0].Header("message"));
            }
            finally
            {
                lock (receipts) receipts.Remove(receipt);
            }
        }

        internal void Write(string command, byte[] body, params string[] headers)
        {
            if (closed) throw new NMSException("The connection is closed.");
            var head = new StringBuilder(command).Append('\n');
            for (int i = 0; i + 1 < headers.Length; i += 2)
                head.Append(headers[i]).Append(':').Append(Escape(headers[i + 1])).Append('\n');
            head.Append('\n');
            var bytes = Encoding.UTF8.GetBytes(head.ToString());
            lock (writeLock)
            {
                try
                {
                    stream.Write(bytes, 0, bytes.Length);
                    if (body != null) stream.Write(body, 0, body.Length);
                    stream.WriteByte(0);
                    stream.Flush();
                }
                catch (Exception ex)
                {
                    throw new NMSException("Writing to the broker failed.", ex);
                }
            }
        }

        private void ReadLoop()
        {
            Exception failure = null;
            try
            {
                StompFrame frame;
                while ((frame = ReadFrame()) != null)
                {
                    if (frame.Command == "MESSAGE")
                    {
                        MessageConsumer consumer;
                        lock (consumers) consumers.TryGetValue(frame.Header("subscription") ?? "", out consumer);
                        IMessage message = frame.Header("content-length") != null
                            ? (IMessage)new BytesMessage(frame.Body)
                            : new TextMessage { Text = Encoding.UTF8.GetString(frame.Body) };
                        if (consumer != null) deliveries.Add(() => consumer.Deliver(message));
                    }
                    else if (frame.Header("receipt-id") != null)
                    {
                        StompFrame[] slot;
                        lock (receipts) receipts.TryGetValue(frame.Header("receipt-id"), out slot);
                        if (slot != null)
                            lock (slot) { slot[0] = frame; Monitor.PulseAll(slot); }
                    }
                    else if (frame.Command == "ERROR")
                    {
                        failure = new NMSException("The broker reported an error: " + frame.Header("message"));
                    }
                }
            }
            catch (Exception ex)
            {
                failure = ex;
            }
            deliveries.CompleteAdding();
            if (closed || closing) return;
            closed = true;
            tcp.Close();
            ExceptionListener?.Invoke(new NMSException("The connection to the broker was lost.", failure));
        }

        /// <summary>Reads one frame; null at the end of the stream.</summary>
        private StompFrame ReadFrame()
        {
            string line;
            do
            {
                line = ReadLine();
                if (line == null) return null;
            } while (line.Length == 0);
            var frame = new StompFrame { Command = line };
            while (!string.IsNullOrEmpty(line = ReadLine()))
            {
                int colon = line.IndexOf(':');
                if (colon < 0) continue;
                var key = Unescape(line.Substring(0, colon));
                if (!frame.Headers.ContainsKey(key)) frame.Headers[key] = Unescape(line.Substring(colon + 1));
            }
            var body = new MemoryStream();
            int length;
            if (int.TryParse(frame.Header("content-length"), out length))
            {
                var buffer = new byte[length];
                for (int read = 0, n; read < length; read += n)
                    if ((n = stream.Read(buffer, read, length - read)) <= 0) return null;
                body.Write(buffer, 0, length);
                if (stream.ReadByte() < 0) return null;
            }
            else
            {
                int b;
                while ((b = stream.ReadByte()) != 0)
                {
                    if (b < 0) return null;
                    body.WriteByte((byte)b);
                }
            }
            frame.Body = body.ToArray();
            return frame;
        }

        private string ReadLine()
        {
            var bytes = new MemoryStream();
            int b;
            while ((b = stream.ReadByte()) != '\n')
            {
                if (b < 0) return null;
                bytes.WriteByte((byte)b);
            }
            return Encoding.UTF8.GetString(bytes.ToArray()).TrimEnd('\r');
        }

        private static string Escape(string value)
        {
            return value.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace(":", "\\c");
        }

        private static string Unescape(string value)
        {
            if (value.IndexOf('\\') < 0) return value;
            var sb = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c == '\\' && i + 1 < value.Length)
                {
                    c = value[++i];
                    c = c == 'n' ? '\n' : c == 'r' ? '\r' : c == 'c' ? ':' : c;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }

    public class Session : ISession
    {
        private readonly Connection connection;
        private readonly List<IDisposable> members = new List<IDisposable>();

        internal Session(Connection connection)
        {
            this.connection = connection;
        }

        /// <summary>Subscribes (auto acknowledge) and returns once the broker has confirmed the subscription.</summary>
        public IMessageConsumer CreateConsumer(IDestination destination)
        {
            var consumer = new MessageConsumer(connection, connection.NextId());
            connection.AddConsumer(consumer.Id, consumer);
            try
            {
                connection.Request("SUBSCRIBE", "id", consumer.Id, "destination", ((StompDestination)destination).Name, "ack", "auto");
            }
            catch
            {
                connection.RemoveConsumer(consumer.Id);
                throw;
            }
            lock (members) members.Add(consumer);
            return consumer;
        }

        public IMessageProducer CreateProducer(IDestination destination)
        {
            var producer = new MessageProducer(connection, (StompDestination)destination);
            lock (members) members.Add(producer);
            return producer;
        }

        public void Close()
        {
            IDisposable[] all;
            lock (members)
            {
                all = members.ToArray();
                members.Clear();
            }
            foreach (var m in all) m.Dispose();
        }

        public void Dispose() { Close(); }
    }

    public class MessageConsumer : IMessageConsumer
    {
        private readonly Connection connection;
        internal readonly string Id;
        private bool closed;

        public event MessageListener Listener;

        internal MessageConsumer(Connection connection, string id)
        {
            this.connection = connection;
            Id = id;
        }

        /// <summary>Runs every listener on the reader thread; a failing listener does not stop the others.</summary>
        internal void Deliver(IMessage message)
        {
            var listeners = Listener;
            if (listeners == null) return;
            foreach (MessageListener l in listeners.GetInvocationList())
            {
                try { l(message); }
                catch (Exception) { }
            }
        }

        public void Close()
        {
            if (closed) return;
            closed = true;
            connection.RemoveConsumer(Id);
            try
            {
                connection.Write("UNSUBSCRIBE", null, "id", Id);
            }
            catch (NMSException)
            {
                // A lost connection has no subscription left to end.
            }
        }

        public void Dispose() { Close(); }
    }

    public class MessageProducer : IMessageProducer
    {
        private readonly Connection connection;
        private readonly StompDestination destination;

        internal MessageProducer(Connection connection, StompDestination destination)
        {
            this.connection = connection;
            this.destination = destination;
        }

        public ITextMessage CreateTextMessage() { return new TextMessage(); }

        public void Send(IMessage message)
        {
            var text = message as ITextMessage;
            // Only text messages are sent by this stub; anything else throws
            // NotSupportedException. NMS sends the other message kinds as well.
            if (text == null) throw new NotSupportedException("Only text messages are sent.");
            connection.Write("SEND", Encoding.UTF8.GetBytes(text.Text ?? ""), "destination", destination.Name,
                "content-type", "text/plain;charset=UTF-8");
        }

        /// <summary>
        /// Close and Dispose do nothing in this stub, so the producer can still send afterwards. In
        /// NMS, a closed producer can send no more.
        /// </summary>
        public void Close() { }

        public void Dispose() { }
    }

    public class TextMessage : ITextMessage
    {
        public string Text { get; set; }
    }

    public class BytesMessage : IBytesMessage
    {
        public BytesMessage(byte[] content) { Content = content; }
        public byte[] Content { get; }
    }
}
