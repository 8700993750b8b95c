/*
 * Adapts an NLog logger to ILog and mirrors errors to an optional shared callback. Each Error
 * overload writes to NLog first, then builds a text and invokes the static callback with the level
 * "Error". Any exception the callback throws is caught and written to the same NLog logger, so it
 * does not reach the caller. Debug and Info reach NLog only.
 */
using System;
using NLog;
using System.ComponentModel;

namespace milefen.Court.Client.Core
{
    public class Log : ILog
    {
        /// <summary>
        /// Shared by all Log instances, so setting it once forwards errors from every logger
        /// LogManager hands out; the first argument is the level, the second the text.
        /// </summary>
        public static Action<string, string> LogWriteCallBack { get; set; } = null;

        private NLog.ILogger log;
        public Log(NLog.ILogger log)
        {
            this.log = log;
        }

        public void Debug([Localizable(false)]string message, params object[] args)
        {
            log.Debug(message, args);
        }

        public void Error(Exception exception)
        {
            log.Error(exception);

            try
            {
                LogWriteCallBack?.Invoke("Error", exception.ToString());
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public void Error(string message)
        {
            log.Error(message);

            try
            {
                LogWriteCallBack?.Invoke("Error", message);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public void Error([Localizable(false)]string message, params object[] args)
        {
            log.Error(message, args);

            try
            {
                if (args != null && args.Length > 0)
                {
                    // Only args[0] is appended, on a new line, and the message is not formatted:
                    // "Save {0} failed" with args ("a", "b") sends "Save {0} failed", then "a".
                    LogWriteCallBack?.Invoke("Error", message + Environment.NewLine + args[0].ToString());
                }
                else
                {
                    LogWriteCallBack?.Invoke("Error", message);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public void Error(Exception exception, [Localizable(false)]string message)
        {
            log.Error(exception, message);

            try
            {
                // The message comes first, and the exception text, with its stack trace, follows
                // on the next line.
                LogWriteCallBack?.Invoke("Error", message + Environment.NewLine + exception.ToString());
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public void Error(Exception exception, [Localizable(false)]string message, params object[] args)
        {
            log.Error(exception, message, args);

            try
            {
                if (args != null && args.Length > 0)
                {
                    // Unlike the two-argument overload, the exception text comes first, then the
                    // message, then only the first argument.
                    LogWriteCallBack?.Invoke("Error", exception.ToString() + Environment.NewLine + message + Environment.NewLine + args[0].ToString());
                }
                else
                {
                    LogWriteCallBack?.Invoke("Error", exception.ToString() + Environment.NewLine + message);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        public void Info([Localizable(false)]string message)
        {
            log.Info(message);
        }
    }
}
