/*
 * Turns comment messages into a JSON envelope of the form {messageType, messageMap} sent as broker
 * text messages, and turns such text back into CommentMessage objects. Incoming text is parsed,
 * filtered by type and rebuilt field by field before going to OnMessageRecieved.
 */
using System;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using Apache.NMS;
using Apache.NMS.ActiveMQ;
using milefen.Court.Client.Core;

namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// 笔录消息处理类
    /// </summary>
    public class CommentMessageProcesser : MessageProcesserBase<CommentMessage>
    {
        protected override void OnListener(string message)
        {
            try
            {
                dynamic obj = JsonConvert.DeserializeObject(message);
                // Text whose messageType is anything else is dropped without notice.
                if (obj.messageType == "CommentMessage")
                {
                    // The keys read under messageMap must match the property names that Send
                    // serializes, so renaming a property breaks the round trip.
                    CommentMessage commentMsg = new CommentMessage() 
                    { 
                        StartPara = obj.messageMap.StartPara,
                        EndPara = obj.messageMap.EndPara,
                        StartFont = obj.messageMap.StartFont,
                        EndFont = obj.messageMap.EndFont,
                        CommmentLength = obj.messageMap.CommmentLength,
                        CommentPerson = obj.messageMap.CommentPerson,
                        CommentContent = obj.messageMap.CommentContent,
                        IsDeleted = obj.messageMap.IsDeleted,
                        IsModified = obj.messageMap.IsModified,                        
                        LastContent = obj.messageMap.LastContent
                    };

                    OnMessageRecieved(commentMsg);
                }
            }
            catch (Exception ex)
            {
                // Parse or conversion failures are logged and swallowed, so no exception leaves
                // OnListener.
                LogManager.SystemLogger.Error(ex);
            }
        }

        /// <summary>
        /// 发送广播消息
        /// </summary>
        /// <param name="message"></param>
        public override void Send(CommentMessage message)
        {
            // A null message is ignored rather than sent as an empty envelope.
            if (message == null)
                return;

            ITextMessage txtMessage = Producer.CreateTextMessage();
            txtMessage.Text = JsonConvert.SerializeObject(new
            {
                messageType = "CommentMessage",
                messageMap = message
            });
            Producer.Send(txtMessage);
        }
    }
}
