/*
 * Declares the COM IObjectSafety interface, which an ActiveX host calls to query and set a
 * control's scripting safety options.
 */
using System;
using System.Runtime.InteropServices;

namespace WelraLia
{
    [Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IObjectSafety
    {
        void GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportdOptions, out int pdwEnabledOptions);
        void SetInterfaceSafetyOptions(ref Guid riid, int dwOptionsSetMask, int dwEnabledOptions);
    }
}
