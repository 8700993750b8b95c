namespace milefen.Court.Client.Service.Enums
{
    /// <summary>
    /// Implicit values 0 to 2 in declaration order.
    /// </summary>
    public enum UpdateStatus
    {
        /// <summary>
        /// 升级开始
        /// </summary>
        UpdateStart,
        /// <summary>
        /// 升级成功
        /// </summary>
        UpdateSuccess,
        /// <summary>
        /// 更新字段
        /// </summary>
        UpdateField
    }
}
