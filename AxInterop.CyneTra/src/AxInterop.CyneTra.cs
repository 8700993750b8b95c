namespace AxCyneTra {
    /// <summary>
    /// AxHost uses this class id to create the ActiveX control; it must match the id string passed
    /// to the base constructor below, or the two would name different controls.
    /// </summary>
    [System.Windows.Forms.AxHost.ClsidAttribute("{c014e277-f81a-44ca-a452-d043d0507ffd}")]
    [System.ComponentModel.DesignTimeVisible(true)]
    public class AxZenmevelImageTool : System.Windows.Forms.AxHost {
        /// <summary>
        /// Assigned only in AttachInterfaces. It is null until the control has been created and its
        /// interface obtained, which is why every wrapper method checks it first.
        /// </summary>
        private CyneTra._DZenmevelImageTool ocx;
        /// <summary>
        /// The sink and its cookie are created together in CreateSink, and DetachSink later uses
        /// the cookie to undo that connection.
        /// </summary>
        private AxZenmevelImageToolEventMulticaster eventMulticaster;
        private System.Windows.Forms.AxHost.ConnectionPointCookie cookie;
        /// <summary>
        /// Registering AboutBox as the about-box delegate lets AxHost call the control's own about
        /// box through this wrapper.
        /// </summary>
        public AxZenmevelImageTool() : base("c014e277-f81a-44ca-a452-d043d0507ffd") {
            this.SetAboutBoxDelegate(new AboutBoxDelegate(AboutBox));
        }
        /// <summary>
        /// Every public method follows the same shape. If ocx is null it throws
        /// InvalidActiveXStateException, naming itself with the MethodInvoke kind. Otherwise it
        /// passes its arguments to the control unchanged and returns the control's result
        /// unchanged.
        /// </summary>
        public virtual void AboutBox() {
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("AboutBox", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            ocx.AboutBox();
        }
        /// <summary>
        /// Image data goes in and comes out as strings. The wrapper does no encoding, checking or
        /// conversion of them, so their format is whatever the control accepts.
        /// </summary>
        public virtual string ZenmevelChangeImageColor(string strBMPData, int imgColor) {
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ZenmevelChangeImageColor", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string p = ocx.ZenmevelChangeImageColor(strBMPData, imgColor);
            return p;
        }
        public virtual string ZenmevelGenImage(string strSignBmp, string strFingerBmp) {
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ZenmevelGenImage", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string p = ocx.ZenmevelGenImage(strSignBmp, strFingerBmp);
            return p;
        }
        /// <summary>
        /// The widths and heights are typed short, so callers holding int values must narrow them.
        /// Any value above 32767 cannot be passed.
        /// </summary>
        public virtual string ZenmevelBmp2Png(string strBMPData, short nBmpWidth, short nBmpHeight, short nPngWidth, short nPngHeight) {
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ZenmevelBmp2Png", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string p = ocx.ZenmevelBmp2Png(strBMPData, nBmpWidth, nBmpHeight, nPngWidth, nPngHeight);
            return p;
        }
        /// <summary>
        /// The short result comes straight from the control, and the wrapper gives its values no
        /// meaning of its own.
        /// </summary>
        public virtual short ZenmevelSaveImageFile(string strImgData, string strPath) {
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ZenmevelSaveImageFile", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            short p = ocx.ZenmevelSaveImageFile(strImgData, strPath);
            return p;
        }
        public virtual short ZenmevelGetImageQuality(string strBMPData) {
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ZenmevelGetImageQuality", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            short p = ocx.ZenmevelGetImageQuality(strBMPData);
            return p;
        }
        public virtual string ZenmevelBmpSize(string strBMPData, short nSrcBmpWidth, short nSrcBmpHeight, short nDstWidth, short nDstHeight) {
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ZenmevelBmpSize", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string p = ocx.ZenmevelBmpSize(strBMPData, nSrcBmpWidth, nSrcBmpHeight, nDstWidth, nDstHeight);
            return p;
        }
        public virtual string ZenmevelBmpCutSize(string strBMPData, short nSrcBmpWidth, short nSrcBmpHeight, short nDstWidth, short nDstHeight) {
            if ((ocx == null)) {
                throw new System.Windows.Forms.AxHost.InvalidActiveXStateException("ZenmevelBmpCutSize", System.Windows.Forms.AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string p = ocx.ZenmevelBmpCutSize(strBMPData, nSrcBmpWidth, nSrcBmpHeight, nDstWidth, nDstHeight);
            return p;
        }
        /// <summary>
        /// Creates the event sink and connects it to the control's connection point for the events
        /// interface. Any exception during this is swallowed, so a failed connection leaves no
        /// cookie and no events arrive, with no error reported.
        /// </summary>
        protected override void CreateSink() {
            try {
                eventMulticaster = new AxZenmevelImageToolEventMulticaster(this);
                cookie = new System.Windows.Forms.AxHost.ConnectionPointCookie(ocx, eventMulticaster, typeof(CyneTra._DZenmevelImageToolEvents));
            }
            catch (System.Exception ) {
            }
        }
        protected override void DetachSink() {
            try {
                // Releases the connection made in CreateSink. Any exception is caught and ignored,
                // including the one raised when cookie was never set because CreateSink failed.
                cookie.Disconnect();
            }
            catch (System.Exception ) {
            }
        }
        /// <summary>
        /// AxHost calls this once the control exists. GetOcx returns the underlying control object,
        /// which is then cast to the interface that the wrapper methods call through.
        /// </summary>
        protected override void AttachInterfaces() {
            try {
                // If the control does not implement _DZenmevelImageTool, the cast fails and the
                // exception is swallowed, so ocx stays null and every wrapper method then throws
                // InvalidActiveXStateException.
                ocx = ((CyneTra._DZenmevelImageTool)(this.GetOcx()));
            }
            catch (System.Exception ) {
            }
        }
    }
    /// <summary>
    /// With ClassInterfaceType.None, COM sees only the _DZenmevelImageToolEvents interface on this sink.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class AxZenmevelImageToolEventMulticaster : CyneTra._DZenmevelImageToolEvents {
        /// <summary>
        /// Set once from the host that creates this sink in CreateSink.
        /// </summary>
        private AxZenmevelImageTool parent;
        public AxZenmevelImageToolEventMulticaster(AxZenmevelImageTool parent) {
            this.parent = parent;
        }
    }
}
