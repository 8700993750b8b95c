using System;
using System.Collections.Concurrent;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.MQ;
using Newtonsoft.Json.Linq;
using Xunit;

namespace milefen.Court.Client.Service.Tests
{
    [Collection("broker")]
    public class MqMessagingTests
    {
        private readonly MqBroker broker;

        public MqMessagingTests(MqBroker broker) { this.broker = broker; }

        /// <summary>
        /// BeginTime 12 and EndTime 33 are expected from 1250 and 3310, that is divided by 100 with
        /// the fraction dropped.
        /// </summary>
        private const string Speech = "{\"messageType\":\"VoiceOnebest\",\"messageMap\":{\"beginTime\":1250,\"endTime\":3310,\"courtId\":\"C01\",\"lineId\":\"L2\",\"text\":\"现在开庭\",\"pgs\":1,\"uk\":\"u7\"}}";

        [Fact]
        public void ServiceReceivesAndSendsThroughTheBrokerAndReconnectsAfterItRestarts()
        {
            // A fresh topic keeps messages from other runs on the shared broker out of this test.
            var topic = "MqMessaging" + Guid.NewGuid().ToString("N");
            var service = new ActiveMQMessageService();
            var speak = new SpeakMessageProcessor();
            var comment = new CommentMessageProcesser();
            var spoken = new BlockingCollection<SpeakMessage>();
            speak.MessageRecieved += (s, e) => spoken.Add(e.Data);
            service.RegisterProcesser<SpeakMessage>(topic, speak);
            service.Open(MqBroker.Url);
            try
            {
                using (var peer = new MqPeer(topic))
                {
                    peer.Publish(topic, Speech);
                    Assert.True(spoken.TryTake(out var m, 10000));
                    Assert.Equal(("C01", "L2", "现在开庭", 12, 33, 1, "u7"), (m.CoutId, m.MicroId, m.Text, m.BeginTime, m.EndTime, m.Pgs, m.Uk));

                    // The comment processor shares the topic already used by the speech processor.
                    service.RegisterProcesser<CommentMessage>(topic, comment);
                    comment.Send(new CommentMessage { StartPara = 2, CommentPerson = "审判长", CommentContent = "核对" });
                    JObject sent;
                    // The peer listens on the topic it published to, so it also gets its own
                    // Speech back; messages are read until the CommentMessage arrives.
                    do
                    {
                        Assert.True(peer.Received.TryTake(out var text, 10000));
                        sent = JObject.Parse(text);
                    } while ((string)sent["messageType"] != "CommentMessage");
                    Assert.Equal("核对", (string)sent["messageMap"]["CommentContent"]);
                }

                broker.Restart();
                // This peer only publishes; what is being checked is the service's own listener
                // after the restart.
                using (var peer = new MqPeer())
                {
                    // The service retries every 5 s; a topic keeps nothing for a subscriber still away.
                    var deadline = DateTime.UtcNow.AddSeconds(60);
                    bool again;
                    do
                    {
                        peer.Publish(topic, Speech);
                        // Publishing again every second covers the gap until the service has
                        // subscribed again, about 60 tries before the deadline.
                        again = spoken.TryTake(out _, 1000);
                    } while (!again && DateTime.UtcNow < deadline);
                    Assert.True(again, "no message after the broker restarted");
                }
            }
            finally
            {
                // In finally, so the service is closed even when an assertion fails.
                service.Close();
            }
        }
    }
}
