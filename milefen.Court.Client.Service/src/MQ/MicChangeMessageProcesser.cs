/*
 * Exchanges microphone change notices as JSON text messages. Send writes a MicChangeMessage under
 * messageMap with messageType MicChangeMessage, and OnListener reads the same shape back, copying
 * only Resend into a new MicChangeMessage before raising it. TryParse separately turns a JSON
 * array of microphone objects into a Microphone list.
 */
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Apache.NMS;
using Apache.NMS.ActiveMQ;
namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// 麦克风状态消息处理器
    /// </summary>
    public class MicChangeMessageProcesser : MessageProcesserBase<MicChangeMessage>
    {
        protected override void OnListener(string message)
        {
            try
            {
                dynamic m = JsonConvert.DeserializeObject(message);
                if (m.messageType == "MicChangeMessage")
                {
                    // If messageMap is absent, reading Resend on it throws, and the catch below
                    // logs it instead of raising anything.
                    OnMessageRecieved(new MicChangeMessage { Resend = m.messageMap.Resend });
                }
               
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }

        public override void Send(MicChangeMessage message)
        {
            if (message == null)
                return;

            //生产消息并设置消息内容
            ITextMessage request = Producer.CreateTextMessage();

            request.Text = JsonConvert.SerializeObject(new { messageType = "MicChangeMessage", messageMap = message });
            Producer.Send(request);
        }
        /// <summary>
        /// 将解析麦克风状态
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public bool TryParse(JArray obj, out List<Microphone> list)
        {
            // The list is created before the loop, so on failure the caller still gets a non-null
            // list holding the entries converted before the bad one, together with false.
            list = new List<Microphone>();
            try
            {
                foreach (var item in obj)
                {
                    // Each entry is a microphone object (micId, micName, micType).
                    list.Add(item.ToObject<Microphone>());
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
