using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using milefen.Court.Client.Core;

namespace milefen.Court.Client.Events
{
    /// <summary>
    /// Runs a delegate with one argument on the UI thread without waiting (ControlDispatcherFacade).
    /// </summary>
    public interface IDispatcherFacade
    {
        void BeginInvoke(Delegate method, object arg);
    }

    /// <summary>
    /// In-process messages between the view models: every handler subscribed for a message type
    /// receives each message of that type (or of a type derived from it).
    /// </summary>
    public interface IEventAggregator
    {
        void Subscribe<T>(Action<T> action);

        void Notify<T>(T message);
    }

    /// <summary>
    /// Handlers run on the UI thread: a message sent from another thread is handed to the UI
    /// thread through the dispatcher and Notify returns once every handler has run, so senders
    /// can read what handlers filled into the message. Without a dispatcher (or once the window
    /// is gone) handlers run on the sender's thread. A failing handler is logged and the others
    /// still run.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly IDispatcherFacade dispatcher;
        private readonly int uiThreadId;
        private readonly List<KeyValuePair<Type, Delegate>> handlers = new List<KeyValuePair<Type, Delegate>>();

        public EventAggregator(IDispatcherFacade dispatcher = null)
        {
            this.dispatcher = dispatcher;
            uiThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        public void Subscribe<T>(Action<T> action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            lock (handlers) handlers.Add(new KeyValuePair<Type, Delegate>(typeof(T), action));
        }

        public void Notify<T>(T message)
        {
            Delegate[] targets;
            lock (handlers)
                targets = handlers.Where(h => message == null ? h.Key == typeof(T) : h.Key.IsInstanceOfType(message))
                                  .Select(h => h.Value).ToArray();
            if (targets.Length == 0) return;
            Action<object> run = m => { foreach (var target in targets) Invoke(target, m); };

            if (dispatcher == null || Thread.CurrentThread.ManagedThreadId == uiThreadId)
            {
                run(message);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                try
                {
                    dispatcher.BeginInvoke(new Action<object>(m => { try { run(m); } finally { done.Set(); } }), message);
                }
                catch (Exception) // no window handle (not yet created or already destroyed)
                {
                    run(message);
                    return;
                }
                done.Wait();
            }
        }

        private static void Invoke(Delegate target, object message)
        {
            try
            {
                target.DynamicInvoke(message);
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex.InnerException ?? ex, "消息处理失败：" + message?.GetType().Name);
            }
        }
    }
}
