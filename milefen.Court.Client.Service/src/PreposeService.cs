/*
 * Runs the front service: a PreposeServer on the ListenPort setting and a SuperWebSocket server on
 * the WebSocketListenPort setting, both read at construction. Text and binary WebSocket frames go
 * through ws_NewMessageReceived. It dispatches on the JSON "operation" field much like
 * PreposeClient, but it replies to the sending session and also answers heartbeat and comment
 * operations. sessionList tracks open WebSocket sessions through the connect and close events, so
 * SendMessage can push one payload to every TCP client and every WebSocket session. Open starts
 * both listeners, and Close stops them and then disposes the object.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace milefen.Court.Client.Service
{
    using milefen.Court.Client.AbutmentService;
    using milefen.Court.Client.Core;
    using milefen.Court.Client.Service.Abutment;
    using milefen.Court.Client.Service.Enums;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using SuperWebSocket;

    /// <summary>
    /// 前置服务对象。
    /// </summary>
    public class PreposeService : DisposableObject
    {
        /// <summary>
        /// Holds the TCP clients and is the only member released in Dispose.
        /// </summary>
        private readonly PreposeServer server;

        /// <summary>
        /// Event handlers are attached in the constructor, before Open calls Setup and Start.
        /// </summary>
        private WebSocketServer ws;
        int websocketPort;
        /// <summary>
        /// This is the port passed to server.Open and probed by the check task in Open.
        /// </summary>
        int port;

        /// <summary>
        /// The connect and close handlers add and remove entries here, and WebSocketSend and
        /// WebSocketClose walk the collection.
        /// </summary>
        private ObservableCollection<WebSocketSession> sessionList;

        /// <summary>
        /// 初始化<see cref="PreposeService"/>类型的新实例。
        /// </summary>
        public PreposeService()
        {
            this.server = new PreposeServer();
            this.ws = new WebSocketServer();
            this.ws.NewSessionConnected += ws_NewSessionConnected;
            this.ws.SessionClosed += ws_SessionClosed;
            this.ws.NewMessageReceived += ws_NewMessageReceived;
            this.ws.NewDataReceived += Ws_NewDataReceived;
            this.sessionList = new ObservableCollection<WebSocketSession>();
            // int.Parse throws when a setting is missing or not a number, so construction fails.
            websocketPort = int.Parse(ConfigurationManager.AppSettings["WebSocketListenPort"]);
            port = int.Parse(ConfigurationManager.AppSettings["ListenPort"]);
        }

        /// <summary>
        /// Binary frames are decoded as UTF-8 and handled exactly like text frames, so a client may
        /// send the JSON either way.
        /// </summary>
        private void Ws_NewDataReceived(WebSocketSession session, byte[] value)
        {
            string str = Encoding.UTF8.GetString(value);

            ws_NewMessageReceived(session, str);
        }

        #region 打开关闭

        /// <summary>
        /// 打开服务。
        /// </summary>
        public void Open()
        {
            LogManager.SystemLogger.Debug($"websocket监听端口：{port}");
            server.Open(IPAddress.Any, port);
            // server.Open runs first; WebSocketStart logs rather than throws on failure, so Open
            // returns normally even when the WebSocket listener did not start.
            WebSocketStart();
            // The check runs on a background task so Open does not wait. After one second it opens
            // and closes a TCP connection to the local ListenPort, and a failure is only logged.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(1000);
                LogManager.SystemLogger.Debug("准备检测websocket联通状态");
                TcpClient d = new TcpClient();
                try
                {
                    d.Connect(IPAddress.Parse("127.0.0.1"), port);
                    d.Close();
                    LogManager.SystemLogger.Debug("检测websocket联通状态成功，websocket服务正常启动");
                }
                catch (Exception ex)
                {
                    LogManager.SystemLogger.Error(ex);
                }
            });
        }
        /// <summary>
        /// 发送消息。
        /// </summary>
        /// <param name="msg">消息字符串。</param>
        public void SendMessage(string msg)
        {
            // Null or empty text is ignored; anything else goes out as UTF-8 to all TCP clients
            // through server.SendReplyAll and to all WebSocket sessions.
            if (string.IsNullOrEmpty(msg)) return;
            var bytes = Encoding.UTF8.GetBytes(msg);

            //发送的消息必须全部发送（包括主动推送的，1，服务自动启停推送提示消息 2，设备自检问题）

            server.SendReplyAll(bytes);

            WebSocketSend(bytes);
        }

        /// <summary>
        /// This property is not set in this class; a session that connects while it is true is sent
        /// ReturnHelper.ServiceStart() at once.
        /// </summary>
        public bool IsServiceStart { get; set; }
        /// <summary>
        /// 关闭服务。
        /// </summary>
        public void Close()
        {
            // Both listeners are stopped before Dispose, which passes only server to
            // DisposeMember; the WebSocket server is only stopped, in WebSocketClose.
            server.Close();
            WebSocketClose();
            this.Dispose();
        }

        /// <summary>
        /// 释放资源。
        /// </summary>
        /// <param name="disposing">标识。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeMember(server);
            }
        }
        #endregion

        #region WebSocket
        private void ws_NewSessionConnected(WebSocketSession session)
        {
            LogManager.SystemLogger.Debug("与客户端：{0}创建新会话", GetSessionName(session));
            // The Contains check keeps a session from being listed twice if the event repeats for
            // it.
            if (!sessionList.Contains(session))
            {
                sessionList.Add(session);
            }
            //向客户端发送服务状态消息
            try
            {
                // A send failure is logged and does not undo the registration above.
                if (IsServiceStart)
                {
                    //发送
                    byte[] buffer = Encoding.UTF8.GetBytes(ReturnHelper.ServiceStart());
                    session.Send(buffer, 0, buffer.Length);
                    LogManager.SystemLogger.Info($"成功向客户端：" + GetSessionName(session) + "发送服务启动状态消息：" + ReturnHelper.ServiceStart());
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "推送庭审服务状态失败！");
            }

        }

        private void ws_SessionClosed(WebSocketSession session, SuperSocket.SocketBase.CloseReason value)
        {
            LogManager.SystemLogger.Debug($"与客户端：{GetSessionName(session)}的会话被关闭，原因：{value}");
            if (sessionList.Contains(session))
            {
                sessionList.Remove(session);
            }
        }

        private void ws_NewMessageReceived(WebSocketSession session, string value)
        {
            LogManager.SystemLogger.Debug($"收到客户端：" + GetSessionName(session) + "消息。");
            // This check sits outside the try, so anything it throws leaves the handler instead of
            // becoming a failure reply.
            ThrowIfObjectDisposed();
            try
            {
                // Parsing follows the same rules as PreposeClient.ReceiveContent, except that the
                // word heartbeat is not stripped first; a heartbeat must arrive as its own
                // operation.
                JObject jmsg = JsonConvert.DeserializeObject(value, typeof(JObject)) as JObject;

                string operation = jmsg.Value<string>("operation");
                switch (operation)
                {
                    case "processControl":
                        LogManager.SystemLogger.Info("收到进程控制消息：" + value);
                        ProcessControlType _controlType = (ProcessControlType)jmsg.Value<int>("controlType");
                        LogManager.SystemLogger.Info($"三方厂商{EnumDescription.GetEnumDescription(_controlType)}星河庭审客户端");
                        if (_controlType == ProcessControlType.Start)
                        {
                            string _caseNumber = jmsg.Value<string>("caseName");
                            if (string.IsNullOrEmpty(_caseNumber))
                            {
                                this.SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ReturnHelper.Failed("案件号为空！"))), session);
                                return;
                            }
                            var e = new ProcessControlEventArgs()
                            {
                                StartMessage = JsonConvert.DeserializeObject<StartMessage>(value),
                                ProcessControlType = _controlType
                            };
                            // Each callback captures session, so the handler's results go back to
                            // the client that sent the command.
                            MessageReceived.RaiseOnProcessControlEvent(rMsg =>
                            {
                                SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(rMsg)), session);
                            }, e);

                            this.SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ReturnHelper.Success("拉起指令接收成功！"))), session);

                        }
                        else if (_controlType == ProcessControlType.Closed)
                        {
                            var e = new ProcessControlEventArgs()
                            {
                                ProcessControlType = _controlType
                            };
                            MessageReceived.RaiseOnProcessControlEvent(rMsg =>
                            {
                                SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(rMsg)), session);
                            }, e);
                            this.SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ReturnHelper.Success("关闭指令接收成功！"))), session);
                        }
                        else if (_controlType == ProcessControlType.Restart)
                        {
                            var e = new ProcessControlEventArgs()
                            {
                                ProcessControlType = _controlType
                            };
                            MessageReceived.RaiseOnProcessControlEvent(rMsg =>
                            {
                                SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(rMsg)), session);
                            }, e);
                            this.SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ReturnHelper.Success("重启指令接收成功！"))), session);
                        }
                        else
                        {
                            // Unlike PreposeClient, this method returns nothing; every branch ends
                            // at the break below.
                            this.SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ReturnHelper.Failed("未识别的进程操作指令！"))), session);
                        }
                        break;
                    case "courtControl":
                        LogManager.SystemLogger.Info("收到庭审控制消息：" + value);
                        Entity.ControlCourtType _courtType = (Entity.ControlCourtType)jmsg.Value<int>("controlType");
                        LogManager.SystemLogger.Info($"三方厂商控制星河庭审客户端{EnumDescription.GetEnumDescription(_courtType)}");
                        var e_CourtControl = new CourtControlEventArgs();
                        e_CourtControl.ControlCourtType = _courtType;
                        MessageReceived.RaiseOnCourtControlEvent(rMsg =>
                        {
                            SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(rMsg)), session);
                        }, e_CourtControl);

                        this.SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ReturnHelper.Success("控制指令接收成功！"))), session);
                        break;
                    case "exportFunc":
                        LogManager.SystemLogger.Info("收到调用导出接口消息：" + value);
                        string funcName = jmsg.Value<string>("funcName");
                        JToken jData = null;
                        if (jmsg.TryGetValue("data", out var jtoken))
                        {
                            jData = jtoken;
                        }

                        // As on the TCP path, exportFunc gets no acknowledgment, and only the
                        // callback replies.
                        MessageReceived.RaiseOnExportFuncEvent(sData =>
                        {
                            SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(sData)), session);
                        }, new ExportFuncEventArgs { FuncName = funcName, jsonData = jData });
                        break;
                    case "heartbeat":
                        LogManager.SystemLogger.Info($"收到心跳检测消息：{value}");
                        // PreposeClient answers nothing to a bare heartbeat, but a WebSocket
                        // heartbeat operation gets a Heartbeat reply.
                        this.SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ReturnHelper.Heartbeat($"心跳消息收取成功！"))), session);
                        break;
                    case "comment":
                        LogManager.SystemLogger.Info($"摘要笔录文档xml数据：{value}");
                        // This only sets the flag on MessageReceived; no reply is sent, and the
                        // rest of the message is only logged.
                        MessageReceived.IsRequestComment = true;
                        break;
                    default:
                        LogManager.SystemLogger.Info("收到其他消息：" + value);
                        this.SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ReturnHelper.Failed($"未识别的操作指令！"))), session);
                        break;
                }
            }
            catch (Exception ex)
            {
                // Parsing failures and exceptions from the calls above are logged and answered
                // with a generic failure reply to the same session.
                LogManager.SystemLogger.Error(ex, $"消息处理异常！消息为：{value}");

                //?统一返回
                this.SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ReturnHelper.Failed($"未识别的指令！"))), session);
            }
        }



        private string GetSessionName(WebSocketSession session)
        {
            // The request path, with leading slashes removed and URL-decoded, serves as the
            // display name: "/room%201" gives "room 1".
            return HttpUtility.UrlDecode(session.Path.TrimStart(new char[] { '/' }));
        }

        private void WebSocketStart()
        {
            // Setup and Start report failure by returning false. Each failure is logged and the
            // method returns without throwing, which leaves the WebSocket side down while the TCP
            // server stays open.
            if (!this.ws.Setup(websocketPort))
            {
                LogManager.SystemLogger.Error("设置WebSocket服务侦听地址失败！");
                return;
            }

            if (!this.ws.Start())
            {
                LogManager.SystemLogger.Error("启动WebSocket服务侦听失败！");
                return;
            }
            LogManager.SystemLogger.Debug("启动WebSocket服务成功！");
        }

        private void WebSocketSend(byte[] buffer)
        {

            // Sends to each listed session that is still connected; a failure on one session is
            // logged and the loop moves on to the next.
            foreach (var session in sessionList)
            {
                try
                {
                    LogManager.SystemLogger.Info($"准备发送数据，字节数组长度：{buffer.Length}。{session?.RemoteEndPoint?.Address?.ToString()}");
                    if (session != null && session.Connected)
                        session.Send(buffer, 0, buffer.Length);
                }
                catch (Exception ex)
                {
                    LogManager.SystemLogger.Error(ex, $"与客户端：{GetSessionName(session)}发送消息失败！");
                }
            }
        }
        private void WebSocketClose()
        {
            // The loop iterates over a copy because closing a session can raise SessionClosed,
            // whose handler removes it from sessionList while the loop is running.
            foreach (var session in new List<WebSocketSession>(sessionList))
            {
                try
                {
                    session?.Close();
                }
                catch (Exception ex)
                {
                    LogManager.SystemLogger.Error(ex, $"关闭客户端：{GetSessionName(session)}会话失败！");
                }
            }
            // ws is stopped only after every session has been asked to close.
            this.ws?.Stop();
        }
        #endregion

        /// <summary>
        /// Logs the full payload, then sends only if the session is connected. For a disconnected
        /// session the data is logged and dropped, and send exceptions are logged, not rethrown.
        /// </summary>
        public void SendReply(byte[] buffer, WebSocketSession session)
        {

            var endPoint = session.RemoteEndPoint;
            var str = Encoding.UTF8.GetString(buffer);
            LogManager.SystemLogger.Info($"准备发送数据：{str}，字节数组长度：{buffer.Length}。{endPoint?.Address?.ToString()}");
            try
            {
                if (session != null && session.Connected)
                {
                    session.Send(buffer, 0, buffer.Length);
                    LogManager.SystemLogger.Info($"成功发送数据！" + endPoint?.Address?.ToString());
                }
                else
                {
                    LogManager.SystemLogger.Info(endPoint?.Address?.ToString() + " 连接异常！");
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error("发送数据异常！" + endPoint?.Address?.ToString(), ex);
            }
        }
    }
}
