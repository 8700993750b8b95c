using System;
using milefen.Court.Client.Core;

namespace PrinoTro.Log
{
    /// <summary>
    /// 签名板日志，写入客户端的系统日志（milefen.Court.Client.Core LogManager.SystemLogger），消息前标出来源
    /// </summary>
    public static class LogHelper
    {
        /// <summary>
        /// The source in brackets lets one system log be filtered by sender: Error("ZWForm", "x")
        /// logs "[ZWForm] x".
        /// </summary>
        public static void Error(string source, string message)
        {
            LogManager.SystemLogger.Error($"[{source}] {message}");
        }

        public static void Error(string source, string message, Exception ex)
        {
            LogManager.SystemLogger.Error(ex, $"[{source}] {message}");
        }

        public static void Debug(string source, string message)
        {
            LogManager.SystemLogger.Debug($"[{source}] {message}");
        }
    }
}
