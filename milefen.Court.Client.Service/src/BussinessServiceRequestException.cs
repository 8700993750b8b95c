/*
 * Exception that carries an extra untyped payload in ExMessage for callers to inspect.
 */
using System;

namespace milefen.Court.Client.Service
{
    public class BussinessServiceRequestException : Exception
    {
        public object ExMessage { get; set; }
    }
}
