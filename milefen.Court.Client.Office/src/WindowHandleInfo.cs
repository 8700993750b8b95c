using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace milefen.Court.Client.Office
{
    /// <summary>
    /// 列出窗口的全部子窗口
    /// </summary>
    public class WindowHandleInfo
    {
        private delegate bool EnumWindowProc(IntPtr hWnd, IntPtr parameter);

        [DllImport("user32.dll")]
        private static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowProc callback, IntPtr parameter);

        private readonly IntPtr mainHandle;

        public WindowHandleInfo(IntPtr handle)
        {
            mainHandle = handle;
        }

        public List<IntPtr> GetAllChildHandles()
        {
            var childHandles = new List<IntPtr>();
            // The callback runs before EnumChildWindows returns; returning true continues, so
            // every descendant window is collected. No children gives an empty list.
            EnumChildWindows(mainHandle, (hWnd, p) => { childHandles.Add(hWnd); return true; }, IntPtr.Zero);
            return childHandles;
        }
    }
}
