/*
 * Keeps one ActiveMQ connection and session open, with one consumer and one producer per topic,
 * and hands them to message processors registered for that topic. Processors registered before
 * Open are stored and wired when Open runs. Processors registered after a session exists are wired
 * at once. When the connection reports an exception, a background task closes everything and
 * reopens with the stored url, retrying every five seconds. The reconnecting flag lets only one
 * such retry loop run at a time.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Apache.NMS;
using Apache.NMS.ActiveMQ;
using Apache.NMS.Util;
using milefen.Court.Client.Service.MQ;
using System.ComponentModel.Composition;
using milefen.Court.Client.Core;

namespace milefen.Court.Client.Service.MQ
{
    [Export(typeof(IMessageService))]
    public class ActiveMQMessageService : IMessageService
    {
        /// <summary>
        /// Kept so the reconnect task can call Open again with the same address.
        /// </summary>
        private string url;
        IConnection connection;
        Session session;
        /// <summary>
        /// One consumer per topic, shared by every processor on that topic; the dictionary is also
        /// the lock object guarding it.
        /// </summary>
        Dictionary<string, IMessageConsumer> consumerDic;
        Dictionary<string, IMessageProducer> producerDic;
        /// <summary>
        /// Processors by topic; this is not cleared by Close, so each Open can wire the same
        /// processors to fresh consumers and producers.
        /// </summary>
        Dictionary<string, System.Collections.ObjectModel.Collection<MessageProcesserBase>> processerDic;
        /// <summary>
        /// 0 when idle, 1 while a reconnect task is running; changed only through Interlocked.
        /// </summary>
        private int reconnecting;



        public ActiveMQMessageService()
        {
            consumerDic = new Dictionary<string, IMessageConsumer>();
            producerDic = new Dictionary<string, IMessageProducer>();
            processerDic = new Dictionary<string, System.Collections.ObjectModel.Collection<MessageProcesserBase>>();
        }

        public void Open(string url)
        {
            // A second Open on a started connection does nothing, even with a different url.
            if (connection != null && connection.IsStarted)
                return;

            this.url = url;
            ConnectionFactory factory = new ConnectionFactory(url);
            connection = factory.CreateConnection();
            connection.ExceptionListener += new ExceptionListener(Connection_ExceptionListener);
            connection.RequestTimeout = new TimeSpan(0, 0, 5);
            session = (Session)connection.CreateSession();
            connection.Start();
            // After Close has emptied the consumer and producer dictionaries, this rebuilds them
            // for every registered topic and reassigns each processor.
            foreach (var p in this.processerDic)
            {
                foreach (var pc in p.Value)
                {
                    InitProcessor(p.Key, pc);
                }
            }
        }

        public void Close()
        {
            if (session != null)
            {
                session.Close();
                session.Dispose();
                session = null;
            }
            if (connection != null)
            {
                connection.Stop();
                connection.Close();
            }

            foreach (var c in consumerDic.Values)
            {
                c.Close();
            }
            foreach (var c in producerDic.Values)
            {
                c.Close();
            }
            // Clearing matters because InitProcessor skips topics already present, so stale closed
            // consumers or producers would otherwise be handed out after reopening.
            lock (consumerDic)
            {
                consumerDic.Clear();
            }
            lock (producerDic)
            {
                producerDic.Clear();
            }
        }


        private void Connection_ExceptionListener(Exception exception)
        {
            // Only the call that moves the flag from 0 to 1 starts a reconnect; exceptions raised
            // while one is running return here.
            if (Interlocked.CompareExchange(ref reconnecting, 1, 0) != 0)
                return;

            var restarting = true;

            System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    while (restarting)
                    {
                        try
                        {
                            Close();
                            // If Open throws, the catch sleeps five seconds and the loop runs
                            // Close and Open again, so the task ends only after a successful Open.
                            Open(url);
                            restarting = false;
                        }
                        catch
                        {
                            System.Threading.Thread.Sleep(5000);
                        }
                    }
                    // Resetting the flag lets a later connection failure start a new reconnect.
                    Interlocked.Exchange(ref reconnecting, 0);
                });
        }


        public void RegisterProcesser<TMessage>(string topic, IMessageProcesser processer)
        {
            try
            {
                if (!this.processerDic.ContainsKey(topic))
                {
                    this.processerDic.Add(topic, new System.Collections.ObjectModel.Collection<MessageProcesserBase>());
                }
                // A processor that is not a MessageProcesserBase is stored as null, and
                // InitProcessor then creates the topic's consumer and producer but assigns
                // nothing.
                this.processerDic[topic].Add(processer as MessageProcesserBase);
                // A null session means Open has not run yet, so wiring waits for Open.
                if (session != null)
                {

                    InitProcessor(topic, processer as MessageProcesserBase);
                }
            }
            catch (Exception e)
            {
                LogManager.MQLogger.Error(e);
            }
        }

        private void InitProcessor(string topic, MessageProcesserBase p)
        {
            lock (consumerDic)
            {
                try
                {
                    // Creating only when absent means the first processor on a topic creates the
                    // consumer, and later ones reuse it.
                    if (!consumerDic.ContainsKey(topic))
                    {
                        var destination = Apache.NMS.Util.SessionUtil.GetDestination(session, "topic://" + topic);
                        var consumer = session.CreateConsumer(destination);
                        // This listener only writes text message bodies to the debug log.
                        consumer.Listener += (msg) =>
                        {
                            if (msg is ITextMessage)
                            {
                                LogManager.MQLogger.Debug((msg as ITextMessage).Text);
                            }
                        };
                        consumerDic.Add(topic, consumer);
                    }
                }
                catch (Exception e)
                {
                    LogManager.MQLogger.Error(e);
                }
            }

            lock (producerDic)
            {
                try
                {
                    if (!producerDic.ContainsKey(topic))
                    {
                        var destination = Apache.NMS.Util.SessionUtil.GetDestination(session, "topic://" + topic);
                        var producer = session.CreateProducer(destination);

                        producerDic.Add(topic, producer);
                    }
                }
                catch (Exception e)
                {
                    LogManager.MQLogger.Error(e);
                }
            }

            if (p != null)
            {
                // If creating the consumer or producer failed above, the topic key is absent and
                // these lookups throw; RegisterProcesser catches and logs that, while Open lets it
                // propagate.
                p.Consumer = consumerDic[topic];
                p.Producer = producerDic[topic];
            }
        }

    }
}
