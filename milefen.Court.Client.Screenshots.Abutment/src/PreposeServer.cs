using System.Net;
using milefen.Court.Client.AbutmentService;
namespace milefen.Court.Client.Screenshots.Abutment
{
    public class PreposeServer : ServerBase
    {
        /// <summary>
        /// Called by the base server per incoming connection; each client keeps only the remote
        /// address, not the port.
        /// </summary>
        public override ClientBase CreateClient(IPEndPoint remoteEndPoint)
        {
            this.ThrowIfObjectDisposed();
            return new PreposeClient(this, remoteEndPoint.Address);
        }
    }
}
