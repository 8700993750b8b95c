using System.Runtime.InteropServices;

namespace PrinoTro.HWApi
{
    /// <summary>
    /// 国密UKey SDK（HWPDFSignature.dll，SDR_* 接口）
    /// </summary>
    public static class HWPDFSignatureApi
    {
        /// <summary>
        /// Every SDR_* export in this class is bound from this one native library and given an HW*
        /// managed name through EntryPoint.
        /// </summary>
        const string Dll = "HWPDFSignature.dll";

        [DllImport(Dll, EntryPoint = "SDR_Load", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HWLoad();

        [DllImport(Dll, EntryPoint = "SDR_Free", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HWFree();

        [DllImport(Dll, EntryPoint = "SDR_ConnectChipstDev", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HWConnectChipstDev(string device);

        [DllImport(Dll, EntryPoint = "SDR_VerifyPIN", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HWVerifyPIN(string pin, ref uint retryCount);

        [DllImport(Dll, EntryPoint = "SDR_OpenContainer", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HWOpenContainer(string container);

        [DllImport(Dll, EntryPoint = "SDR_PdfSignature", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HWPdfSignature(string fileName, string password, uint passwordLength);

        /// <summary>
        /// cert is a ref byte, so callers pass the first element of their buffer and the native
        /// side receives its address.
        /// </summary>
        [DllImport(Dll, EntryPoint = "SDR_GetCertStream", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HWGetCertStream(ref byte cert, ref uint length, bool isCert);

        [DllImport(Dll, EntryPoint = "SDR_DataSignature", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HWDataSignature(ref byte data, string password, uint dataLength, uint retryCount, ref byte signedValue, ref uint signedValueLength);

        [DllImport(Dll, EntryPoint = "SDR_DisconnectChipsetDev", CallingConvention = CallingConvention.Cdecl)]
        public static extern int HWDisconnectChipsetDev();

        [DllImport(Dll, EntryPoint = "SDR_GetErrorMessage", CallingConvention = CallingConvention.Cdecl)]
        static extern int GetErrorMessage(int code, byte[] buffer, int size);

        /// <summary>
        /// 错误码对应的错误信息
        /// </summary>
        public static string GetErrorMessage(int code)
        {
            // Text longer than 512 bytes is cut at the buffer end. ErrorText stops at the first
            // zero byte, or decodes the whole buffer if there is none.
            var buffer = new byte[512];
            GetErrorMessage(code, buffer, buffer.Length);
            return HWSignApi.ErrorText(buffer);
        }
    }
}
