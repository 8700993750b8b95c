/*
 * Reads opening-mark messages from the court middleware and raises them as MarkSpeakMessage
 * objects. Any parsing or conversion error is logged, and that message is dropped.
 */
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using System;

namespace milefen.Court.Client.Service.MQ
{
    public class MarkSpeakMessageProcesser : MessageProcesserBase<MarkSpeakMessage>
    {
        /// <summary>
        /// 监听服法庭中间件消息真正处理程序-开庭标记
        /// </summary>
        /// <param name="message"></param>
        protected override void OnListener(string message)
        {
            try
            {
                dynamic msgObj = JsonConvert.DeserializeObject(message);
                // Messages with any other type are ignored.
                if (msgObj.messageType == "OpeningMark")
                {
                    // beginTime and endTime are divided by 100 and cast to int, so 12345 becomes
                    // 123. markNumber is copied as is.
                    MarkSpeakMessage request = new MarkSpeakMessage()
                    {
                        BeginTime = (int)(msgObj.messageMap.beginTime / 100),
                        EndTime = (int)(msgObj.messageMap.endTime / 100),
                        Mark = msgObj.messageMap.markNumber
                    };
                    OnMessageRecieved(request);
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }
    }
}
