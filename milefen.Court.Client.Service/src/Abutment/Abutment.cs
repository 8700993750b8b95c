/*
 * Defines event-argument types and a static hub, MessageReceived, that hands incoming requests to
 * subscribers as export, process-control and court-control events. Each event passes a reply
 * callback as its sender argument, so handlers answer through that callback. If a handler throws,
 * the raise methods log the exception; for process and court control they also send a failure
 * reply with status 未知系统异常 (106). A process-control request that carries a StartMessage stores it
 * in the shared static StartMessage property before handlers run. StartMessage and
 * IsRequestComment raise a static PropertyChanged with a null sender whenever their value changes.
 */
using Apache.NMS;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Enums;
using Newtonsoft.Json;
using System;

namespace milefen.Court.Client.Service.Abutment
{
    /// <summary>
    /// 导出功能插件业务逻辑执行后传递数据
    /// </summary>
    public class ExportFuncEventArgs : EventArgs
    {
        /// <summary>
        /// 功能名称
        /// </summary>
        public string FuncName { get; set; }

        /// <summary>
        /// 功能所需要的业务数据
        /// </summary>
        public Newtonsoft.Json.Linq.JToken jsonData { get; set; }
    }

    /// <summary>
    /// 控制法院客户端或其进程执行后
    /// </summary>
    public class ProcessControlEventArgs : EventArgs
    {
        /// <summary>
        /// 控制类型
        /// </summary>
        public ProcessControlType ProcessControlType { get; set; }
        /// <summary>
        /// Start data that travels with a process-control request; when it is non-null,
        /// RaiseOnProcessControlEvent copies it into MessageReceived.StartMessage.
        /// </summary>
        public StartMessage StartMessage { get; set; }
    }

    /// <summary>
    /// Arguments for OnCourtControlEvent, carrying the requested court-control step.
    /// </summary>
    public class CourtControlEventArgs : EventArgs
    {
        /// <summary>
        /// 庭审控制类型
        /// </summary>
        public ControlCourtType ControlCourtType { get; set; }
    }

    public class MessageReceived
    {
        private static ControlCourtType controlCourtType = ControlCourtType.Ready;
        /// <summary>
        /// 访问法院客户端接口控制状态
        /// </summary>
        static ProcessControlType processControlType = ProcessControlType.Ready;

        static StartMessage startMessage = null;
        static bool isRequestComment = false;
        static object syncObject = new object();

        public static event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 导出功能事件
        /// </summary>
        public static event EventHandler<ExportFuncEventArgs> OnExportFuncEvent;
        /// <summary>
        /// 控制法院客户端进程事件
        /// </summary>
        public static event EventHandler<ProcessControlEventArgs> OnProcessControlEvent;
        /// <summary>
        /// 控制法庭审判相关事件
        /// </summary>
        public static event EventHandler<CourtControlEventArgs> OnCourtControlEvent;



        /// <summary>
        /// Handlers receive replyFunc as the sender argument. If a handler throws, the exception is
        /// only logged; no failure reply is sent, so the requester gets no answer.
        /// </summary>
        public static void RaiseOnExportFuncEvent(Action<object> replyFunc, ExportFuncEventArgs args)
        {
            try
            {
                OnExportFuncEvent?.Invoke(replyFunc, args);
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }

        public static void RaiseOnProcessControlEvent(Action<WsProcessOpRes> replyFunc, ProcessControlEventArgs args)
        {
            try
            {
                // The value is stored before the handlers are invoked, so they already see it in
                // MessageReceived.StartMessage. A null StartMessage leaves the earlier value in
                // place.
                if (args.StartMessage != null)
                {
                    StartMessage = args.StartMessage;
                }
                OnProcessControlEvent?.Invoke(replyFunc, args);
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
                // Failure reply with code 106 and the exception text, echoing the requested
                // control type with an empty string as the second field.
                replyFunc(new WsProcessOpRes(OpStatusType.未知系统异常, ex.Message, new WsProcessControlResEntity(args.ProcessControlType, "")));
            }
        }

        public static void RaiseOnCourtControlEvent(Action<WsCourtOpRes> replyFunc, CourtControlEventArgs args)
        {
            try
            {
                OnCourtControlEvent?.Invoke(replyFunc, args);
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);

                // Failure reply with code 106 and the exception text, echoing the requested
                // court-control type.
                replyFunc(new WsCourtOpRes(OpStatusType.未知系统异常, ex.Message, new WsCourtControlResEntity(args.ControlCourtType)));
            }
        }

        public static StartMessage StartMessage
        {
            get
            {
                return startMessage;
            }
            set
            {
                // When the new value equals the current one under !=, nothing is written and no
                // notification fires. Because the property is static, PropertyChanged is raised
                // with a null sender and the name "StartMessage".
                if (startMessage != value)
                {
                    lock (syncObject)
                    {
                        startMessage = value;
                        if (PropertyChanged != null)
                        {
                            PropertyChanged(null, new System.ComponentModel.PropertyChangedEventArgs("StartMessage"));
                        }
                    }
                }
            }
        }

        public static bool IsRequestComment
        {
            get
            {
                return isRequestComment;
            }
            set
            {
                // Same pattern as StartMessage: setting the current value again is a no-op, and a
                // real change raises PropertyChanged with a null sender and the name
                // "IsRequestComment".
                if (isRequestComment != value)
                {
                    lock (syncObject)
                    {
                        isRequestComment = value;

                        if (PropertyChanged != null)
                        {
                            PropertyChanged(null, new System.ComponentModel.PropertyChangedEventArgs("IsRequestComment"));
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// Builds reply payloads. Failed, Success and Heartbeat return anonymous objects rather than
    /// strings, and ServiceStart returns serialized JSON.
    /// </summary>
    public class ReturnHelper
    {
        public static object Failed(string msg)
        {
            return new
            {
                action = "reply",
                result = "failed",
                msg = msg
            };
        }

        public static object Success(string msg)
        {
            return new
            {
                action = "reply",
                result = "success",
                msg = msg
            };
        }

        /// <summary>
        /// Always reports result "success" under action "heartbeat"; the msg member takes its name
        /// from the parameter.
        /// </summary>
        public static object Heartbeat(string msg)
        {
            return new
            {
                action = "heartbeat",
                result = "success",
                msg
            };
        }

        /// <summary>
        /// The only helper that serializes its own payload, returning
        /// {"action":"serviceStart","result":"success"}.
        /// </summary>
        public static string ServiceStart()
        {
            var obj = new
            {
                action = "serviceStart",
                result = "success"
            };

            return JsonConvert.SerializeObject(obj);
        }
    }
}
