// Stands in for SuperWebSocket's WebSocketServer and WebSocketSession and SuperSocket.SocketBase's
// SessionHandler and CloseReason (not served): the members the client calls, handed on to
// websocket-sharp (WebSocketSharp-netstandard). Unlike SuperWebSocket, websocket-sharp serves only
// the paths it knows, so clients connect to the root path "/".
using System;
using System.Net;
using System.Threading;
using SuperSocket.SocketBase;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace SuperSocket.SocketBase
{
    public delegate void SessionHandler<TAppSession>(TAppSession session);

    public delegate void SessionHandler<TAppSession, TParam>(TAppSession session, TParam value);

    public enum CloseReason
    {
        ClientClosing,
        SocketError
    }
}

namespace SuperWebSocket
{
    public class WebSocketServer
    {
        private WebSocketSharp.Server.WebSocketServer server;

        public event SessionHandler<WebSocketSession> NewSessionConnected;
        public event SessionHandler<WebSocketSession, CloseReason> SessionClosed;
        public event SessionHandler<WebSocketSession, string> NewMessageReceived;
        public event SessionHandler<WebSocketSession, byte[]> NewDataReceived;

        /// <summary>Prepares a listener on every interface at the port.</summary>
        public bool Setup(int port)
        {
            try
            {
                server = new WebSocketSharp.Server.WebSocketServer(port);
                server.AddWebSocketService("/", () => new Behavior(this));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool Start()
        {
            try
            {
                server.Start();
                return server.IsListening;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Stop()
        {
            server?.Stop();
        }

        internal void OnConnected(WebSocketSession s) { NewSessionConnected?.Invoke(s); }
        internal void OnText(WebSocketSession s, string text) { NewMessageReceived?.Invoke(s, text); }
        internal void OnData(WebSocketSession s, byte[] data) { NewDataReceived?.Invoke(s, data); }
        internal void OnClosed(WebSocketSession s, CloseReason reason) { SessionClosed?.Invoke(s, reason); }
    }

    internal class Behavior : WebSocketBehavior
    {
        private readonly WebSocketServer owner;
        private WebSocketSession session;

        public Behavior(WebSocketServer owner) { this.owner = owner; }

        protected override void OnOpen()
        {
            session = new WebSocketSession(this, Context.RequestUri.AbsolutePath, Context.UserEndPoint);
            owner.OnConnected(session);
        }

        protected override void OnMessage(MessageEventArgs e)
        {
            if (e.IsText) owner.OnText(session, e.Data);
            else if (e.IsBinary) owner.OnData(session, e.RawData);
        }

        protected override void OnClose(CloseEventArgs e)
        {
            owner.OnClosed(session, e.WasClean ? CloseReason.ClientClosing : CloseReason.SocketError);
        }

        internal bool IsOpen => State == WebSocketState.Open;

        internal void SendData(byte[] data) { Send(data); }

        internal void CloseSession()
        {
            try { Sessions.CloseSession(ID); }
            catch (InvalidOperationException) { } // gone already: its peer closed it, or the server stopped
        }
    }

    public class WebSocketSession
    {
        private readonly Behavior behavior;

        internal WebSocketSession(Behavior behavior, string path, IPEndPoint remoteEndPoint)
        {
            this.behavior = behavior;
            Path = path;
            RemoteEndPoint = remoteEndPoint;
        }

        public string Path { get; }

        public IPEndPoint RemoteEndPoint { get; }

        public bool Connected => behavior.IsOpen;

        /// <summary>Sends the bytes as one binary frame.</summary>
        public void Send(byte[] data, int offset, int length)
        {
            var part = new byte[length];
            Array.Copy(data, offset, part, 0, length);
            behavior.SendData(part);
        }

        /// <summary>Starts the close and returns; SessionClosed is raised once it is done, as a socket's close is reported after it happens.</summary>
        public void Close()
        {
            ThreadPool.QueueUserWorkItem(_ => behavior.CloseSession());
        }
    }
}
