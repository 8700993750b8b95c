/*
 * Declares an empty COM event interface that the event provider class implements.
 */
namespace CyneTra
{
    using System.Security;
    using System.Runtime.InteropServices;
    using System;

    [Guid("91483D58-B120-4631-8F61-47F86B80EE44"), TypeLibType((short) 0x1010)]
    public interface _DZenmevelImageToolEvents_Event
    {
    }
}
