using System;
using System.ComponentModel;

namespace milefen.Court.Client.Core
{
    /// <summary>
    /// Logging contract used by the client; only the Error overloads also reach the callback in the
    /// Log implementation.
    /// </summary>
    public interface ILog
    {
        /// <summary>
        /// Writes a message to the log.
        /// </summary>
        /// <param name="message">Message to log.</param>
        void Info([Localizable(false)]string message);

        /// <summary>
        /// Writes an exception to the log
        /// </summary>
        /// <param name="exception">Exception to log</param>
        void Error(Exception exception);

        /// <summary>
        /// Writes a message and an exception to the log.
        /// </summary>
        /// <param name="exception">Exception to log</param>
        /// <param name="message">Message to log.</param>
        void Error(Exception exception, [Localizable(false)]string message);

        /// <summary>
        /// Writes a message to the log.
        /// </summary>
        /// <param name="message">Message to log.</param>
        void Error([Localizable(false)]string message);

        /// <summary>
        /// Writes a message and an exception to the log.
        /// </summary>
        /// <param name="exception">Exception to log</param>
        /// <param name="message">Message to log.</param>
        /// <param name="args">Format arguments for the message</param>
        void Error(Exception exception, [Localizable(false)]string message, params object[] args);

        /// <summary>
        /// Writes a message to the log.
        /// </summary>
        /// <param name="message">Message to log.</param>
        /// <param name="args">Format arguments for the message</param>
        void Error([Localizable(false)]string message, params object[] args);

        /// <summary>
        /// Writes a debug message to the log.
        /// </summary>
        /// <param name="message">Message to log.</param>
        /// <param name="args">Format arguments for the message</param>
        void Debug([Localizable(false)]string message, params object[] args);
    }
}
