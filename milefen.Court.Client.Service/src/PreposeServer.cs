/*
 * Accepts TCP connections for PreposeService and creates one PreposeClient per remote endpoint,
 * passing it only the endpoint's address.
 */
using System.Net;

namespace milefen.Court.Client.Service
{
    using milefen.Court.Client.AbutmentService;

    /// <summary>
    /// 十系统服务端。
    /// </summary>
    public class PreposeServer : ServerBase
    {
        /// <summary>
        /// 创建客户端对象。
        /// </summary>
        /// <param name="remoteEndPoint">远程终结点。</param>
        /// <returns>客户端对象。</returns>
        public override ClientBase CreateClient(IPEndPoint remoteEndPoint)
        {
            ThrowIfObjectDisposed();
            return new PreposeClient(this, remoteEndPoint.Address);
        }
    }
}
