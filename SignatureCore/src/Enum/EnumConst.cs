namespace SignatureCore.Enum
{
    /// <summary>
    /// 返回码：成功为0（各实现按0判断成功），失败为-1
    /// </summary>
    public enum EnumConst
    {
        /// <summary>
        /// 成功
        /// </summary>
        SuccessCode = 0,

        /// <summary>
        /// 失败
        /// </summary>
        ErrorCode = -1
    }
}
