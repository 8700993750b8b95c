namespace MyLog
{
    /// <summary>
    /// The shared log of the add-in parts, written through NLog (logger "Log4"). Callers pass extra values
    /// without placeholders, so they are appended to the message.
    /// </summary>
    public class Log4
    {
        public static readonly Log4 Log = new Log4();
        private static readonly NLog.Logger logger = NLog.LogManager.GetLogger("Log4");

        public void Info(string message, params object[] args)
        {
            logger.Info(Join(message, args));
        }

        public void Error(string message, params object[] args)
        {
            logger.Error(Join(message, args));
        }

        private static string Join(string message, object[] args)
        {
            return args == null || args.Length == 0 ? message : message + " " + string.Join(" ", args);
        }
    }
}
