namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// Implicit values 0, 1 and 2 follow declaration order, so insert new members at the end.
    /// </summary>
    public enum ControlType
    {
        /// <summary>
        /// 庭审屏幕最大化
        /// </summary>
        ScreenMax,
        /// <summary>
        /// 庭审屏幕最小化
        /// </summary>
        ScreenMin,
        /// <summary>
        /// 庭审客户端关闭
        /// </summary>
        ClientClosed,
    }
}
