// Stands in for Fleck's WebSocketServer and IWebSocketConnection (Fleck is not served): only the members
// VisualBackground's PictureSend calls, handed on to WebSocketSharp's server. Clients connect at "/".
using System;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace Fleck
{
    public interface IWebSocketConnection
    {
        Action OnOpen { get; set; }
        Action OnClose { get; set; }
        Action<Exception> OnError { get; set; }
        Action<string> OnMessage { get; set; }
        void Send(string message);
        void Send(byte[] message);
    }

    public class WebSocketServer
    {
        private readonly WebSocketSharp.Server.WebSocketServer server;

        /// <summary>
        /// supportDualStack is ignored here; Fleck's server listens on IPv4 and IPv6 together when
        /// it is true.
        /// </summary>
        public WebSocketServer(string location, bool supportDualStack = true)
        {
            server = new WebSocketSharp.Server.WebSocketServer(location);
        }

        public void Start(Action<IWebSocketConnection> config)
        {
            server.AddWebSocketService<Connection>("/", config);
            server.Start();
        }

        private class Connection : WebSocketBehavior, IWebSocketConnection
        {
            Action IWebSocketConnection.OnOpen { get; set; }
            Action IWebSocketConnection.OnClose { get; set; }
            Action<Exception> IWebSocketConnection.OnError { get; set; }
            Action<string> IWebSocketConnection.OnMessage { get; set; }
            private IWebSocketConnection Handlers => this;

            protected override void OnOpen() => Handlers.OnOpen?.Invoke();
            protected override void OnClose(CloseEventArgs e) => Handlers.OnClose?.Invoke();
            protected override void OnError(ErrorEventArgs e) => Handlers.OnError?.Invoke(e.Exception ?? new Exception(e.Message));
            protected override void OnMessage(MessageEventArgs e)
            {
                if (e.IsText) Handlers.OnMessage?.Invoke(e.Data);
            }

            // Like Fleck, sending on a connection that is no longer open throws nothing.
            void IWebSocketConnection.Send(string message)
            {
                try { Send(message); } catch (InvalidOperationException) { }
            }

            void IWebSocketConnection.Send(byte[] message)
            {
                try { Send(message); } catch (InvalidOperationException) { }
            }
        }
    }
}
