namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 列表操作模式
    /// </summary>
    public enum ListOperation
    {
        /// <summary>
        /// 初始化
        /// </summary>
        Init = 0,

        /// <summary>
        /// 列表添加
        /// </summary>
        Add = 1,

        /// <summary>
        /// 列表移除
        /// </summary>
        Remove = 2,

        /// <summary>
        /// 数据改变
        /// </summary>
        Change = 3,

        /// <summary>
        /// Its value is 4, after Change; the numbers are explicit and must stay stable.
        /// </summary>
        BringToFront = 4,

        /// <summary>
        /// 转为易错词
        /// </summary>
        ToFoeHotword = 5
    }
}
