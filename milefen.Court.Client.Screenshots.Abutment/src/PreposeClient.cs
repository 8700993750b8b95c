using System;
using System.Net;
using System.Text;
using milefen.Court.Client.AbutmentService;
using milefen.Court.Client.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Screenshots.Abutment
{
    /// <summary>
    /// One peer of the screenshots service: {"actiontype":"restart"} asks for the screenshots
    /// process to restart (RestartScreenshotsProcess); every command gets a ReturnHelper reply.
    /// </summary>
    public class PreposeClient : ClientBase
    {
        public PreposeClient(PreposeServer server, IPAddress remoteAddress)
            : base(server)
        {
            LogManager.ScreenLogger.Info(string.Format("客户端连接IP:{0}。", remoteAddress));
        }

        public override bool ReceiveContent(string msg)
        {
            ThrowIfObjectDisposed();
            object reply;
            bool done = false;
            try
            {
                // Malformed JSON lands in the catch; a missing actiontype gives null and falls to
                // the default branch.
                var jmsg = JObject.Parse(msg);
                switch (jmsg.Value<string>("actiontype"))
                {
                    case "restart":
                        // Only raises the flag; no restart is performed in this method.
                        RestartScreenshotsProcess.IsRestart = true;
                        reply = ReturnHelper.Success("重启指令接收成功！");
                        done = true;
                        break;
                    default:
                        reply = ReturnHelper.Failed("未识别的操作指令！");
                        break;
                }
            }
            catch (Exception ex)
            {
                LogManager.ScreenLogger.Error(ex, $"消息处理异常！消息为：{msg}");
                reply = ReturnHelper.Failed("未识别的指令！");
            }
            // Every message gets a reply, including unrecognised or unparsable ones.
            SendReply(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply)));
            // True only for a recognised restart command.
            return done;
        }
    }
}
