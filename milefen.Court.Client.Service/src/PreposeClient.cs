/*
 * Handles one connection accepted by PreposeServer. Each incoming text message is checked for a
 * heartbeat, parsed as a JSON object and dispatched on its "operation" field to events on
 * MessageReceived. For processControl and courtControl, the handler gets a callback that
 * serializes its result and sends it back on this same connection, and the method then sends its
 * own acknowledgment. exportFunc relies on the callback alone. Rejected, unknown or unparsable
 * messages get a failure reply, and the boolean result tells whether a command was dispatched.
 * StartMessage and ProcessControl_CaseData are the shapes a start command is deserialized into.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Text;

namespace milefen.Court.Client.Service
{
    using milefen.Court.Client.Service.Enums;
    using milefen.Court.Client.AbutmentService;
    using milefen.Court.Client.Core;
    using milefen.Court.Client.Service.Abutment;
    using milefen.Court.Client.Service.Entity;

    /// <summary>
    /// One instance is created per accepted remote endpoint by PreposeServer.CreateClient, and it
    /// declares no fields of its own.
    /// </summary>
    public class PreposeClient : ClientBase
    {
        /// <summary>
        /// 初始化<see cref="PreposeClient"/>类型的新实例。
        /// </summary>
        /// <param name="server">服务端。</param>
        /// <param name="remoteAddress">客户端地址。</param>
        public PreposeClient(PreposeServer server, IPAddress remoteAddress)
            : base(server)
        {
            // The remote address is used only for this log entry and is not stored.
            LogManager.SystemLogger.Info(string.Format("客户端连接IP:{0}。", remoteAddress));
        }

        /// <summary>
        /// 接收客户端内容。
        /// </summary>
        /// <param name="msg">内容。</param>
        /// <returns>操作结果是否成功。</returns>
        public override bool ReceiveContent(string msg)
        {
            // This check sits outside the try block, so anything it throws reaches the caller
            // instead of being turned into a failure reply.
            ThrowIfObjectDisposed();
            try
            {
                // A bare heartbeat gets no reply and returns false, the same result as a rejected
                // command.
                if (msg == "heartbeat")
                {
                    LogManager.SystemLogger.Info($"收到心跳检测消息：{msg}");
                    return false;
                }
                // Every occurrence of the word is removed, so a heartbeat stuck to a command still
                // parses: heartbeat{"operation":"courtControl","controlType":1} becomes the plain
                // JSON object.
                if (msg.Contains("heartbeat")) msg = msg.Replace("heartbeat", "");

                // Text that is not a JSON object makes this call or the field reads below throw,
                // and the catch answers with the generic failure reply.
                JObject jmsg = JsonConvert.DeserializeObject(msg, typeof(JObject)) as JObject;

                string operation = jmsg.Value<string>("operation");
                switch (operation)
                {
                    case "processControl":
                        LogManager.SystemLogger.Info($"收到进程控制消息：{msg}");
                        // controlType is read as an integer and cast without a range check, so a
                        // number that matches none of Start, Closed or Restart falls to the final
                        // else and is rejected.
                        ProcessControlType _controlType = (ProcessControlType)jmsg.Value<int>("controlType");
                        if (_controlType == ProcessControlType.Start)
                        {
                            string _caseNumber = jmsg.Value<string>("caseName");
                            // A start command must carry caseName; when it is missing or empty,
                            // the session gets a failure reply and the event is not raised.
                            if (string.IsNullOrEmpty(_caseNumber))
                            {
                                this.SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ReturnHelper.Failed("案件号为空！"))));
                                return false;
                            }
                            // The whole message is deserialized again as StartMessage, so
                            // caseName, timesSpeak, caseData and templateUrl are read from
                            // top-level fields of the same JSON.
                            var e = new ProcessControlEventArgs()
                            {
                                StartMessage = JsonConvert.DeserializeObject<StartMessage>(msg),
                                ProcessControlType = _controlType
                            };
                            // The callback lets the handler send its result over this connection,
                            // and the acknowledgment below is sent once RaiseOnProcessControlEvent
                            // returns.
                            MessageReceived.RaiseOnProcessControlEvent(rMsg =>
                            {
                                SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(rMsg)));
                            }, e);

                            this.SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ReturnHelper.Success("拉起指令接收成功！"))));                    
                        }
                        else if (_controlType == ProcessControlType.Closed)
                        {
                            // Closed and Restart carry no StartMessage and skip the caseName
                            // check.
                            var e = new ProcessControlEventArgs()
                            {
                                ProcessControlType = _controlType
                            };
                            MessageReceived.RaiseOnProcessControlEvent(rMsg =>
                            {
                                SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(rMsg)));
                            }, e);
                            this.SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ReturnHelper.Success("关闭指令接收成功！"))));
                        }
                        else if (_controlType == ProcessControlType.Restart)
                        {
                            var e = new ProcessControlEventArgs()
                            {
                                ProcessControlType = _controlType
                            };
                            MessageReceived.RaiseOnProcessControlEvent(rMsg =>
                            {
                                SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(rMsg)));
                            }, e);
                            this.SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ReturnHelper.Success("重启指令接收成功！"))));
                        }
                        else
                        {
                            this.SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ReturnHelper.Failed("未识别的进程操作指令！"))));
                            return false;
                        }
                        return true;
                    case "courtControl":
                        LogManager.SystemLogger.Info($"收到庭审控制消息：{msg}");
                        // The court control type is passed on without validation, so every
                        // courtControl message that parses is acknowledged.
                        ControlCourtType _courtType = (ControlCourtType)jmsg.Value<int>("controlType");
                        var e_CourtControl = new CourtControlEventArgs();
                        e_CourtControl.ControlCourtType = _courtType;
                        MessageReceived.RaiseOnCourtControlEvent(rMsg =>
                        {
                            SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(rMsg)));
                        }, e_CourtControl);

                        this.SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ReturnHelper.Success("控制指令接收成功！"))));
                        return true;
                    case "exportFunc":
                        LogManager.SystemLogger.Info($"收到调用导出接口消息：{msg}");
                        // funcName is forwarded as read, including null when the field is absent.
                        string funcName = jmsg.Value<string>("funcName");
                        JToken jData = null;
                        // data is optional; when it is absent, the handler receives null.
                        if (jmsg.TryGetValue("data", out var jtoken))
                        {
                            jData = jtoken;
                        }

                        MessageReceived.RaiseOnExportFuncEvent(sData =>
                        {
                            SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(sData)));
                        }, new ExportFuncEventArgs { FuncName = funcName, jsonData = jData });

                        // No acknowledgment is sent for exportFunc, so any reply comes only
                        // through the callback.
                        return true;
                    default:
                        // This branch also covers a missing operation field, since a null
                        // operation matches no case.
                        LogManager.SystemLogger.Info($"收到其他消息：{msg}");
                        this.SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ReturnHelper.Failed($"未识别的操作指令！"))));
                        return false;
                }
               
            }
            catch (Exception ex)
            {
                // Exceptions from parsing, from field reads or from the calls above land here; the
                // message is logged and the caller gets false.
                LogManager.SystemLogger.Error(ex, $"消息处理异常！消息为：{msg}");

                //?统一返回
                this.SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(ReturnHelper.Failed($"未识别的指令！"))));
                return false;
            }
        }
    }

    /// <summary>
    /// 开庭命令信息。
    /// </summary>
    public class StartMessage
    {
        /// <summary>
        /// 案件号
        /// </summary>
        [JsonProperty("caseName")]
        public string CaseName { get; set; }

        /// <summary>
        /// 时间同步标识
        /// </summary>
        [JsonProperty("timesSpeak")]
        public bool IsTimesSpeak { get; set; }
        /// <summary>
        /// 案件数据
        /// </summary>
        [JsonProperty("caseData")]
        public ProcessControl_CaseData CaseData { get; set; }

        /// <summary>
        /// 模板地址
        /// </summary>
        [JsonProperty("templateUrl")]
        public string TemplateUrl { get; set; }
    }

    /// <summary>
    /// 案件数据
    /// </summary>
    public class ProcessControl_CaseData
    {
        /// <summary>
        /// These two properties have no JsonProperty attribute, so Json.NET binds them inside
        /// caseData by their own names.
        /// </summary>
        public string xyId { get; set; }
        public string soundCardMac { get; set; }
    }
}
