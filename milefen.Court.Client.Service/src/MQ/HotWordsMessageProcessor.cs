/*
 * Carries hot-word lists over the message queue. OnListener reads a JSON envelope and raises a
 * HotWordsMessage built from messageMap.HotWords, and Send writes the same envelope shape. A
 * TiCNameAndSite envelope raises an empty HotWordsMessage instead. OnListener and Send catch
 * nothing, so parse or send errors reach their caller.
 */
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
namespace milefen.Court.Client.Service.MQ
{
   public class HotWordsMessageProcessor : MessageProcesserBase<Entity.HotWordsMessage>
   {
        protected override void OnListener(string message)
        {
            dynamic msgObj = Newtonsoft.Json.JsonConvert.DeserializeObject(message);
            if (msgObj.messageType == "HotWordsMessage")
            {
                List<string> list;
                // The boolean result is not checked: after a failure the list holds the items read
                // before the error, which may be none.
                TryParse(msgObj.messageMap.HotWords, out list);
                OnMessageRecieved(new Entity.HotWordsMessage { HotWords = list });
            }else if (msgObj.messageType == "TiCNameAndSite")
            {
                // HotWords keeps its default value, so listeners get a message without any words.
                OnMessageRecieved(new Entity.HotWordsMessage());
            }

        }

        public override void Send(Entity.HotWordsMessage message)
        {
            if (message == null)
                return;
            var Data = Producer.CreateTextMessage();
            Data.Text = Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                messageType = "HotWordsMessage",
                messageMap = message
            });
            Producer.Send(Data);
        }

        /// <summary>
        /// Each element is copied as a string, so ["court","trial"] gives a two-item list. A null
        /// array or an element that is not a JValue throws inside the try, and the method returns
        /// false.
        /// </summary>
        public bool TryParse(JArray obj, out List<string> list)
        {
            list = new List<string>();
            try
            {
                foreach (JValue item in obj)
                {
                    list.Add(item.Value<string>());
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
