using System;
using System.Runtime.InteropServices;
using System.Text;

namespace PrinoTro.HWApi
{
    /// <summary>
    /// 设备状态改变回调：0 设备正常，其他 设备断开或异常
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void callBackDeviceStatusFunc(int status);

    /// <summary>
    /// 设备信息
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DEVICE_INFO
    {
        /// <summary>
        /// Sequential layout: the field order and the 4-byte int fields must match the native
        /// struct, or every later field reads the wrong bytes.
        /// </summary>
        public int DeviceType;
        public int productID;
        public int vendorID;
        public int DllVersion;
    }

    /// <summary>
    /// 笔迹点：签名板像素坐标和压力（0 为抬笔）
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct TOUCH_INFO
    {
        /// <summary>
        /// Same layout rule as DEVICE_INFO: x, y, pressure in this order, each a 4-byte int.
        /// </summary>
        public int x;
        public int y;
        public int pressure;
    }

    /// <summary>
    /// 签名板SDK（HWSignPad.dll）
    /// </summary>
    public static class HWSignApi
    {
        const string Dll = "HWSignPad.dll";

        /// <summary>ReadPadEvent 的返回：无事件、笔迹点、按键、按压指纹；负数为错误码</summary>
        public const int EventNone = 0, EventPen = 1, EventKey = 2, EventFinger = 3;

        /// <summary>签名板按键：确定、重写、取消</summary>
        public const int KeyConfirm = 1, KeyClear = 2, KeyCancel = 3;

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetDeviceStatus();

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int OpenDevice();

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CloseDevice();

        /// <summary>
        /// The delegate passed here must stay referenced on the managed side while it is
        /// registered. Otherwise the garbage collector may collect it and the native callback would
        /// call into freed code.
        /// </summary>
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RegisterDeviceStatusCallBack(callBackDeviceStatusFunc func);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int UnregisterDeviceStatusCallBack(callBackDeviceStatusFunc func);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetDeviceInfo(ref DEVICE_INFO info);

        /// <summary>
        /// 读取签名板的下一个事件（笔迹点写入 info，按键写入 key）
        /// </summary>
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int ReadPadEvent(ref TOUCH_INFO info, ref int key);

        /// <summary>
        /// 最近一次按压的指纹图像（每像素一字节灰度）
        /// </summary>
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetFingerImage(byte[] buffer, int size, ref int width, ref int height);

        /// <summary>
        /// 最近一次按压的指纹特征
        /// </summary>
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetFingerFeatures(byte[] buffer, int size, ref int length);

        /// <summary>
        /// The private import has the same name as the public wrapper, so EntryPoint names the
        /// native export explicitly.
        /// </summary>
        [DllImport(Dll, EntryPoint = "GetErrorMessage", CallingConvention = CallingConvention.Cdecl)]
        static extern int GetErrorMessage(int code, byte[] buffer, int size);

        /// <summary>
        /// 错误码对应的错误信息，追加到 message
        /// </summary>
        public static int GetErrorMessage(int code, StringBuilder message)
        {
            // The native return code is returned as is, and the text is appended whether or not
            // the call succeeded.
            var buffer = new byte[512];
            int ret = GetErrorMessage(code, buffer, buffer.Length);
            message.Append(ErrorText(buffer));
            return ret;
        }

        /// <summary>
        /// Decodes a zero-terminated UTF-8 buffer. If the first zero byte is at index 3, only bytes
        /// 0–2 are decoded.
        /// </summary>
        internal static string ErrorText(byte[] buffer)
        {
            int length = Array.IndexOf(buffer, (byte)0);
            return Encoding.UTF8.GetString(buffer, 0, length < 0 ? buffer.Length : length);
        }
    }
}
