using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Enums;

namespace milefen.Court.Client.Service
{
    /// <summary>
    /// Reply to a host-control command once the client has carried it out (MessageReceived
    /// handlers, Abutment.cs): the same action/result/msg fields as ReturnHelper's replies, plus the
    /// status code and what was controlled.
    /// </summary>
    public class WsOpRes<T>
    {
        public WsOpRes(OpStatusType status, string msg, T data)
        {
            this.status = status;
            this.msg = msg;
            this.data = data;
        }

        public string action => "reply";
        public string result => status == OpStatusType.成功 ? "success" : "failed";
        public OpStatusType status { get; }
        public string msg { get; }
        public T data { get; }
    }

    public class WsProcessOpRes : WsOpRes<WsProcessControlResEntity>
    {
        public WsProcessOpRes(OpStatusType status, string msg, WsProcessControlResEntity data) : base(status, msg, data) { }
    }

    public class WsCourtOpRes : WsOpRes<WsCourtControlResEntity>
    {
        public WsCourtOpRes(OpStatusType status, string msg, WsCourtControlResEntity data) : base(status, msg, data) { }
    }

    /// <summary>The process command answered and the client's main window handle.</summary>
    public class WsProcessControlResEntity
    {
        public WsProcessControlResEntity(ProcessControlType controlType, string formHandle)
        {
            this.controlType = controlType;
            this.formHandle = formHandle;
        }

        public ProcessControlType controlType { get; }
        public string formHandle { get; }
    }

    /// <summary>The court command answered.</summary>
    public class WsCourtControlResEntity
    {
        public WsCourtControlResEntity(ControlCourtType controlType)
        {
            this.controlType = controlType;
        }

        public ControlCourtType controlType { get; }
    }
}
