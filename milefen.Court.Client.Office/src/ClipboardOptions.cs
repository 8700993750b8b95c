namespace milefen.Court.Client.Office
{
    /// <summary>
    /// 剪贴板操作
    /// </summary>
    public enum ClipboardOptions
    {
        /// <summary>
        /// 复制
        /// </summary>
        Copy = 0,
        /// <summary>
        /// 粘贴
        /// </summary>
        Paste = 1,
        /// <summary>
        /// 剪切
        /// </summary>
        Cut = 2,
    }
}
