/*
 * Turns login-request messages from the court middleware into LoginRequestMessage objects and
 * sends them back out in the same JSON envelope. Incoming text is read as an object with
 * messageType and messageMap, and only the LoginRequest type is passed to OnMessageRecieved. Send
 * wraps a message in that same shape before handing it to Producer.
 */
using Apache.NMS;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using System;

namespace milefen.Court.Client.Service.MQ
{
    public class LoginRequestMessageProcessor : MessageProcesserBase<LoginRequestMessage>
    {
        /// <summary>
        /// 监听服法庭中间件消息真正处理程序-登录请求
        /// </summary>
        /// <param name="message"></param>
        protected override void OnListener(string message)
        {
            try
            {
                dynamic msgObj = JsonConvert.DeserializeObject(message);
                // Messages of any other type are ignored without logging.
                if (msgObj.messageType == "LoginRequest")
                {
                    LoginRequestMessage request = new LoginRequestMessage();
                    LoginRequestMessage.TryParse(msgObj.messageMap, out request);
                    OnMessageRecieved(request);
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }
        public override void Send(LoginRequestMessage message)
        {
            // A null message is dropped and nothing is sent.
            if (message == null) { return; }

            ITextMessage request = Producer.CreateTextMessage();
            // The envelope matches the one OnListener reads.
            request.Text = JsonConvert.SerializeObject(new { messageType = "LoginRequest", messageMap = message });
            Producer.Send(request);
        }
    }
}
