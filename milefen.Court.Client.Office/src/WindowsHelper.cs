using System;
using System.Runtime.InteropServices;

namespace milefen.Court.Client.Office
{
    /// <summary>
    /// 窗口操作的user32接口
    /// </summary>
    public static class WindowsHelper
    {
        /// <summary>
        /// Field order must match the Win32 RECT layout: left, top, right, bottom.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>
        /// With SetLastError, Marshal.GetLastWin32Error gives the reason after a false or zero
        /// result.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int width, int height, bool repaint);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, ref RECT rect);

        /// <summary>
        /// Returns the thread ID; the process ID comes back through the out parameter.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetWindowThreadProcessId(IntPtr hWnd, out int processId);
    }
}
