namespace CyneTra
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The control's event (source) interface. Its IID is the connection point GUID that the
    /// event provider builds from bytes; the control declares no events on it.
    /// </summary>
    [ComImport, Guid("243B5AB9-4120-4E42-998F-94EAF39F3492"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType((short) 0x1010)]
    public interface _DZenmevelImageToolEvents
    {
    }
}
