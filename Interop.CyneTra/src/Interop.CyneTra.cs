/*
 * Declares the managed binding to a COM image component: a creatable class whose extern methods
 * the runtime forwards to the COM object, a dispatch interface listing the same calls by DispId,
 * and a sink type for its event interface. Callers construct ZenmevelImageToolClass, or use it
 * through _DZenmevelImageTool, and pass image data as strings marshaled as BSTRs, receiving
 * strings or short values back. Each call reaches the server by its DispId, so the ids in the
 * class and the interface must stay equal and must match the component. No image processing
 * happens in managed code here.
 */
namespace CyneTra {
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    
    /// <summary>
    /// Sink object for the _DZenmevelImageToolEvents interface; FHidden keeps it out of type
    /// browsers, and ClassInterfaceType.None means COM sees only the interfaces it implements, not
    /// a generated class interface.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _DZenmevelImageToolEvents_SinkHelper
        : _DZenmevelImageToolEvents {
        /// <summary>
        /// Public so code outside this type can store and read a value here; the constructor sets
        /// it to 0 and nothing else in this type writes it.
        /// </summary>
        public int m_dwCookie;
        
        /// <summary>
        /// Internal, so only code in this assembly can create a sink; the explicit zeroing matches
        /// the field's default value.
        /// </summary>
        internal _DZenmevelImageToolEvents_SinkHelper() {
            this.m_dwCookie = 0;
        }
    }

    /// <summary>
    /// The Guid is the CLSID used to create the COM object when this class is constructed with new,
    /// and FCanCreate marks it creatable; ComSourceInterfaces takes the event interface as a
    /// null-separated list ending in a double null.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("C014E277-F81A-44CA-A452-D043D0507FFD")]
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ComSourceInterfacesAttribute("CyneTra._DZenmevelImageToolEvents\0\0")]
    public class ZenmevelImageToolClass : _DZenmevelImageTool, ZenmevelImageTool, _DZenmevelImageToolEvents_Event {
        
        /// <summary>
        /// DispId -552 is the standard About box id, so what appears is decided entirely by the
        /// component.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(-552)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern void AboutBox();
        
        /// <summary>
        /// ImgColor travels as a 32-bit int and strBMPData as a BSTR; the returned string comes
        /// straight from the component, and nothing here checks either side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string ZenmevelChangeImageColor([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strBMPData, int ImgColor);
        
        /// <summary>
        /// Takes two image strings and returns one; the server receives them in declaration order,
        /// so swapping the arguments changes the call even though it still compiles.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(2)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string ZenmevelGenImage([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strSignBmp, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strFingerBmp);
        
        /// <summary>
        /// The four size parameters are short, so each must fit in -32768 to 32767; an int such as
        /// 40000 needs an explicit cast and then wraps to -25536 in an unchecked context before the
        /// server sees it.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(3)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string ZenmevelBmp2Png([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strBMPData, short nBmpWidth, short nBmpHeight, short nPngWidth, short nPngHeight);
        
        /// <summary>
        /// Returns a short chosen by the component; nothing here interprets it, so callers must
        /// check it themselves.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(4)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern short ZenmevelSaveImageFile([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strImgData, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strPath);
        
        /// <summary>
        /// Like ZenmevelSaveImageFile, it returns a 16-bit value computed by the component, with no
        /// range enforced on the managed side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(5)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        public virtual extern short ZenmevelGetImageQuality([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strBMPData);
        
        /// <summary>
        /// Dimensions go as source width, source height, destination width, destination height;
        /// swapping a width and a height compiles fine but changes what the server receives.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string ZenmevelBmpSize([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strBMPData, short nSrcBmpWidth, short nSrcBmpHeight, short nDstWidth, short nDstHeight);
        
        /// <summary>
        /// Same signature as ZenmevelBmpSize, but a separate DispId, so the two entries must not be
        /// merged or swapped.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        public virtual extern string ZenmevelBmpCutSize([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strBMPData, short nSrcBmpWidth, short nSrcBmpHeight, short nDstWidth, short nDstHeight);
    }

    /// <summary>
    /// The Guid is the interface id the runtime requests from the COM object, and
    /// InterfaceIsIDispatch makes each call go through IDispatch by DispId, so member order here
    /// does not affect dispatch but every id does.
    /// </summary>
    [System.Runtime.InteropServices.ComImport]
    [System.Runtime.InteropServices.TypeLibType(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable)]
    [System.Runtime.InteropServices.Guid("ED349B48-8845-4EA3-8CE3-C2C85AD7C9D5")]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
    public interface _DZenmevelImageTool {
        /// <summary>
        /// Mirrors the class member with the same DispId; because ZenmevelImageToolClass implements
        /// this interface through its extern methods, the two must keep matching names, ids and
        /// signatures.
        /// </summary>
        [System.Runtime.InteropServices.DispId(-552)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        void AboutBox();
        
        [System.Runtime.InteropServices.DispId(1)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string ZenmevelChangeImageColor([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strBMPData, int ImgColor);
        
        [System.Runtime.InteropServices.DispId(2)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string ZenmevelGenImage([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strSignBmp, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strFingerBmp);
        
        /// <summary>
        /// Same short-sized parameters as the class member, so the same 16-bit range and wrapping
        /// apply when calling through the interface.
        /// </summary>
        [System.Runtime.InteropServices.DispId(3)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string ZenmevelBmp2Png([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strBMPData, short nBmpWidth, short nBmpHeight, short nPngWidth, short nPngHeight);
        
        /// <summary>
        /// No return marshaling attribute is given, so the short comes back as a plain 16-bit
        /// integer rather than a string.
        /// </summary>
        [System.Runtime.InteropServices.DispId(4)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        short ZenmevelSaveImageFile([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strImgData, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strPath);
        
        [System.Runtime.InteropServices.DispId(5)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        short ZenmevelGetImageQuality([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strBMPData);
        
        /// <summary>
        /// Source dimensions come before destination dimensions here too, and the order must match
        /// the class member for the implementation to line up.
        /// </summary>
        [System.Runtime.InteropServices.DispId(6)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string ZenmevelBmpSize([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strBMPData, short nSrcBmpWidth, short nSrcBmpHeight, short nDstWidth, short nDstHeight);
        
        /// <summary>
        /// Shares its parameter list with ZenmevelBmpSize; when called through this interface only
        /// DispId 7 tells the server which operation is meant.
        /// </summary>
        [System.Runtime.InteropServices.DispId(7)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string ZenmevelBmpCutSize([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)] string strBMPData, short nSrcBmpWidth, short nSrcBmpHeight, short nDstWidth, short nDstHeight);
    }
}
