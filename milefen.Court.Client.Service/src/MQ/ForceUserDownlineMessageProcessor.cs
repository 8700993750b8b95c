/*
 * Turns a JSON text message whose messageType is "ForceUserDownline" into a
 * ForceUserDownlineMessage and passes it to OnMessageRecieved. The ip, token and userName values
 * are read from the message's messageMap. Other message types are ignored, and any failure is
 * logged rather than thrown.
 */
using milefen.Court.Client.Service.Entity;
using System;
using milefen.Court.Client.Core;
using Newtonsoft.Json;

namespace milefen.Court.Client.Service.MQ
{
    public class ForceUserDownlineMessageProcessor : MessageProcesserBase<ForceUserDownlineMessage>
    {
        protected override void OnListener(string message)
        {
            try
            {
                dynamic json = JsonConvert.DeserializeObject(message);
                // A missing messageType compares unequal and skips the message. A missing
                // messageMap makes the member reads below throw, which ends in the catch.
                if (json.messageType == "ForceUserDownline")
                {
                    ForceUserDownlineMessage forceUserDownlineMessage = new ForceUserDownlineMessage();
                    //登陆ip
                    forceUserDownlineMessage.IP = json.messageMap.ip;
                    //token
                    forceUserDownlineMessage.Token = json.messageMap.token;
                    //用户名
                    forceUserDownlineMessage.UserName = json.messageMap.userName;

                    this.OnMessageRecieved(forceUserDownlineMessage);
                }
            }
            catch (Exception ex)
            {
                // The message is dropped and OnMessageRecieved is not called.
                LogManager.SystemLogger.Error(ex);
            }
            
        }
    }
}
