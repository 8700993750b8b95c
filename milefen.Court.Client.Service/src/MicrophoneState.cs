namespace milefen.Court.Client.Service
{
    /// <summary>
    /// 麦克风滤波状态
    /// </summary>
    public enum MicrophoneState
    {
        /// <summary>
        /// 麦克风启用，不含降噪
        /// </summary>
        NoMute_InUse = 1,

        /// <summary>
        /// 麦克风启用，不含降噪，且默认麦克风
        /// </summary>
        NoMute_NotUse = 2,

        /// <summary>
        /// 麦克风启用，含降噪
        /// </summary>
        Mute_InUse = 3,

        /// <summary>
        /// 麦克风启用，含降噪，且默认麦克风
        /// </summary>
        Mute_NotUse = 4,

        /// <summary>
        /// 麦克风启用，不含降噪，开启弱噪音
        /// </summary>
        NoMute_InWeakUse = 5,

        /// <summary>
        /// 麦克风启用，含降噪，开启弱噪音
        /// </summary>
        Mute_InWeakUse = 6,

        /// <summary>
        /// 麦克风启用，不含降噪，开启强噪音
        /// </summary>
        NoMute_InWarningUse = 7,

        /// <summary>
        /// 麦克风启用，含降噪，开启强噪音
        /// </summary>
        Mute_InWarningUse = 8
    }
}
