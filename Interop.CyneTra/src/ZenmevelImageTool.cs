namespace CyneTra
{
    using System.Security;
    using System.Runtime.InteropServices;
    using System;
    using System.Reflection;

    /// <summary>
    /// CoClass lets code write new ZenmevelImageTool() to create the ZenmevelImageToolClass COM object.
    /// </summary>
    [Guid("00949FB7-DC67-48F3-BC6A-67329F2A7DB5"), ComImport, TypeLibType((short) 2), CoClass(typeof(ZenmevelImageToolClass)), DefaultMember("DirSearchDirectory"), SuppressUnmanagedCodeSecurity]
    public interface ZenmevelImageTool : _DZenmevelImageToolEvents_Event, _DZenmevelImageTool
    {
    }
}
