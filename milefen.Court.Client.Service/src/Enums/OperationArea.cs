/*
 * Names the part of the client where a user action takes place, as a fixed set of 20 areas. Each
 * member is paired with a Chinese label through DescriptionAttribute from System.ComponentModel,
 * which reflection on the enum field can read back.
 */
using System.ComponentModel;

namespace milefen.Court.Client.Service.Enums
{
    /// <summary>
    /// 操作区域枚举
    /// </summary>
    public enum OperationArea
    {
        /// <summary>
        /// Used for usage tracking together with OperationType. Each Description holds the Chinese
        /// label; values follow declaration order.
        /// </summary>
        [Description("首页")]
        HomePage,
        [Description("模板")]
        Template,
        [Description("庭审")]
        Court,
        [Description("文件")]
        File,
        [Description("语音转写")]
        Transform,
        [Description("投屏")]
        ProjectionScreen,
        [Description("笔录找回")]
        RecordBack,
        [Description("右上角")]
        TopRight,
        [Description("左边栏")]
        Left,
        [Description("编辑区域")]
        Edit,
        [Description("格式")]
        Format,
        [Description("工具栏")]
        Toolbar,
        [Description("菜单")]
        Menu,
        [Description("系统按钮")]
        SystemButton,
        [Description("事件处理")]
        事件处理,
        [Description("客户端菜单")]
        clientMenu,
        [Description("业务区域")]
        ServiceArea,
        [Description("笔录上传")]
        笔录上传,
        /// <summary>
        /// Culture carries the label 案件资料, the same text as OperationType.CaseData, so that label
        /// alone does not show which enum a value came from.
        /// </summary>
        [Description("案件资料")]
        Culture,
        /// <summary>
        /// SettingUI is the last member, with value 19.
        /// </summary>
        [Description("设置界面")]
        SettingUI,
    }
}
