using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using milefen.Court.Client.Core;

namespace milefen.Court.Client.AbutmentService
{
    /// <summary>
    /// TCP listener: each accepted connection gets a client from CreateClient and its own read loop.
    /// </summary>
    public abstract class ServerBase : DisposableObject
    {
        private readonly List<ClientBase> clients = new List<ClientBase>();
        private TcpListener listener;

        public abstract ClientBase CreateClient(IPEndPoint remoteEndPoint);

        public void Open(IPAddress address, int port)
        {
            ThrowIfObjectDisposed();
            listener = new TcpListener(address, port);
            listener.Start();
            // The loop keeps the listener it started with. Close nulls the field, and Stop makes
            // AcceptTcpClient throw, which ends this loop.
            var l = listener;
            new Thread(() => AcceptLoop(l)) { IsBackground = true, Name = "Abutment accept " + port }.Start();
        }

        private void AcceptLoop(TcpListener l)
        {
            while (true)
            {
                TcpClient tcp;
                try
                {
                    tcp = l.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // the listener was stopped
                }
                try
                {
                    var client = CreateClient((IPEndPoint)tcp.Client.RemoteEndPoint);
                    // Added before Run, so a read loop that ends at once still finds itself to
                    // remove.
                    lock (clients) clients.Add(client);
                    client.Run(tcp);
                }
                catch (Exception ex)
                {
                    LogManager.SystemLogger.Error(ex);
                    // If CreateClient or Run fails, the accepted socket is closed and accepting
                    // goes on.
                    tcp.Close();
                }
            }
        }

        internal void Remove(ClientBase client)
        {
            lock (clients) clients.Remove(client);
        }

        /// <summary>Sends the bytes to every connected client.</summary>
        public void SendReplyAll(byte[] buffer)
        {
            ClientBase[] all;
            // Snapshot under the lock, then send outside it, so a slow peer does not block adds
            // and removes.
            lock (clients) all = clients.ToArray();
            foreach (var client in all) client.SendReply(buffer);
        }

        public void Close()
        {
            listener?.Stop();
            listener = null;
            ClientBase[] all;
            lock (clients)
            {
                all = clients.ToArray();
                // Cleared before disposing. The read loops that end then call Remove and find
                // nothing.
                clients.Clear();
            }
            foreach (var client in all) client.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
        }
    }
}
