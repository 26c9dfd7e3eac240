using System;
using System.IO;
using log4net;
using log4net.Config;

namespace ZenroRen.Core.Log
{
    /// <summary>
    /// 日志（log4net，配置见程序目录下的 log4net.config）
    /// </summary>
    public class LogHelper
    {
        static LogHelper()
        {
            XmlConfigurator.ConfigureAndWatch(new FileInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.config")));
        }

        public static void LogInfo(string message, string loggerName)
        {
            LogManager.GetLogger(typeof(LogHelper).Assembly, loggerName).Info(message);
        }
    }
}
