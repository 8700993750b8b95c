/*
 * Each property creates its Log on the first read and keeps it in a static field, so later reads
 * return that same instance. No logger is created until its property is read. All five are Log
 * objects, so their errors all go to Log's one static callback as well as to NLog.
 */
using NLog;

namespace milefen.Court.Client.Core
{
    /// <summary>
    /// Hands out one lazily created logger per NLog name: MQ, System, Screen, ElapsedTime and Business.
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// Null until the matching property is first read; only that property assigns it, and
        /// nothing resets it afterwards.
        /// </summary>
        private static ILog mqLog;
        private static ILog systemLog;
        private static ILog screenLog;
        private static ILog elapsedTimeLog;
        private static ILog businessLog;

        public static ILog MQLogger
        {
            get
            {
                if (mqLog == null)
                {
                    // NLog's configuration rules match against this name, so renaming it changes
                    // which targets receive these entries.
                    mqLog = new Log(NLog.LogManager.GetLogger("MQ"));
                }
                return mqLog;
            }
        }

        public static ILog SystemLogger
        {
            get
            {
                if (systemLog == null)
                {
                    systemLog = new Log(NLog.LogManager.GetLogger("System"));
                }
                return systemLog;
            }
        }

        public static ILog ScreenLogger
        {
            get
            {
                if (screenLog == null)
                {
                    screenLog = new Log(NLog.LogManager.GetLogger("Screen"));
                }
                return screenLog;
            }
        }

        public static ILog ElapsedTimeLogger
        {
            get
            {
                if (elapsedTimeLog == null)
                {
                    elapsedTimeLog = new Log(NLog.LogManager.GetLogger("ElapsedTime"));
                }
                return elapsedTimeLog;
            }
        }

        public static ILog BusinessLogger
        {
            get
            {
                if (businessLog == null)
                {
                    businessLog = new Log(NLog.LogManager.GetLogger("Business"));
                }
                return businessLog;
            }
        }

    }
}
