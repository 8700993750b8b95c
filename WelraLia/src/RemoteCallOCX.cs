/*
 * Wraps a TCP client in an ActiveX user control, so script can send JSON control commands and get
 * the server's replies back as a COM event. Connection opens the socket and starts a background
 * receive thread and a heartbeat timer. Both the heartbeat and Send call Connection again when the
 * link fails, reusing the stored ip and port. Received text is posted to the control's UI thread
 * before OnMessageReceive fires. Disconnection stops the heartbeat before it shuts the socket, so
 * no reconnect follows.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace WelraLia
{
    /// <summary>
    /// ComSourceInterfaces exposes ControlEvents as the COM event source, so script handlers for
    /// OnMessageReceive get the events this class raises.
    /// </summary>
    [Guid("dab623a9-b5fa-468c-92d6-2c6a8ab093a0"), ComSourceInterfaces(typeof(ControlEvents))]
    public class RemoteCallOCX : UserControl, IObjectSafety
    {
        Thread ThreadClient = null;
        /// <summary>
        /// Replaced on every Connection call and shared by Send, the heartbeat and Disconnection.
        /// </summary>
        Socket SocketClient = null;

        /// <summary>
        /// Sends a heartbeat every 3000 ms. It is replaced by CheckConnect and disposed by
        /// Disconnection.
        /// </summary>
        System.Threading.Timer CheckConnection;

        /// <summary>
        /// Endpoint from the last Connection call, so reconnects from the heartbeat or Send reuse
        /// it.
        /// </summary>
        string ip;
        int port;

        #region ActiveX控件接口安全性
        // 重要：确保控件对脚本撰写是安全的。
        //当控件脚本撰写被设置时，设置以下项的标志
        // 调用 IObjectSafety->GetInterfaceSafetyOptions()。

        const int INTERFACESAFE_FOR_UNTRUSTED_CALLER = 0x00000001;
        const int INTERFACESAFE_FOR_UNTRUSTED_DATA = 0x00000002;

        public void GetInterfaceSafetyOptions(ref Guid riid,
                                              out int pdwSupportdOptions,
                                              out int pdwEnabledOptions)
        {
            // Whatever riid is asked for, the enabled option is the untrusted-data flag and the
            // supported option is only the untrusted-caller flag.
            pdwEnabledOptions = INTERFACESAFE_FOR_UNTRUSTED_DATA;
            pdwSupportdOptions =
                INTERFACESAFE_FOR_UNTRUSTED_CALLER;
        }

        /// <summary>
        /// The requested mask is neither checked nor stored, so the options reported above never
        /// change.
        /// </summary>
        public void SetInterfaceSafetyOptions(ref Guid riid,
                                              int dwOptionsSetMask,
                                              int dwEnabledOptions)
        {
        }

        #endregion

        #region 事件\委托
        /// <summary>
        /// 消息回调事件(返回具体业务处理结果)
        /// </summary>
        public event MessageReceiveHandler OnMessageReceive;
        #endregion

        #region CS端服务模块

        /// <summary>
        /// 连接
        /// </summary>
        public string Connection(string ip, int port)
        {
            try
            {
                #region 链接相关
                // These are stored before anything can fail, so a failed attempt still leaves the
                // endpoint for later reconnects.
                this.ip = ip;
                this.port = port;

                //禁止套接字发送和接收数据
                // Close also lets go of a socket that has already died, where Shutdown would throw
                // and stop the reconnect; its receive thread then ends.
                SocketClient?.Close();

                //创建Socket对象
                IPEndPoint RemotePoint = new IPEndPoint(IPAddress.Parse(ip), port);
                // Only IPv4 is used. Text that IPAddress.Parse rejects throws, and the outer catch
                // returns that message.
                SocketClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                //连接Server端
                try
                {
                    SocketClient.Connect(RemotePoint);
                }
                catch (Exception ex)
                {
                    // No thread or timer is started on this path. An existing heartbeat timer
                    // keeps running, so it retries about every 3 seconds.
                    return ex.Message;
                }

                //新建一个消息接收线程
                Socket socket = SocketClient;
                // The lambda captures the local socket, so this thread reads only the socket it
                // was started for. When a later Connection closes that socket, its read fails and
                // the thread ends.
                ThreadClient = new Thread(() => Receive(socket));
                ThreadClient.IsBackground = true;
                ThreadClient.Start();
                // Restarts the heartbeat on every successful connect, so only one timer runs at a
                // time.
                CheckConnect();
                #endregion

                // Callers can tell success from failure only by this text versus an exception
                // message.
                return "连接成功!";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 校验链接状态
        /// </summary>
        private void CheckConnect()
        {
            try
            {
                this.CheckConnection?.Dispose();
                // The timer fires at once and then every 3000 ms. It writes "heartbeat" straight
                // onto SocketClient, so it bypasses Send and its reconnect rule.
                this.CheckConnection = new System.Threading.Timer(state =>
                {
                    try
                    {
                        byte[] arrSend = Encoding.UTF8.GetBytes("heartbeat");
                        SocketClient.Send(arrSend);
                    }
                    catch (SocketException ex)
                    {
                        // Socket errors with native code 10035 are ignored. Any other socket error
                        // reconnects.
                        if (!ex.NativeErrorCode.Equals(10035))
                        {
                            Connection(ip, port);
                        }
                    }
                    catch (Exception)
                    {                        
                        // Other failures, such as ObjectDisposedException from a closed socket,
                        // also trigger a reconnect.
                        Connection(ip, port);
                    }
                }, null, 0, 3000);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="msg"></param>
        private void Send(string msg)
        {
            byte[] arrSend = Encoding.UTF8.GetBytes(msg);
            if (SocketClient != null && SocketClient.Connected)
            {
                SocketClient.Send(arrSend);
            }
            else
            {
                // Messages of nine characters or fewer are dropped without reconnecting. Every
                // command MessageHelper builds is longer, so a command gets one reconnect attempt
                // and is resent only if that attempt connected.
                if (msg.Length > 9)
                {
                    Connection(ip, port);
                    if (SocketClient != null && SocketClient.Connected)
                    {
                        Send(msg);
                    }
                }
            }
        }

        /// <summary>
        /// 开启服务端
        /// </summary>
        public void StartClient(string caseName, bool timesSpeak = false, string caseData = null)
        {
            try
            {
                // Errors here are swallowed, including invalid caseData JSON and send failures.
                // The other command methods let them reach the caller.
                string msg = MessageHelper.ProcessControl(1, caseName, timesSpeak, caseData);
                Send(msg);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        ///  关闭服务端
        /// </summary>
        public void CloseClient()
        {
            // With only a type given, caseName and caseData go out as null and timesSpeak as
            // false.
            string msg = MessageHelper.ProcessControl(2);
            Send(msg);
        }

        /// <summary>
        ///  重启服务端
        /// </summary>
        public void RestartClient()
        {
            string msg = MessageHelper.ProcessControl(3);
            Send(msg);
        }
        /// <summary>
        /// 开启庭审房间
        /// </summary>
        public void OpenCourt()
        {
            string msg = MessageHelper.CourtControl(1);
            Send(msg);
        }

        /// <summary>
        /// 暂停庭审
        /// </summary>
        public void PauseCourt()
        {
            string msg = MessageHelper.CourtControl(2);
            Send(msg);
        }

        /// <summary>
        /// 恢复庭审
        /// </summary>
        public void RecoveryCourt()
        {
            string msg = MessageHelper.CourtControl(3);
            Send(msg);
        }


        /// <summary>
        /// 关闭庭审
        /// </summary>
        public void CloseCourt()
        {
            string msg = MessageHelper.CourtControl(4);
            Send(msg);
        }

        /// <summary>
        /// 关闭链接
        /// </summary>
        public void Disconnection()
        {
            // Without this the heartbeat finds the socket shut and connects again.
            this.CheckConnection?.Dispose();
            if (SocketClient != null && SocketClient.Connected)
            {
                // The socket is shut down but not closed. The receive thread ends on its next
                // read, and the socket object stays until a later Connection closes it.
                SocketClient.Shutdown(SocketShutdown.Both);
            }
        }

        /// <summary>
        /// 回调监听
        /// </summary>
        private void Receive(Socket socket)
        {
            while (true)
            {
                try
                {
                    // A fresh 1 MiB buffer is used for every read. The bytes from one read are
                    // decoded and raised as one message, whatever framing the sender used.
                    byte[] arrRecMsg = new byte[1024 * 1024];
                    //将接受到的数据存入到输入  arrRecMsg中
                    int length = socket.Receive(arrRecMsg);
                    // A zero-length read means the peer closed the connection, so the thread
                    // exits.
                    if (length == 0)
                    {
                        return;
                    }
                    //将套接字获取到的字符数组转换为人可以看懂的字符串

                    string strRevMsg = Encoding.UTF8.GetString(arrRecMsg, 0, length);
                    if (!string.IsNullOrEmpty(strRevMsg))
                    {
                        // BeginInvoke posts the event to the control's thread, so handlers run on
                        // the UI thread and the receive loop does not wait for them.
                        base.BeginInvoke((Delegate)(new Action(() =>
                        {
                            OnMessageReceive?.Invoke(strRevMsg);
                        })));
                    }
                }
                catch (SocketException)
                {
                    // A socket failure or disposal ends the thread. Any other exception is ignored
                    // and the loop reads again.
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion 
    }
    /// <summary>
    /// Signature of OnMessageReceive; the string is the decoded UTF-8 text of one socket read.
    /// </summary>
    public delegate void MessageReceiveHandler(string msg);
    /// <summary>
    /// An IDispatch event interface for script hosts. DispId 1 binds its method to the control's
    /// OnMessageReceive event by name.
    /// </summary>
    [GuidAttribute("1A585C4D-3371-48dc-AF8A-AFFECC1B0967")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ControlEvents
    {
        [DispId(1)]
        void OnMessageReceive(string msg);
    }
}
