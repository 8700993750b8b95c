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
        /// <summary>
        /// 加载中
        /// </summary>
        Loading = 4,
        /// <summary>
        /// 失败提示
        /// </summary>
        Fail = 5,
        /// <summary>
        /// 成功提示（签名）
        /// </summary>
        SUCCESS = 6,
        /// <summary>
        /// 错误提示（签名）
        /// </summary>
        ERROR = 7,
        /// <summary>
        /// 消息
        /// </summary>
        Message = 8,
        /// <summary>
        /// 成功
        /// </summary>
        Success = 9,
        /// <summary>
        /// 错误
        /// </summary>
        Error = 10,
        /// <summary>
        /// 显示或关闭警告窗
        /// </summary>
        WarningShow = 11,
        /// <summary>
        /// 清除
        /// </summary>
        Clear = 12,
    }
}
