/*
 * Wraps a COM ActiveX signing control in a Windows Forms control so that a form can host it and
 * call it like any other control. AxHost creates the COM object from the class id, and
 * AttachInterfaces caches its _DTDESignClient interface in ocx. Every public method checks that
 * ocx is set, forwards its arguments unchanged, and hands back the control's result unchanged.
 * CreateSink registers a multicaster built around this wrapper on the control's
 * _DTDESignClientEvents connection point, and DetachSink breaks that link.
 * RaiseOntd_event_pen_operation turns a call into the td_event_pen_operation event, which carries
 * an operation type and an x/y position.
 */
namespace AxBeldeVio {
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using BeldeVio;

    /// <summary>
    /// DesignTimeVisible(true) lets the designer offer the control in the toolbox. DefaultEvent
    /// makes td_event_pen_operation the handler the designer creates on double-click. Clsid carries
    /// the same class id that the constructor passes to AxHost.
    /// </summary>
    [DesignTimeVisible(true)]
    [DefaultEvent("td_event_pen_operation")]
    [AxHost.Clsid("{a4f8a189-cbc4-4f3b-b1f9-d905a6fcf4f9}")]
    public class AxTORBEBEXSignClient : AxHost {
        /// <summary>
        /// Interface to the hosted control, set only in AttachInterfaces. It stays null until the
        /// control is created, or for good if the cast there fails, and every forwarding method
        /// checks it before use.
        /// </summary>
        private BeldeVio._DTDESignClient ocx;
        /// <summary>
        /// Sink object passed to the connection point in CreateSink. It is built around this
        /// wrapper so that incoming control events can reach its members.
        /// </summary>
        private AxTORBEBEXSignClientEventMulticaster eventMulticaster;
        /// <summary>
        /// Link from the control's _DTDESignClientEvents source to eventMulticaster, kept so that
        /// DetachSink can disconnect it. It stays null if CreateSink fails.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;
        
        /// <summary>
        /// Raised through RaiseOntd_event_pen_operation with the operation type and coordinates. An
        /// event that arrives while no handler is attached is dropped, not queued.
        /// </summary>
        public event _DTDESignClientEvents_td_event_pen_operationEventHandler td_event_pen_operation;
        
        /// <summary>
        /// The string passed to the base constructor is the class id AxHost uses to create the COM
        /// object, so it must match the Clsid attribute. SetAboutBoxDelegate makes AxHost call
        /// AboutBox when the about box is requested.
        /// </summary>
        public AxTORBEBEXSignClient() : 
                base("a4f8a189-cbc4-4f3b-b1f9-d905a6fcf4f9") {
            SetAboutBoxDelegate(new AxHost.AboutBoxDelegate(AboutBox));
        }

        /// <summary>
        /// Like every forwarding method below, this throws InvalidActiveXStateException, naming
        /// itself with MethodInvoke, while ocx is null. That is the case before the control has
        /// been created and attached.
        /// </summary>
        public virtual void AboutBox() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("AboutBox", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.AboutBox();
        }

        /// <summary>
        /// Forwards to the control and returns nothing. The wrapper itself keeps no signing data,
        /// only the interface and sink fields, so any clearing happens inside the control.
        /// </summary>
        public virtual void td_global_clear_data() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_global_clear_data", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            this.ocx.td_global_clear_data();
        }

