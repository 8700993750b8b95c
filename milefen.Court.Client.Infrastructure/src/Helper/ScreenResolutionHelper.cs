using System.Windows.Forms;

namespace milefen.Court.Client.Infrastructure.Helper
{
    public static class ScreenResolutionHelper
    {
        /// <summary>
        /// 是否大屏：主屏宽度不小于 1920 像素
        /// </summary>
        public static bool CheckScreenResolutionHelper()
        {
            // Only the primary screen counts. Bounds include the taskbar area.
            return Screen.PrimaryScreen.Bounds.Width >= 1920;
        }
    }
}
