// Stands in for the Apache.NMS interfaces (not served): the members the client calls.
using System;

namespace Apache.NMS
{
    public delegate void ExceptionListener(Exception exception);

    public delegate void MessageListener(IMessage message);

    public interface IConnection
    {
        bool IsStarted { get; }
        event ExceptionListener ExceptionListener;
        /// <summary>How long a request to the broker (connect, subscribe, disconnect) waits for its answer.</summary>
        TimeSpan RequestTimeout { get; set; }
        ISession CreateSession();
        void Start();
        void Stop();
        void Close();
    }

    public interface ISession : IDisposable
    {
        IMessageConsumer CreateConsumer(IDestination destination);
        IMessageProducer CreateProducer(IDestination destination);
        void Close();
    }

    public interface IDestination
    {
    }

    public interface IMessageConsumer : IDisposable
    {
        event MessageListener Listener;
        void Close();
    }

    public interface IMessageProducer : IDisposable
    {
        ITextMessage CreateTextMessage();
        void Send(IMessage message);
        void Close();
    }

    public interface IMessage
    {
    }

    public interface ITextMessage : IMessage
    {
        string Text { get; set; }
    }

    public interface IBytesMessage : IMessage
    {
        byte[] Content { get; }
    }

    public class NMSException : Exception
    {
        public NMSException(string message, Exception inner = null) : base(message, inner) { }
    }
}
