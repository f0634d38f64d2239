/*
 * Wraps a single log4net logger behind static methods. InitLogManager must run first: it
 * configures log4net from log4net.xml and takes the logger named "default" into a static field.
 * Until then that field stays null and every Info, Debug, Error and Fatal call returns without
 * writing. Each one-argument overload captures the caller's class, method and line from the stack
 * and passes them to its two-argument twin. The twin formats "(trace) - message" and hands it to
 * the logger. GetConfigInfo just returns a new empty Hashtable.
 */
using System;

using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections;
using System.IO;

using Leopard.Data;

using log4net;
using log4net.Config;


namespace Leopard.Util
{
    /// <summary>
    /// 日志管理器
    /// </summary>
    public class LeopardLog
    {

        /// <summary>
        /// The one logger that all write methods share; while it is null, logging is off and every
        /// write method returns at once.
        /// </summary>
        private static ILog m_DefaultLog;

        static LeopardLog()
        {
            m_DefaultLog = null;
        }
        /// <summary>
        /// 获取配置信息
        /// </summary>
        /// <returns></returns>
        public static Hashtable GetConfigInfo()
        {
            return new Hashtable();
        }
        /// <summary>
        /// 初始化日志管理器
        /// </summary>
        public static LeopardReturn InitLogManager()
        {
            LeopardReturn ret = new LeopardReturn();
            // The config file path is resolved through LeopardConfigs, and log4net is configured
            // from it before the logger is fetched, so the logger picks up the appenders that file
            // defines.
            string logConfigFile = Leopard.Cache.LeopardConfigs.GetLeopardConfigPath("log4net.xml");
            XmlConfigurator.Configure(new FileInfo(logConfigFile));

            m_DefaultLog = LogManager.GetLogger("default");
            // This runs after the field is assigned, so the null check inside Info passes and this
            // first message is actually written.
            LeopardLog.Info("初始化日志管理器成功");
            return ret.ReturnSuccess();
        }

        /// <summary>
        ///  消息类型
        /// </summary>
        public static void Info(string logMessage)
        {
            //日志没有被启用
            if (m_DefaultLog == null) return;

            //消息前追加追踪信息
            string traceInfo = GetTraceInfo();

            //记录日志
            Info(traceInfo, logMessage);
        }

        /// <summary>
        ///  消息类型
        /// </summary>
        public static void Info(string traceInfo, string logMessage)
        {
            //日志没有被启用
            if (m_DefaultLog == null) return;

            //消息前追加追踪信息
            string message = string.Format("({0:S}) - {1:S}", traceInfo, logMessage);

            //记录日志
            m_DefaultLog.Info(message);
        }

        /// <summary>
        ///  调试消息
        /// </summary>
        public static void Debug(string logMessage)
        {
            //日志没有被启用
            if (m_DefaultLog == null) return;

            //消息前追加追踪信息
            string traceInfo = GetTraceInfo();

            // The trace must be taken here, directly inside the one-argument overload, because
            // GetTraceInfo counts stack frames from this exact call depth.
            Debug(traceInfo, logMessage);
        }

        /// <summary>
        ///  调试消息
        /// </summary>
        public static void Debug(string traceInfo, string logMessage)
        {
            //日志没有被启用
            if (m_DefaultLog == null) return;

            //消息前追加追踪信息
            string message = string.Format("({0:S}) - {1:S}", traceInfo, logMessage);

            //记录日志
            m_DefaultLog.Debug(message);
        }

        /// <summary>
        ///  错误日志
        /// </summary>
        public static void Error(string logMessage)
        {
            //日志没有被启用
            if (m_DefaultLog == null) return;

            //消息前追加追踪信息
            string traceInfo = GetTraceInfo();

            // As with Debug, the trace is captured at this depth so that frame 2 in GetTraceInfo
            // is the code that called Error.
            Error(traceInfo, logMessage);
        }

        /// <summary>
        ///  错误日志
        /// </summary>
        public static void Error(string traceInfo, string logMessage)
        {
            //日志没有被启用
            if (m_DefaultLog == null) return;

            //消息前追加追踪信息
            string message = string.Format("({0:S}) - {1:S}", traceInfo, logMessage);

            //记录日志
            m_DefaultLog.Error(message);
        }

        /// <summary>
        ///  严重错误日志
        /// </summary>
        public static void Fatal(string logMessage)
        {
            //日志没有被启用
            if (m_DefaultLog == null) return;

            //消息前追加追踪信息
            string traceInfo = GetTraceInfo();

            // Same frame-depth rule as the other one-argument overloads: Fatal must be the direct
            // caller of GetTraceInfo.
            Fatal(traceInfo, logMessage);
        }

        /// <summary>
        ///  严重错误日志
        /// </summary>
        public static void Fatal(string traceInfo, string logMessage)
        {
            //日志没有被启用
            if (m_DefaultLog == null) return;

            //消息前追加追踪信息
            string message = string.Format("({0:S}) - {1:S}", traceInfo, logMessage);

            //记录日志
            m_DefaultLog.Fatal(message);
        }

        /// <summary>
        /// 获取当前的类名、方法名和行号
        /// </summary>
        /// <returns></returns>
        private static string GetTraceInfo()
        {
            // Starts empty and is replaced either by the formatted trace or by an exception
            // message, so the caller always gets a string back.
            string trace = string.Empty;
            try
            {
                //获取堆栈2帧取出行号
                StackTrace st = new StackTrace(true);

                // Frame 0 is GetTraceInfo, frame 1 is the one-argument log method, and frame 2 is
                // whoever called it. For example, if Save in a form class calls
                // LeopardLog.Info("x"), frame 2 is that Save method. Calling GetTraceInfo from any
                // other depth would report the wrong method.
                StackFrame sf = st.GetFrame(2);

                // GetMethod returns a MethodBase. When the logging caller is a constructor, the
                // object is a ConstructorInfo rather than a MethodInfo, so this cast throws and
                // the catch below supplies the trace text instead.
                MethodInfo currentMethodInfo = ((MethodInfo)sf.GetMethod());

                string method = currentMethodInfo.Name;

                string clas = currentMethodInfo.DeclaringType.ToString();

                // Line numbers come from the debug symbols requested by StackTrace(true); when no
                // symbol file is available, GetFileLineNumber returns 0.
                int iLine = sf.GetFileLineNumber();

                // Produces text such as "Leopard.WinForms.MainForm.Save:42", which the
                // two-argument overloads then wrap in parentheses before the message.
                trace = string.Format("{0:S}.{1:S}:{2:D}", clas, method, iLine);
            }
            catch (Exception e)
            {
                // Any failure while reading the stack is turned into its message, so building the
                // trace never throws into the caller's logging call.
                trace = e.Message;
            }
            return trace;
        }

    }
}
