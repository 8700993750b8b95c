using System.Linq;
using System.Net;
using milefen.Court.Client.AbutmentService;
using Newtonsoft.Json;

namespace milefen.Court.Client.Screenshots.Abutment
{
    public class PreposeService : DisposableObject
    {
        private readonly PreposeServer server;
        private int port;

        public PreposeService(int port)
        {
            server = new PreposeServer();
            this.port = port;
        }

        public void Open()
        {
            // Listens on every local interface at the configured port.
            this.server?.Open(IPAddress.Any, port);
        }

        public void SendMessage(byte[] buffer)
        {
            this.server?.SendReplyAll(buffer);
        }

        /// <summary>
        /// Stops listening, then disposes, so the instance cannot be reopened afterwards.
        /// </summary>
        public void Close()
        {
            this.server?.Close();
            this.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposableObject.DisposeMember(server);
            }
        }
    }
}
