namespace milefen.Court.Client.Service.Enums
{
    /// <summary>
    /// The implicit values follow declaration order; add new helpers at the end.
    /// </summary>
    public enum HelperType
    {
        /// <summary>
        /// 问题反馈助手
        /// </summary>
        QuestionHelper,
        /// <summary>
        /// 快捷键助手
        /// </summary>
        KeysHelper,
        /// <summary>
        /// 版本信息助手
        /// </summary>
        VersionHelper
    }
}
