/*
 * Connects .NET handlers to a COM connection point found through the container given to the
 * constructor. Each added handler gets its own sink helper, advised on that connection point, and
 * the sink's cookie is kept for unadvising it later. The connection point and the sink list are
 * created together on the first add. When the last sink is removed, both are cleared, so a later
 * add runs Init again. Dispose or the finalizer unadvises every sink that is left.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace BeldeVio
{
    internal sealed partial class _DTDESignClientEvents_EventProvider : _DTDESignClientEvents_Event, IDisposable
    {
        // IConnectionPointContainer variables
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// One sink helper per added handler; this is null until Init runs and again after the last
        /// removal or Release.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        // Connection Point variables
        private IConnectionPoint m_ConnectionPoint;

        private void Init()
        {
            IConnectionPoint tmpConnectionPoint = null;
            // The 16 bytes form the interface ID of the connection point requested from the
            // container.
            Guid connectionPointGuid = new Guid(new byte[]
                                                    {
                                                        0x44, 0x99, 0x5f, 0x09, 0xd7, 0x66, 0x4b, 0x4a, 0x96, 0x4d,
                                                        0xd3, 0xe4, 0xa0, 0x43, 0x1d, 0x72
                                                    });
            m_ConnectionPointContainer.FindConnectionPoint(ref connectionPointGuid, out tmpConnectionPoint);
            m_ConnectionPoint = (IConnectionPoint) tmpConnectionPoint;
            // The list is created alongside the connection point, so the two are null or non-null
            // together.
            m_aEventSinkHelpers = new ArrayList();
        }

        #region _DTDESignClientEvents_Event Members

        // _DTDESignClientEvents_td_event_pen_operation
        public void add_td_event_pen_operation(_DTDESignClientEvents_td_event_pen_operationEventHandler handler)
        {
            lock (this)
            {
                // This runs on the first add and again after a removal or Release has cleared the
                // connection point.
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _DTDESignClientEvents_SinkHelper sinkHelper = new _DTDESignClientEvents_SinkHelper();
                int cookie;
                // Advise returns a cookie that Unadvise needs later, so it is stored on the
                // helper.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_td_event_pen_operationDelegate = handler;
                // Adding the same handler twice advises two sinks, and each needs its own remove
                // call.
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        public void remove_td_event_pen_operation(_DTDESignClientEvents_td_event_pen_operationEventHandler handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers != null)
                {
                    // The count is read before removal, and the loop breaks right after RemoveAt,
                    // so the stale count is never used again.
                    int max = m_aEventSinkHelpers.Count;
                    for (int i = 0; i < max; i++)
                    {
                        _DTDESignClientEvents_SinkHelper sinkHelper = ((_DTDESignClientEvents_SinkHelper) m_aEventSinkHelpers[i]);
                        if ((null != sinkHelper.m_td_event_pen_operationDelegate) && sinkHelper.m_td_event_pen_operationDelegate.Equals(handler))
                        {
                            m_aEventSinkHelpers.RemoveAt(i);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // A count of one means the removed sink was the only one, so
                            // everything is torn down.
                            if (max == 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        #endregion

        #region IDisposable Members

        public _DTDESignClientEvents_EventProvider(object pAxControlContainer)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer) pAxControlContainer;
        }


        ~_DTDESignClientEvents_EventProvider()
        {
            Release();
        }

        // Unadvises every sink still attached and lets go of the connection point.
        private void Release()
        {
            lock (this)
            {
                // This covers a provider that was never initialized or was already released, so a
                // second Dispose does nothing.
                if (m_ConnectionPoint == null)
                {
                    return;
                }
                foreach (_DTDESignClientEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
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
            // Release has already run, so the finalizer would have nothing left to do.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
