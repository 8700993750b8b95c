namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 庭审状态
    /// </summary>
    public enum CourtState
    {
        /// <summary>
        /// Values are explicit, so their numbers must stay fixed when members are added.
        /// </summary>
        Ready=0,//准备
        Started=1,//开庭

        Paused=2,//休庭

        Closed=3,//闭庭

        Topic_Started=4,//开庭

        Idle=5,//空闲：尚未加载庭审

        Sleep=6,//待机：已加载、延续此前开始的庭审

    }
}
