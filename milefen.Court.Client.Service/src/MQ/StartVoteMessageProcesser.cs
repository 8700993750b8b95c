/*
 * Translates voting-operation queue messages between JSON text and StartVotingMessage objects.
 * OnListener reads incoming text as a dynamic object and accepts only messageType
 * "VotingOperation". For type "0" it fills a message with TryParse; for type "1" it sets only the
 * topic id; then it passes the message to OnMessageRecieved. Send wraps a message in the same
 * envelope and publishes it through Producer.
 */
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.MQ;
using Newtonsoft.Json;
using System;

namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// 启动投票消息监听器
    /// </summary>
    public class StartVoteMessageProcesser : MessageProcesserBase<StartVotingMessage>
    {
        protected override void OnListener(string message)
        {
            try
            {
                dynamic messageModel = JsonConvert.DeserializeObject(message);
                // 收到启动投票消息
                if (messageModel.messageType == "VotingOperation")
                {
                    if (messageModel.messageMap.type == "0")
                    {
                        var startVoteMsg = new StartVotingMessage();
                        // TryParse fills startVoteMsg from the whole messageMap object.
                        StartVotingMessage.TryParse(messageModel.messageMap, out startVoteMsg);
                        OnMessageRecieved(startVoteMsg);
                    }
                    else if (messageModel.messageMap.type == "1")
                    {
                        // Type "1" sets only Type and TopicId, so other fields keep their
                        // defaults.
                        var startVoteMsg = new StartVotingMessage();
                        startVoteMsg.Type = "1";
                        startVoteMsg.TopicId = messageModel.messageMap.topicId;
                        OnMessageRecieved(startVoteMsg);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown from OnMessageRecieved, is logged here and
                // not rethrown.
                LogManager.SystemLogger.Error(ex);
            }
        }

        public override void Send(StartVotingMessage message)
        {
            // A null message is dropped without sending anything.
            if (message == null)
                return;
            var textMessage = Producer.CreateTextMessage();
            // The message's properties are serialized under messageMap, giving the envelope shape
            // that OnListener reads.
            textMessage.Text = JsonConvert.SerializeObject(
                new
                {
                    messageType = "VotingOperation",
                    messageMap = message
                }
                );
            Producer.Send(textMessage);
        }
    }
   
}
