namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 作图类型
    /// </summary>
    public enum DrawType
    {
        /// <summary>
        /// 普通模式
        /// </summary>
        Hand,
        /// <summary>
        /// 画笔模式
        /// </summary>
        Pen,
        /// <summary>
        /// 橡皮擦模式
        /// </summary>
        Erase
    }
}
