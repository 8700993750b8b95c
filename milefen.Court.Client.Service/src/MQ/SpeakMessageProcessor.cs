/*
 * Parses each incoming queue message as dynamic JSON. Only messages whose messageType is
 * "VoiceOnebest" are turned into a SpeakMessage built from the messageMap fields and handed to
 * OnMessageRecieved. Other types are ignored, and any failure is logged without reaching the
 * caller.
 */
using static milefen.Court.Client.Core.LogManager;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using System;
namespace milefen.Court.Client.Service.MQ
{
    public class SpeakMessageProcessor:MessageProcesserBase<SpeakMessage>
    {
        /// <summary>
        /// Receives the raw message text and raises at most one SpeakMessage per call.
        /// </summary>
        protected override void OnListener(string message)
        {
            try
            {
                // Field access on the dynamic result is resolved at run time, so a missing or
                // mistyped field only fails once it is read.
                dynamic json= JsonConvert.DeserializeObject(message);
                if (json.messageType== "VoiceOnebest")
                {
                    // Times are divided by 100 and cast to int, truncating: 12345 becomes 123. Pgs
                    // defaults to 1; MicroName (micName, as microphones name it) and Uk stay null
                    // when absent.
                    OnMessageRecieved(new SpeakMessage
                    {
                        BeginTime = (int)(json.messageMap.beginTime / 100),
                        EndTime = (int)(json.messageMap.endTime / 100),
                        CoutId=(string)json.messageMap.courtId,
                        MicroId=(string)json.messageMap.lineId,
                        Text=(string)json.messageMap.text,
                        Pgs=json.messageMap.pgs==null?1:(int)json.messageMap.pgs,
                        MicroName=(string)json.messageMap.micName,
                        Uk=json.messageMap.uk==null?null:(string)json.messageMap.uk
                    });
                }
            }
            catch (Exception ex)
            {
                // Malformed JSON, a missing messageMap or an unconvertible field ends here, and
                // the message is dropped.
                SystemLogger.Error(ex);
            }
        }
    }
}
