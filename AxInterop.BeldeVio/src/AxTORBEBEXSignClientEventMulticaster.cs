namespace AxBeldeVio {
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    using BeldeVio;
    /// <summary>
    /// This class is a COM event multicaster class. The parent ActiveX control defers events
    /// to this object and this object raises them on the parent control.
    /// </summary>

    [
        ClassInterface(ClassInterfaceType.None)
    ]
    public class AxTORBEBEXSignClientEventMulticaster : _DTDESignClientEvents {
        private AxTORBEBEXSignClient parent;
        /// <summary>
        /// Parent must not be null, because every pen event is forwarded to it unchecked.
        /// </summary>
        public AxTORBEBEXSignClientEventMulticaster(AxTORBEBEXSignClient parent) {
            this.parent = parent;
        }

        public virtual void td_event_pen_operation(int opType, int xpos, int ypos){
            _DTDESignClientEvents_td_event_pen_operationEvent e = new
                      _DTDESignClientEvents_td_event_pen_operationEvent(opType, xpos, ypos);
            // The parent is passed as sender, so form handlers see the control rather than this
            // multicaster.
            parent.RaiseOntd_event_pen_operation(parent, e);
        }


    }
}
