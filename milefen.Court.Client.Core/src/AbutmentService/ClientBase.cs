using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using milefen.Court.Client.Core;

namespace milefen.Court.Client.AbutmentService
{
    /// <summary>
    /// One connected peer: a read loop hands each received chunk of UTF-8 text to ReceiveContent.
    /// </summary>
    public abstract class ClientBase : DisposableObject
    {
        private readonly ServerBase server;
        private readonly object sendLock = new object();
        private TcpClient tcp;
        private Stream stream;

        protected ClientBase(ServerBase server)
        {
            this.server = server;
        }

        /// <summary>Handles one received text; returns whether it was understood.</summary>
        public abstract bool ReceiveContent(string msg);

        /// <summary>
        /// Called once per connection. Until then stream is null, and SendReply only logs the
        /// resulting error.
        /// </summary>
        internal void Run(TcpClient tcp)
        {
            this.tcp = tcp;
            stream = tcp.GetStream();
            new Thread(ReadLoop) { IsBackground = true, Name = "Abutment client" }.Start();
        }

        private void ReadLoop()
        {
            // The stateful decoder carries a UTF-8 character split across two reads into the next
            // read.
            var decoder = Encoding.UTF8.GetDecoder();
            var buffer = new byte[8192];
            // Sized by GetMaxCharCount so one full byte buffer always fits.
            var chars = new char[Encoding.UTF8.GetMaxCharCount(buffer.Length)];
            try
            {
                int n;
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    int count = decoder.GetChars(buffer, 0, n, chars, 0);
                    // A read that ends inside a character can yield no chars yet.
                    if (count == 0) continue;
                    try
                    {
                        // Each call gets whatever one Read returned. A message can arrive split
                        // over calls or several can arrive in one.
                        ReceiveContent(new string(chars, 0, count));
                    }
                    catch (ObjectDisposedException)
                    {
                        break;
                    }
                    catch (Exception ex)
                    {
                        LogManager.SystemLogger.Error(ex);
                    }
                }
            }
            catch (IOException)
            {
                // the peer or Close ended the connection
            }
            catch (ObjectDisposedException)
            {
            }
            // Runs however the loop ends, so the server stops sending to a finished client.
            server.Remove(this);
            Dispose();
        }

        /// <summary>Sends the bytes to this peer; a failed send is logged.</summary>
        public void SendReply(byte[] buffer)
        {
            try
            {
                // The lock keeps concurrent sends from interleaving their bytes on the stream.
                lock (sendLock) stream.Write(buffer, 0, buffer.Length);
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) tcp?.Close();
        }
    }
}
