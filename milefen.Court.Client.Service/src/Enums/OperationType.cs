/*
 * Lists the user actions the client can name, from case lookup and hearing control through
 * document editing and display modes, 72 members in all, valued 0 to 71 with no gaps. Each is
 * bound to a Chinese label by DescriptionAttribute from System.ComponentModel. Members are grouped
 * by feature in runs of consecutive values, such as template handling from TemplateLibrary to
 * ImportTemplate (6 to 11) and editing and page layout from Paste to Restore (52 to 67).
 */
using System.ComponentModel;

namespace milefen.Court.Client.Service.Enums
{
    /// <summary>
    /// 操作类型枚举
    /// </summary>
    public enum OperationType
    {
        /// <summary>
        /// Every member carries a Chinese Description used as its display label. The values are
        /// implicit, from 0 in declaration order, so add new operations only at the end; inserting
        /// or reordering shifts every later value and changes any stored or transmitted number.
        /// ProjectionScreen and RecordBack also exist in OperationArea, but the two enums are
        /// separate types with different numbers. Keep each Description unique when adding
        /// operations so that labels can be told apart.
        /// </summary>
        [Description("案件查询")]
        CaseQuery ,
        [Description("配置项设置")]
        ConfigurationSetting,
        [Description("笔录下载")]
        NoteDownload,
        [Description("笔录预览")]
        NotePreview,
        [Description("新建开庭")]
        NewCourt,
        [Description("继续上次开庭")]
        ContinueCourt,
        [Description("模板库")]
        TemplateLibrary,
        [Description("添加模板")]
        AddTemplate,
        [Description("应用模板")]
        UseTemplate,
        [Description("删除模板")]
        DeleteTemplate,
        [Description("存为模板")]
        SaveTemplate,
        [Description("导入模板")]
        ImportTemplate,
        /// <summary>
        /// OpenCourt, PauseCourt and CloseCourt hold 12, 13 and 14. They are a different type from
        /// CourtState, whose Started, Paused and Closed hold 1, 2 and 3, so one enum's numbers
        /// cannot stand in for the other's.
        /// </summary>
        [Description("开庭")]
        OpenCourt,
        [Description("休庭")]
        PauseCourt,
        [Description("闭庭")]
        CloseCourt,
        [Description("保存")]
        Save,
        [Description("导出摘要笔录")]
        ExportSummaryNote,
        [Description("导出全文笔录")]
        ExportFullNote,
        [Description("导出音频")]
        ExportAudio,
        [Description("打印")]
        Print,
        [Description("打印预览")]
        PrintPreview,
        [Description("签名")]
        Sign,
        /// <summary>
        /// Paired actions sit side by side, such as StartTransform and StopTransform at 22 and 23,
        /// and Mark and CancelMark at 24 and 25.
        /// </summary>
        [Description("开始转写")]
        StartTransform,
        [Description("停止转写")]
        StopTransform,
        [Description("标记")]
        Mark,
        [Description("取消标记")]
        CancelMark,
        [Description("回听")]
        ListenBack,
        [Description("播报法庭纪律")]
        BroadcastDiscipline,
        [Description("播报审判员到庭")]
        BroadcastJudgeAppear,
        [Description("播报证人到庭")]
        BroadcastWitnessAppear,
        /// <summary>
        /// ProjectionScreen is 30 here but 5 in OperationArea, and RecordBack is 32 against 6.
        /// Casting ProjectionScreen to OperationArea therefore gives 30, which names no
        /// OperationArea member.
        /// </summary>
        [Description("投屏")]
        ProjectionScreen,
        [Description("质证")]
        Evidence,
        [Description("笔录找回")]
        RecordBack,
        [Description("常见问题")]
        FAQ,
        [Description("快捷键")]
        Shortcuts,
        [Description("版本信息")]
        Version,
        [Description("返回首页")]
        ReturnHome,
        [Description("识别模式")]
        IdentifyPattern,
        [Description("设置")]
        Setting,
        [Description("麦克风设置")]
        MicSetting,
        [Description("个性化热词")]
        HotWords,
        [Description("添加热词")]
        AddHotWords,
        [Description("案件资料")]
        CaseData,
        [Description("导入案件资料")]
        ImportCaseData,
        [Description("资料训练")]
        Patch,
        [Description("训练结果")]
        PatchResult,
        [Description("拖动伸缩")]
        DragView,
        [Description("扩展识别框")]
        ExpandPattern,
        [Description("收缩左边栏")]
        ShrinkageLeftView,
        [Description("摘要笔录")]
        SummaryNote,
        [Description("全文笔录")]
        FullNote,
        [Description("定位")]
        Positioning,
        [Description("粘贴")]
        Paste,
        [Description("剪切")]
        Cut,
        [Description("复制")]
        Copy,
        [Description("格式刷")]
        Brush,
        [Description("剪贴板")]
        Clipboard,
        [Description("字体")]
        Font,
        [Description("段落")]
        Paragraph,
        [Description("页眉")]
        Header,
        [Description("页脚")]
        Footer,
        [Description("顶端页码")]
        PageNumberHeader,
        [Description("底端页码")]
        PageNumberFooter,
        [Description("查找")]
        Search,
        [Description("替换")]
        Replace,
        [Description("模糊搜索")]
        FuzzySearch,
        [Description("撤销")]
        Undo,
        [Description("恢复")]
        Restore,
        [Description("熟练模式")]
        Skilled,
        [Description("学习模式")]
        Learning,
        [Description("点击")]
        Click,
        /// <summary>
        /// Trackstop is the last member, with value 71, so the next operation added at the end gets
        /// 72.
        /// </summary>
        [Description("停止跟随")]
        Trackstop,

    }
}
