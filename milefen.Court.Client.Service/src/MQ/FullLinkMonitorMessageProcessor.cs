/*
 * Turns each incoming JSON message into a FullLinkMonitorMessage by reading content.monitorSwitch
 * and content.monitorUrl, then hands it to OnMessageRecieved. Unlike the other processors, it does
 * not check messageType and defines no Send override.
 */
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using System;
using Apache.NMS;
namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// 录播处理中心监控开关消息处理程序
    /// </summary>
    public class FullLinkMonitorMessageProcessor : MessageProcesserBase<FullLinkMonitorMessage>
    {
        /// <summary>
        /// 当开启监听时
        /// </summary>
        /// <param name="message">消息内容</param>
        protected override void OnListener(string message)
        {
            try
            {
                dynamic messageMap = JsonConvert.DeserializeObject(message);
                // If content is absent or a value cannot convert to its property type, the
                // exception is caught below and logged, and no message is raised.
                OnMessageRecieved(new FullLinkMonitorMessage
                {
                    MonitorSwitch = messageMap.content.monitorSwitch,
                    MonitorUrl=messageMap.content.monitorUrl
                });
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }
    }
}
