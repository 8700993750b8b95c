/*
 * Carries UploadTransformMessage objects, which hold a TrialInfoObject, over text messages in a
 * messageType/messageMap JSON envelope. Send serializes the envelope through the base Producer.
 * OnListener keeps only the "UploadTransformMessage" type and hands the rebuilt message to
 * OnMessageRecieved.
 */
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using System;
using System.Linq.Expressions;
using System.Web;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.MQ
{
    public class UploadTransformMessageProcessor : MessageProcesserBase<UploadTransformMessage>
    {
        protected override void OnListener(string message)
        {
            try
            {
                var dynamicObject = JObject.Parse(message);
                string messageType = dynamicObject["messageType"].Value<string>();
                if (messageType == "UploadTransformMessage")
                {
                    // Reads the key TrialInfo under messageMap. If messageMap or TrialInfo is
                    // absent, the indexing or ToString throws and the catch below logs it.
                    var trialInfo = dynamicObject["messageMap"]["TrialInfo"];
                    var mapMessage = new UploadTransformMessage
                    {
                        TrialInfo = JsonConvert.DeserializeObject(trialInfo.ToString(), typeof(TrialInfoObject)) as TrialInfoObject
                    };
                    OnMessageRecieved(mapMessage);
                }
            }
            catch (Exception e)
            {
                // Errors here are logged and the message is dropped rather than thrown out of the
                // listener, including errors raised while OnMessageRecieved runs.
                LogManager.SystemLogger.Error(e);
            }
        }

        public override void Send(UploadTransformMessage message)
        {
            if (message == null) return;
            string text = JsonConvert.SerializeObject(new 
            {
                messageType = "UploadTransformMessage",
                messageMap = message
            });
            var mapMessage = Producer.CreateTextMessage();
            mapMessage.Text = text;
            Producer.Send(mapMessage);
        }
    }
}
