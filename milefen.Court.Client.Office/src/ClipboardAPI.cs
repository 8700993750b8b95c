/*
 * Declares Win32 clipboard functions from user32.dll so managed code can call them, plus a
 * settable static callback that receives ClipboardOptions. SetLastError is set on each import so
 * Marshal.GetLastWin32Error can report why a call failed.
 */
using System;
using System.Runtime.InteropServices;

namespace milefen.Court.Client.Office
{
    /// <summary>
    /// Api dll
    /// </summary>
    public static class ClipboardAPI
    {
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool OpenClipboard(IntPtr hWnd);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool EmptyClipboard();
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetClipboardData(int uFormat, IntPtr hWnd);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool CloseClipboard();
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr GetClipboardData(int uFormat);
        /// <summary>
        /// The result is the raw BOOL value narrowed to 16 bits, so a nonzero result means the
        /// format is available.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern Int16 IsClipboardFormatAvailable(int uFormat);
        /// <summary>
        /// 剪切事件
        /// </summary>
        public static Action<ClipboardOptions> ClipboardHandler { get; set; }
    }
}
