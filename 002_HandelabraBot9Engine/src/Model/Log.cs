namespace Handelabra.Bot9.Engine.Model
{
    public delegate void LoggerDelegate(string message);

    /// <summary>
    /// The Engine's log: each message is handed to the delegate of its level, which the host sets.
    /// </summary>
    public static class Log
    {
        public static LoggerDelegate DebugDelegate;
        public static LoggerDelegate WarningDelegate;
        public static LoggerDelegate ErrorDelegate;

        public static void Debug(string message)
        {
            DebugDelegate?.Invoke(message);
        }

        public static void Warning(string message)
        {
            WarningDelegate?.Invoke(message);
        }

        public static void Error(string message)
        {
            ErrorDelegate?.Invoke(message);
        }
    }
}
