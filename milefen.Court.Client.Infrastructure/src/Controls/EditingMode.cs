namespace milefen.Court.Client.Infrastructure.Controls
{
    /// <summary>
    /// 录入方式
    /// </summary>
    public enum EditingMode
    {
        /// <summary>
        /// 文本
        /// </summary>
        Text,

        /// <summary>
        /// Description has implicit value 1, between Text and Image, so adding a member before
        /// Image changes Image's value.
        /// </summary>
        Description,

        /// <summary>
        /// 图片
        /// </summary>
        Image
    }
}
