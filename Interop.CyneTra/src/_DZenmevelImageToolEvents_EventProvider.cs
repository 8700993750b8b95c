/*
 * Connects to a COM object's connection point for one event interface and tracks sink helpers,
 * each advised under a cookie. The constructor only stores the object as an
 * IConnectionPointContainer. Init looks up the connection point by GUID and creates the helper
 * list. Release unadvises each cookie and releases the point, called from Dispose or the
 * finalizer.
 */
namespace CyneTra
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Collections;

    [ComVisible(false), ClassInterface((short) 0)]
    internal sealed partial class _DZenmevelImageToolEvents_EventProvider : _DZenmevelImageToolEvents_Event, IDisposable
    {
        private IConnectionPointContainer m_ConnectionPointContainer;
        private ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        private void Init()
        {
            IConnectionPoint connectionPoint = null;
            // FindConnectionPoint expects the IID of the outgoing event interface.
            Guid gUID = new Guid(new byte[] { 
                0xb9, 90, 0x3b, 0x24, 0x20, 0x41, 0x42, 0x4e, 0x99, 0x8f, 0x94, 0xea, 0xf3, 0x9f, 0x34, 0x92
             });
            this.m_ConnectionPointContainer.FindConnectionPoint(ref gUID, out connectionPoint);
            this.m_ConnectionPoint = connectionPoint;
            this.m_aEventSinkHelpers = new ArrayList();
        }

        public _DZenmevelImageToolEvents_EventProvider(object RCWToConnectTo)
        {
            // The cast throws InvalidCastException if the object lacks IConnectionPointContainer.
            this.m_ConnectionPointContainer = (IConnectionPointContainer) RCWToConnectTo;
        }


        ~_DZenmevelImageToolEvents_EventProvider()
        {
            Release();
        }

        // Unadvises every sink still attached and lets go of the connection point.
        private void Release()
        {
            lock (this)
            {
                // The point is null before it is set and after Release, so repeated calls return
                // at once.
                if (m_ConnectionPoint == null)
                {
                    return;
                }
                foreach (_DZenmevelImageToolEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                {
                    m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                }
                Marshal.ReleaseComObject(m_ConnectionPoint);
                m_ConnectionPoint = null;
                m_aEventSinkHelpers = null;
            }
        }

        public void Dispose()
        {
            Release();
            GC.SuppressFinalize(this);
        }
    }
}
