namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 麦克状态修改消息对象
    /// </summary>
    public class MicStateChangeMessage
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public MicStateChangeMessage()
        {
        }


        /// <summary>
        /// 麦克状态
        /// </summary>
        public MicrophoneState MicrophoneState
        { get; set; }

        /// <summary>
        ///麦克风编号 
        /// </summary>
        public string MicrophoneId
        { get; set; }
    }
}
