/*
 * Converts between "VoiceAwakenOnebest" JSON text messages and PageCaseMessage objects in both
 * directions. OnListener reads the messageMap of an incoming message into a page number and a list
 * of CaseMessage entries, then passes the result to OnMessageRecieved. Send builds the same
 * envelope from a PageCaseMessage, adds the court id and the optional CaseID, and sends it through
 * Producer. Any exception while handling an incoming message is logged rather than rethrown.
 */
using milefen.Court.Client.AbutmentService;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace milefen.Court.Client.Service.MQ
{
    public class CaseMessageProcesser : MessageProcesserBase<PageCaseMessage>
    {
        protected override void OnListener(string message)
        {
            try
            {
                dynamic json = JsonConvert.DeserializeObject(message);
                Console.WriteLine(json.messageType);
                // Messages of any other type are only printed and otherwise ignored.
                if (json.messageType == "VoiceAwakenOnebest")
                {
                    PageCaseMessage pageCase = new PageCaseMessage();
                    // A missing or empty "page" maps to -1; for example, "page": "" gives ToPage =
                    // -1 and "page": 3 gives 3.
                    if (json.messageMap.Property("page") == null || json.messageMap.Property("page").Value.ToString() == "")
                    {
                        pageCase.ToPage = -1;
                    }
                    else
                    {
                        pageCase.ToPage = (int)json.messageMap.page;
                    }
                    pageCase.listCase = new List<CaseMessage>();
                    // Each filevo entry becomes one CaseMessage, kept in the incoming order.
                    foreach (var item in json.messageMap.filevo)
                    {
                        CaseMessage caseMessage = new CaseMessage();
                        CaseMessage.TryParse(item, out caseMessage);
                        pageCase.listCase.Add(caseMessage);
                    }
                    OnMessageRecieved(pageCase);
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }

        public override void Send(PageCaseMessage message)
        {
            // A null message sends nothing.
            if (message == null)
                return;
            var m = Producer.CreateTextMessage();
            var jo = new JObject();

            JObject jb;
            JArray ja = new JArray();
            foreach (var c in message.listCase)
            {
                CaseMessage.TryParse(c, out  jb);//转换
                ja.Add(jb);
            }
            // The page goes out as ToPage, the value OnListener reads back.
            jo.Add("page", message.ToPage);
            jo.Add("type", "filevo");
            jo.Add("filevo", ja);
            jo.Add("courtId", ScreenConfigService.CourtId);
            // caseID is added only when CaseID is set and non-empty.
            if (!string.IsNullOrEmpty(CaseID))
                jo.Add("caseID", CaseID);

            // This is the same messageType/messageMap envelope with page and filevo keys that
            // OnListener parses, so this processor can read what it sends.
            m.Text = JsonConvert.SerializeObject(new { messageType = "VoiceAwakenOnebest", messageMap = jo });
            Producer.Send(m);
        }

        /// <summary>
        /// 当前案件ID
        /// </summary>
        public string CaseID { get; set; }
    }
}
