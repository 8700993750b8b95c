/*
 * Process control commands with Chinese Description labels; Ready is 0, the type's default value.
 */
using System.ComponentModel;

namespace milefen.Court.Client.Service.Enums
{
    /// <summary>
    /// 法院庭审服务进程控制
    /// </summary>
    public enum ProcessControlType
    {
        [Description("准备")]
        Ready,
        [Description("拉起")]
        Start,
        [Description("关闭")]
        Closed,
        [Description("重启")]
        Restart,
    }
}
