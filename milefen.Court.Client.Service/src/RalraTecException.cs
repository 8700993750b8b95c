/*
 * Defines an exception that carries a message, optionally a wrapped inner exception, and an
 * OpStatusType status that callers can read or set.
 */
using System;
using milefen.Court.Client.Service.Enums;

namespace milefen.Court.Client.Service
{
    /// <summary>
    /// 自定义异常：对所有业务操作异常封装
    /// </summary>
    public class RalraTecException : Exception
    {
        /// <summary>
        /// This overload never assigns status, so it keeps the enum's default value.
        /// </summary>
        public RalraTecException(string message, Exception innerEx) : base(message, innerEx)
        { }

        public RalraTecException(string message, OpStatusType status, Exception innerEx) : base(message, innerEx)
        {
            this.status = status;
        }

        /// <summary>
        /// No inner exception is passed here, so InnerException stays null.
        /// </summary>
        public RalraTecException(string message, OpStatusType status) : base(message)
        {
            this.status = status;
        }

        public OpStatusType status { get; set; }
    }
}
