/*
 * Court-session control steps, each labelled by a Chinese Description attribute. Ready is 0 and is
 * the type's default value.
 */
using System.ComponentModel;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 控制庭审的类型
    /// </summary>
    public enum ControlCourtType
    {
        [Description("准备")]
        Ready,
        [Description("开庭")]
        Begin,
        [Description("休庭")]
        Suspend,
        [Description("再次开庭")]
        Recovery,
        [Description("闭庭")]
        End,
        [Description("插入转写")]
        Transform,
        [Description("停止转写")]
        StopTransform
    }
}
