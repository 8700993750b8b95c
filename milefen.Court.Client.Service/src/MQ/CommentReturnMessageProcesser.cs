/*
 * Turns JSON text messages from an Apache.NMS queue into CommentMessage objects and passes them on
 * through OnMessageRecieved, and sends CommentMessage objects out wrapped in the same JSON
 * envelope of a type tag plus a messageMap body.
 */
using System;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Core;
using Newtonsoft.Json;
using Apache.NMS;


namespace milefen.Court.Client.Service.MQ
{
    public class CommentReturnMessageProcesser : MessageProcesserBase<CommentMessage>
    {

        /// <summary>
        /// Parses the whole text as dynamic JSON; any parse or field conversion failure falls to
        /// the catch, is logged and the message is dropped without rethrowing.
        /// </summary>
        protected override void OnListener(string message)
        {
            try
            {
                dynamic dyObj = JsonConvert.DeserializeObject(message);
                // Messages carrying any other type tag are ignored silently.
                if (dyObj.messageType == "CommentReturnMessage")
                {
                    CommentMessage commentMessage = new CommentMessage();
                    commentMessage.StartPara = dyObj.messageMap.StartPara;
                    commentMessage.EndPara = dyObj.messageMap.EndPara;
                    commentMessage.StartFont = dyObj.messageMap.StartFont;
                    commentMessage.EndFont = dyObj.messageMap.EndFont;
                    commentMessage.CommmentLength = dyObj.messageMap.CommmentLength;
                    commentMessage.CommentPerson = dyObj.messageMap.CommentPerson;
                    commentMessage.CommentContent = dyObj.messageMap.CommentContent;
                    commentMessage.IsDeleted = dyObj.messageMap.IsDeleted;
                    commentMessage.IsModified = dyObj.messageMap.IsModified;
                    commentMessage.LastContent = dyObj.messageMap.LastContent;
                    OnMessageRecieved(commentMessage);
                }
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }

        }


        /// <summary>
        /// Null messages are skipped; otherwise the message becomes messageMap under the
        /// CommentReturnMessage tag, the shape OnListener expects.
        /// </summary>
        public override void Send(CommentMessage message)
        {
            if (message == null)
                return;
            ITextMessage iTextMessage = Producer.CreateTextMessage();
            iTextMessage.Text = JsonConvert.SerializeObject(new
            {
                messageType = "CommentReturnMessage",
                messageMap = message
            });

            Producer.Send(iTextMessage);
        }
    }
}
