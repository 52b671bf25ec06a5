/*
 * Writes installer diagnostics through NLog to a per-run file in the temp directory. ConfigureNLog
 * has to run before messages reach that file. The Log extension methods put the caller's
 * Type.Method, found by walking the stack, in a 40-character column before each message.
 */
namespace AjaxControlToolkit.Installer {
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using NLog;
    using NLog.Config;
    using NLog.Layouts;
    using NLog.Targets;

    static class Logger {
        /// <summary>
        /// A new Guid per process keeps separate runs from sharing a log file.
        /// </summary>
        static string _logFileName = Path.Combine(Path.GetTempPath(), $"ACTInstaller_{Guid.NewGuid()}.log");
        static NLog.Logger _logger = LogManager.GetCurrentClassLogger();
        public static string LogFileName { get { return _logFileName; } }


        public static void ConfigureNLog() {
            var layout = @"${date:format=yyyy-MM-dd HH\:mm\:ss} | ${pad:padding=-5:inner=${level:uppercase=true}} | ${message} ${exception:format=tostring}";
            var fileTarget = new FileTarget() { Layout = layout, FileName = _logFileName };
            // The "*" rule at Trace sends every logger and every level to the file.
            var rule = new LoggingRule("*", LogLevel.Trace, fileTarget);
            var loggingConfig = new LoggingConfiguration();
            loggingConfig.LoggingRules.Add(rule);
            LogManager.Configuration = loggingConfig;
        }

        /// <summary>
        /// Writes the title with the caller's name, then each item on its own line indented by 45
        /// spaces.
        /// </summary>
        public static void Log(this IEnumerable list, LogLevel logLevel, string title) {
            _logger.Log(logLevel, AddCallingMethodName(title, GetCallingMethodName()));
            foreach(var item in list) {
                _logger.Log(logLevel, new string(' ', 45) + item.ToString());
            }
        }

        public static void Log(this string str, LogLevel logLevel) {
            _logger.Log(logLevel, AddCallingMethodName(str, GetCallingMethodName()));
        }

        /// <summary>
        /// Logged at Error level, the exception's stack trace and inner exceptions after the message.
        /// </summary>
        public static void Log(this Exception e, string title) {
            // Unlike the other overloads, this one adds no caller name. It passes the exception to
            // NLog, whose layout appends it in full.
            _logger.Log(LogLevel.Error, e, $"{title}:{Environment.NewLine}{Environment.NewLine}{e.Message}{Environment.NewLine}");
        }

        static string AddCallingMethodName(string str, string methodName) {
            return string.Format("{0, -40} | {1}", methodName, str);
        }

        static string GetCallingMethodName() {
            var t = new StackTrace();
            // Frame 0 is this method and frame 1 is the Log overload, so frame 2 is the code that
            // called Log.
            var callingMethod = t.GetFrame(2).GetMethod();
            return callingMethod.ReflectedType.Name + "." + callingMethod.Name;
        }
    }
}
