namespace BeldeVio
{
    using System;
    using System.Runtime.InteropServices;

    // The type-library declarations of the pen-sign ActiveX control (class id
    // a4f8a189-cbc4-4f3b-b1f9-d905a6fcf4f9) that the AxHost wrapper and the event provider use,
    // written from their calls: the control's dispatch interface, its event interface, the
    // event's delegate and the sink helper that the event provider advises.

    [ComImport]
    [Guid("095F9944-66D7-4A4B-964D-D3E4A0431D72")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _DTDESignClientEvents
    {
        void td_event_pen_operation(int opType, int xpos, int ypos);
    }

    [TypeLibType((short)0x10)]
    [ComVisible(false)]
    public interface _DTDESignClientEvents_Event
    {
    }

    public delegate void _DTDESignClientEvents_td_event_pen_operationEventHandler(int opType, int xpos, int ypos);

    /// <summary>
    /// One advised sink per added handler; the event provider keeps the cookie to unadvise it.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DTDESignClientEvents_SinkHelper : _DTDESignClientEvents
    {
        public int m_dwCookie;
        public _DTDESignClientEvents_td_event_pen_operationEventHandler m_td_event_pen_operationDelegate;

        internal _DTDESignClientEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_td_event_pen_operationDelegate = null;
        }

        public void td_event_pen_operation(int opType, int xpos, int ypos)
        {
            m_td_event_pen_operationDelegate?.Invoke(opType, xpos, ypos);
        }
    }

    /// <summary>
    /// The control's dispatch interface, with the members the wrapper forwards to; its IID is not
    /// known from the callers, so it is not marked ComImport.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DTDESignClient
    {
        void AboutBox();
        void td_global_clear_data();
        int td_global_set_info(string businessId);
        int td_script_begin_signature();
        int td_script_set_type(int type);
        int td_script_set_signer(string name, string idNumber, string idType);
        int td_script_set_signrule(string signRule);
        int td_script_add_idAuth(int type, string evidence);
        int td_script_add_behavior(int type, string evidence);
        int td_script_set_dialog_pos(int left, int top);
        int td_script_pop_sign_dialog(int nTimeout);
        string td_script_get_image(int imgType);
        string td_script_get_data();
        string td_script_get_fpimage(int imgType);
        int td_script_end_signature();
        int td_script_cancel_sign();
        int td_global_set_original_data(string orgData);
        int td_unit_begin_signature();
        int td_unit_set_signrule(string signRule);
        int td_unit_set_sign_certid(string certid);
        int td_unit_set_sign_image(string image);
        int td_unit_set_sign_tss(int addTss);
        int td_unit_end_signature();
        string td_global_get_sign_request();
        string td_device_get_pos();
        int td_device_connect();
        int td_device_disconnet();
        string td_util_hash_file(string hashFileName, int hashAlg);
        string td_util_hash_data(string plainData, int hashAlg);
        string td_util_base64_encode(string strData, string strType);
        string td_util_base64_decode(string strBase64);
        string td_util_get_app_version();
        int td_util_get_last_error();
        int td_device_enable_mouse(int bEnableMouse);
        string td_script_get_fpdata();
        int td_script_pop_fingerprint_dialog();
        string td_script_composite(string scriptImage, string fpImage, int mode);
        int td_script_set_fp_position(int fpPos);
        int td_script_set_dialog_conf(string confName);
    }
}
