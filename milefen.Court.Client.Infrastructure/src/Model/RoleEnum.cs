using milefen.Court.Client.Infrastructure.Helper;

namespace milefen.Court.Client.Infrastructure.Model
{
    /// <summary>
    /// Values 0 to 4 are the in-room roles and display ends. Values 5 to 7 are the video-stream
    /// judge, juror and witness, each 5 above its base role. JurorWitness carries the video-stream
    /// witness description.
    /// </summary>
    public enum RoleEnum
    {
        /// <summary>
        /// 法官
        /// </summary>
        [EnumDescription("法官")]
        Judge = 0,

        /// <summary>
        /// 陪审员
        /// </summary>
        [EnumDescription("陪审员")]
        Juror = 1,

        /// <summary>
        /// 证人
        /// </summary>
        [EnumDescription("证人")]
        Witness = 2,

        /// <summary>
        /// 大屏端
        /// </summary>
        [EnumDescription("大屏端")]
        Screen = 3,

        /// <summary>
        /// 字幕
        /// </summary>
        [EnumDescription("字幕")]
        Subtitle = 4,

        /// <summary>
        /// 视频流法官
        /// </summary>
        [EnumDescription("视频流法官")]
        JudgeVideo = 5,

        /// <summary>
        /// 视频流陪审员
        /// </summary>
        [EnumDescription("视频流陪审员")]
        JurorVideo = 6,

        /// <summary>
        /// 视频流证人
        /// </summary>
        [EnumDescription("视频流证人")]
        JurorWitness = 7,
    }
}
