using System;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Word;
using milefen.Court.Client.Core;

namespace milefen.Court.Client.Office
{
    /// <summary>
    /// Word控制器基类：持有Word应用，并把COM异常交给订阅者（WordControl把通讯类异常转换为超时异常）
    /// </summary>
    public abstract class WordManagerBase
    {
        /// <summary>
        /// Word应用，由WordControl在InitWordApp时设置
        /// </summary>
        protected internal ApplicationClass app;

        /// <summary>
        /// COM异常
        /// </summary>
        public event EventHandler<EventArgs<COMException>> ComExceptionOccur;

        protected void OnComExceptionOccur(COMException ex)
        {
            // Logged before raising, so the exception is recorded even with no subscriber.
            LogManager.SystemLogger.Error(ex);
            // Handlers run synchronously on the caller's thread, inside the caller's catch block.
            ComExceptionOccur?.Invoke(this, new EventArgs<COMException>() { Data = ex });
        }
    }
}
