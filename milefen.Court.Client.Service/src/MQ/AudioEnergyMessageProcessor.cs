/*
 * Turns JSON messages whose messageType is VoiceEnergy into AudioEnergyMessage objects and passes
 * them to OnMessageRecieved, ignoring other types.
 */
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using System;

namespace milefen.Court.Client.Service.MQ
{
    public class AudioEnergyMessageProcessor:MessageProcesserBase<AudioEnergyMessage>
    {
        protected override void OnListener(string message)
        {
            try
            {
                // Parsing is dynamic, so missing or mistyped fields only fail at run time and end
                // up in the catch below.
                dynamic messageObj = JsonConvert.DeserializeObject(message);
                if (messageObj.messageType == "VoiceEnergy")
                {
                   
                    OnMessageRecieved(new AudioEnergyMessage
                    {
                        CoutId = messageObj.messageMap.courtId,
                        MicroId = messageObj.messageMap.lineId,
                        Energy = messageObj.messageMap.energy,
                    });
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so no exception leaves OnListener.
                LogManager.SystemLogger.Error(ex);
            }
        }
    }
}
