namespace milefen.Court.Client.Infrastructure.Notify
{
    /// <summary>
    /// 处理状态
    /// </summary>
    public enum ProcessingState
    {
        /// <summary>
        /// 成功
        /// </summary>
        Succeed = 0,
        /// <summary>
        /// 等待中
        /// </summary>
        Waitting = 1,
        /// <summary>
        /// 失败
        /// </summary>
        Failed = 2,
        /// <summary>
        /// 警告
        /// </summary>
        Warning = 3,
       
    }
}
