/*
 * Event arguments that carry one settable payload of type T.
 */
using System;

namespace milefen.Court.Client.Core
{
    public class EventArgs<T> : EventArgs
    {
        public T Data
        { get; set; }
    }
}
