namespace milefen.Court.Client.Service
{
    /// <summary>
    /// 笔录类型
    /// </summary>
    public enum TrialNotesType
    {
        /// <summary>
        /// 摘要笔录
        /// </summary>
        Summary,

        /// <summary>
        /// 全文笔录
        /// </summary>
        Transform
    }
}
