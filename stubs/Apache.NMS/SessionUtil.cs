// Stands in for Apache.NMS.Util.SessionUtil (not served): names like "topic://X" or "queue://X"
// become the broker's STOMP destinations /topic/X and /queue/X (no prefix means a queue, as in NMS).
namespace Apache.NMS.Util
{
    public static class SessionUtil
    {
        public static IDestination GetDestination(ISession session, string destinationName)
        {
            const string topic = "topic://", queue = "queue://";
            if (destinationName.StartsWith(topic))
                return new ActiveMQ.StompDestination("/topic/" + destinationName.Substring(topic.Length));
            if (destinationName.StartsWith(queue))
                destinationName = destinationName.Substring(queue.Length);
            return new ActiveMQ.StompDestination("/queue/" + destinationName);
        }
    }
}
