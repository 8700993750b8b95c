/*
 * Exception type that passes its message and cause unchanged to the base Exception.
 */
using System;

namespace milefen.Court.Client.Office.Model
{
    /// <summary>
    /// 此电脑不支持WPS
    /// </summary>
    public class NotSupportWpsException : Exception
    {
        /// <summary>
        /// innerEx defaults to null, so callers may throw without an underlying cause.
        /// </summary>
        public NotSupportWpsException(String message, Exception innerEx = null)
            : base(message, innerEx)
        { }
    }
}