        /// <summary>
        /// Returns the control's int unchanged. The wrapper does not read it as success or failure,
        /// so callers must check it themselves, and businessId is passed on as given, null
        /// included.
        /// </summary>
        public virtual int td_global_set_info(string businessId) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_global_set_info", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_global_set_info(businessId);
            return returnValue;
        }

        /// <summary>
        /// The td_script_ methods from here on forward one to one. The wrapper enforces no order
        /// between the begin, set, pop, get and end calls, so any sequence the control needs is up
        /// to the caller.
        /// </summary>
        public virtual int td_script_begin_signature() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_script_begin_signature", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_script_begin_signature();
            return returnValue;
        }

        public virtual int td_script_set_type(int type) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_script_set_type", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_script_set_type(type);
            return returnValue;
        }

        public virtual int td_script_set_signer(string name, string idNumber, string idType) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_script_set_signer", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_script_set_signer(name, idNumber, idType);
            return returnValue;
        }

        public virtual int td_script_set_signrule(string signRule) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_script_set_signrule", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_script_set_signrule(signRule);
            return returnValue;
        }

        public virtual int td_script_add_idAuth(int type, string evidence) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_script_add_idAuth", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_script_add_idAuth(type, evidence);
            return returnValue;
        }

        public virtual int td_script_add_behavior(int type, string evidence) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_script_add_behavior", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_script_add_behavior(type, evidence);
            return returnValue;
        }

        public virtual int td_script_set_dialog_pos(int left, int top) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_script_set_dialog_pos", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_script_set_dialog_pos(left, top);
            return returnValue;
        }

        /// <summary>
        /// nTimeout goes to the control unchanged. Its units and the effect of zero or negative
        /// values are decided by the control, not checked here.
        /// </summary>
        public virtual int td_script_pop_sign_dialog(int nTimeout) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_script_pop_sign_dialog", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_script_pop_sign_dialog(nTimeout);
            return returnValue;
        }

        /// <summary>
        /// The string result, null or empty included, comes straight from the control, and imgType
        /// is not validated here.
        /// </summary>
        public virtual string td_script_get_image(int imgType) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_script_get_image", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.td_script_get_image(imgType);
            return returnValue;
        }

        public virtual string td_script_get_data() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_script_get_data", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.td_script_get_data();
            return returnValue;
        }

        public virtual string td_script_get_fpimage(int imgType) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_script_get_fpimage", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.td_script_get_fpimage(imgType);
            return returnValue;
        }

        public virtual int td_script_end_signature() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_script_end_signature", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_script_end_signature();
            return returnValue;
        }

        public virtual int td_script_cancel_sign() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_script_cancel_sign", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_script_cancel_sign();
            return returnValue;
        }

        /// <summary>
        /// orgData is forwarded as given. No conversion happens in this wrapper beyond the
        /// marshaling of the COM call itself.
        /// </summary>
        public virtual int td_global_set_original_data(string orgData) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_global_set_original_data", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_global_set_original_data(orgData);
            return returnValue;
        }

        /// <summary>
        /// The td_unit_ methods follow the same pattern. All methods on one wrapper act on the same
        /// ocx instance, so any state the control keeps between calls is shared by the script,
        /// unit, global and device calls.
        /// </summary>
        public virtual int td_unit_begin_signature() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_unit_begin_signature", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_unit_begin_signature();
            return returnValue;
        }

        public virtual int td_unit_set_signrule(string signRule) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_unit_set_signrule", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_unit_set_signrule(signRule);
            return returnValue;
        }

        public virtual int td_unit_set_sign_certid(string certid) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_unit_set_sign_certid", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_unit_set_sign_certid(certid);
            return returnValue;
        }

        public virtual int td_unit_set_sign_image(string image) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_unit_set_sign_image", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_unit_set_sign_image(image);
            return returnValue;
        }

        /// <summary>
        /// addTss is an int rather than a bool and is passed through as is, so the control decides
        /// which values it accepts.
        /// </summary>
        public virtual int td_unit_set_sign_tss(int addTss) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_unit_set_sign_tss", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_unit_set_sign_tss(addTss);
            return returnValue;
        }

        public virtual int td_unit_end_signature() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_unit_end_signature", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_unit_end_signature();
            return returnValue;
        }

        public virtual string td_global_get_sign_request() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_global_get_sign_request", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.td_global_get_sign_request();
            return returnValue;
        }

        public virtual string td_device_get_pos() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_device_get_pos", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.td_device_get_pos();
            return returnValue;
        }

        /// <summary>
        /// The wrapper keeps no connected flag. Repeated connect or td_device_disconnet calls go
        /// straight to the control, and their int results come back unchanged.
        /// </summary>
        public virtual int td_device_connect() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_device_connect", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_device_connect();
            return returnValue;
        }

        public virtual int td_device_disconnet() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_device_disconnet", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_device_disconnet();
            return returnValue;
        }

        /// <summary>
        /// hashFileName and hashAlg are passed unchanged. File access, the choice of algorithm and
        /// the format of the returned string are all handled by the control.
        /// </summary>
        public virtual string td_util_hash_file(string hashFileName, int hashAlg) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_util_hash_file", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.td_util_hash_file(hashFileName, hashAlg);
            return returnValue;
        }

        public virtual string td_util_hash_data(string plainData, int hashAlg) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_util_hash_data", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.td_util_hash_data(plainData, hashAlg);
            return returnValue;
        }

        /// <summary>
        /// strType is forwarded along with strData. No encoding or decoding happens in .NET here,
        /// so the results are exactly what the control produces.
        /// </summary>
        public virtual string td_util_base64_encode(string strData, string strType) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_util_base64_encode", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.td_util_base64_encode(strData, strType);
            return returnValue;
        }

        public virtual string td_util_base64_decode(string strBase64) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_util_base64_decode", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.td_util_base64_decode(strBase64);
            return returnValue;
        }

        public virtual string td_util_get_app_version() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_util_get_app_version", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.td_util_get_app_version();
            return returnValue;
        }

        /// <summary>
        /// The value is read from the control at call time. The wrapper records no errors of its
        /// own, and a missing ocx surfaces as an exception, not as a code from this method.
        /// </summary>
        public virtual int td_util_get_last_error() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_util_get_last_error", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_util_get_last_error();
            return returnValue;
        }

        /// <summary>
        /// bEnableMouse is an int flag passed through without conversion to bool.
        /// </summary>
        public virtual int td_device_enable_mouse(int bEnableMouse) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_device_enable_mouse", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_device_enable_mouse(bEnableMouse);
            return returnValue;
        }

        public virtual string td_script_get_fpdata() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_script_get_fpdata", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.td_script_get_fpdata();
            return returnValue;
        }

        public virtual int td_script_pop_fingerprint_dialog() {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_script_pop_fingerprint_dialog", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_script_pop_fingerprint_dialog();
            return returnValue;
        }

        /// <summary>
        /// scriptImage, fpImage and mode are forwarded without being inspected, and the returned
        /// string comes from the control.
        /// </summary>
        public virtual string td_script_composite(string scriptImage, string fpImage, int mode) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_script_composite", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            string returnValue = this.ocx.td_script_composite(scriptImage, fpImage, mode);
            return returnValue;
        }

        public virtual int td_script_set_fp_position(int fpPos) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_script_set_fp_position", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_script_set_fp_position(fpPos);
            return returnValue;
        }

        /// <summary>
        /// confName is forwarded as given. Whether an unknown name is rejected shows up only in the
        /// returned int.
        /// </summary>
        public virtual int td_script_set_dialog_conf(string confName) {
            if ((this.ocx == null)) {
                throw new AxHost.InvalidActiveXStateException("td_script_set_dialog_conf", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int returnValue = this.ocx.td_script_set_dialog_conf(confName);
            return returnValue;
        }

        /// <summary>
        /// AxHost calls this to hook up events. It builds the multicaster and then asks ocx for a
        /// _DTDESignClientEvents connection point. Any exception, such as ocx being null or the
        /// control lacking that interface, is swallowed: cookie stays null and no events are
        /// delivered, even though eventMulticaster may already be set.
        /// </summary>
        protected override void CreateSink() {
            try {
                this.eventMulticaster = new AxTORBEBEXSignClientEventMulticaster(this);
                this.cookie = new AxHost.ConnectionPointCookie(this.ocx, this.eventMulticaster, typeof(_DTDESignClientEvents));
            }
            catch (System.Exception ) {
            }
        }

        /// <summary>
        /// If CreateSink never produced a cookie, the exception from Disconnect is caught and
        /// ignored, so teardown of the control goes on.
        /// </summary>
        protected override void DetachSink() {
            try {
                this.cookie.Disconnect();
            }
            catch (System.Exception ) {
            }
        }

        /// <summary>
        /// Casts the object from GetOcx to _DTDESignClient. If the object does not support that
        /// interface, the exception is swallowed and ocx stays null, so every later method call
        /// throws InvalidActiveXStateException.
        /// </summary>
        protected override void AttachInterfaces() {
            try {
                this.ocx = ((BeldeVio._DTDESignClient)(this.GetOcx()));
            }
            catch (System.Exception ) {
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can raise the event. With no subscribers it does
        /// nothing; otherwise it passes the sender and event object on unchanged.
        /// </summary>
        internal void RaiseOntd_event_pen_operation(object sender, _DTDESignClientEvents_td_event_pen_operationEvent e) {
            if ((this.td_event_pen_operation != null)) {
                this.td_event_pen_operation(sender, e);
            }
        }
    }
    
    /// <summary>
    /// Handler signature for td_event_pen_operation: the sender plus the payload object with the
    /// operation type and position.
    /// </summary>
    public delegate void _DTDESignClientEvents_td_event_pen_operationEventHandler(object sender, _DTDESignClientEvents_td_event_pen_operationEvent e);
    
    /// <summary>
    /// Payload of a pen event: three public, writable ints. A multicast invocation hands the same
    /// object to every handler, so a value one handler overwrites is what the next handler sees.
    /// </summary>
    public class _DTDESignClientEvents_td_event_pen_operationEvent {
        
        public int opType;
        
        public int xpos;
        
        public int ypos;
        
        /// <summary>
        /// Stores the three values as given, with no range checks, so negative coordinates or
        /// unknown operation types pass through.
        /// </summary>
        public _DTDESignClientEvents_td_event_pen_operationEvent(int opType, int xpos, int ypos) {
            this.opType = opType;
            this.xpos = xpos;
            this.ypos = ypos;
        }
    }
}
