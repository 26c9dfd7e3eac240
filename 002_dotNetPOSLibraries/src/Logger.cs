using System;
using log4net;

namespace dotNetPOS.Libraries
{
    /// <summary>
    /// 日志 (log4net). Lives in dotNetPOS.Libraries so that every namespace of the library reaches it
    /// by its bare name; the POS program configures log4net (appenders) as it likes.
    /// </summary>
    public static class Logger
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(Logger));

        public static void Error(Exception ex)
        {
            _log.Error(ex.Message, ex);
        }

        public static void Error(string message, Exception ex)
        {
            _log.Error(message, ex);
        }

        public static void Info(string message)
        {
            _log.Info(message);
        }
    }
}
