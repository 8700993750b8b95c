/*
 * Provides the base classes for broker message handlers. The non-generic base holds the NMS
 * consumer and producer. Assigning a consumer subscribes to its listener, which turns text or
 * UTF-8 bytes bodies into a string and passes it to the overridable OnListener, logging any
 * exception. The generic layer adds a typed MessageRecieved event, a default Send that writes the
 * message as bare JSON, and ShutDown to release both endpoints. Producer must be assigned before
 * Send, and Consumer before anything can be received.
 */
using Apache.NMS;
using Apache.NMS.ActiveMQ;
using System;
using milefen.Court.Client.Core;
using Newtonsoft.Json;
namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// 消息处理器基类
    /// </summary>
    public class MessageProcesserBase<TMessage> : MessageProcesserBase
    {
      
        /// <summary>
        /// 事件消息接收事件
        /// </summary>
        public event EventHandler<EventArgs<TMessage>> MessageRecieved;


        /// <summary>
        /// 发送处理消息,虚函数
        /// </summary>
        /// <param name="message"></param>
        public virtual void Send(TMessage message)
        {
            // A null message is dropped instead of being sent as a JSON "null" body.
            if (message == null)
                return;
            ITextMessage msg = Producer.CreateTextMessage();
            // No envelope is added here; derived processors override Send to wrap the message with
            // a messageType tag.
            msg.Text = JsonConvert.SerializeObject(message);
            Producer.Send(msg);
        }

        /// <summary>
        /// 消息被接收
        /// </summary>
        /// <param name="msg">消息内容</param>
        protected virtual void OnMessageRecieved(TMessage msg)
        {
            // With no subscribers the parsed message is simply discarded; handlers run
            // synchronously inside the listener call.
            this.MessageRecieved?.Invoke(this, new EventArgs<TMessage>
            { Data = msg });
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public void ShutDown()
        {
            // Each endpoint is nulled after release, so calling ShutDown again does nothing.
            if (Consumer != null)
            {
                Consumer.Close();
                Consumer.Dispose();
                Consumer = null;
            }
            if (Producer != null)
            {
                Producer.Close();
                Producer.Dispose();
                Producer = null;
            }
        }
    }

    /// <summary>
    /// 消息处理器基类
    /// </summary>
    public abstract class MessageProcesserBase : IMessageProcesser
    {
        /// <summary>
        /// 消息消费者
        /// </summary>
        IMessageConsumer consumer;
        /// <summary>
        /// 消息制造者
        /// </summary>
        IMessageProducer producer;

        /// <summary>
        /// 消息消费者
        /// </summary>
        internal IMessageConsumer Consumer
        {
            get
            {
                return this.consumer;
            }
            set
            {
                // Reassigning the same consumer skips the subscription, so the same listener is
                // not added twice; assigning null only clears the field.
                if (this.consumer != value)
                {
                    consumer = value;
                    if (consumer != null)
                        consumer.Listener += Consumer_Listener;
                }
            }
        }

        /// <summary>
        /// 接受到消息
        /// </summary>
        /// <param name="message"></param>
        private void Consumer_Listener(Apache.NMS.IMessage message)
        {
            // Messages that are neither text nor bytes fall through both checks and are ignored.
            if (message is Apache.NMS.ITextMessage)
            {
                ProcessMessage((message as Apache.NMS.ITextMessage).Text);
            }

            if (message is Apache.NMS.IBytesMessage)
            {
                Apache.NMS.IBytesMessage bytesMessage = message as Apache.NMS.IBytesMessage;

                // Bytes bodies are decoded as UTF-8 so both message kinds reach OnListener as
                // strings.
                string strMsg = System.Text.Encoding.UTF8.GetString(bytesMessage.Content);

                ProcessMessage(strMsg);
            }
        }

        /// <summary>
        /// 处理消息
        /// </summary>
        /// <param name="msg">消息内容</param>
        private void ProcessMessage(string msg)
        {
            // Logs any exception from a derived OnListener instead of letting it escape into the
            // consumer's listener dispatch.
            try
            {
                this.OnListener(msg);
            }
            catch (System.Exception ex)
            {
                LogManager.SystemLogger.Error(ex);
            }
        }
        /// <summary>
        /// 消息监听器
        /// </summary>
        /// <param name="message">收到的字符串消息</param>
        protected virtual void OnListener(string message)
        {
        }


        /// <summary>
        /// 消息制造者(发送)
        /// </summary>
        internal IMessageProducer Producer
        {
            get;
            set;
        }
    }
}
