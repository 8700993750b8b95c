namespace VisualBackground
{
    /// <summary>
    /// 采集设置属性
    /// </summary>
    public enum CaptureOpt
    {
        /// <summary>
        /// 摄像头线程数
        /// </summary>
        CAPTURE_SET_MGSEG_THREAD = 0x110303C1,

        /// <summary>
        /// 设置URL
        /// </summary>
        CAPTURE_SET_URL = 0x11030342,

        /// <summary>
        ///  设置背景视频或者图片
        /// </summary>
        CAPTURE_SET_BACKGROUND_PATH = 0x110303B1,  // 背景视频路径

        /// <summary>
        ///  是否开启抠像
        /// </summary>
        CAPTURE_SET_REPLACE_BG = 0x110303B2,   // 是否抠图

        /// <summary>
        /// 设置视频宽度
        /// </summary>
        CAPTURE_SET_WIDTH = 0x11030351, // 剪裁宽度

        /// <summary>
        /// 设置视频高度
        /// </summary>
        CAPTURE_SET_HEIGHT = 0x11030352, // 剪裁高度
        /// <summary>
        /// 设置摄像头的采集帧率，默认与摄像头支持的最低速度
        /// </summary>
        CAPTURE_SET_FRAMERATE = 0x11030353,

        /// <summary>
        /// 设置摄像头采集格式为NV12
        /// </summary>
        CAPTURE_SET_FMT_NV12 = 0x11030375, // 指定采集数据格式为NV12
        /// <summary>
        /// 设置摄像头采集格式为YUY2
        /// </summary>
        CAPTURE_SET_FMT_YUY2 = 0x11030376, // 指定采集数据格式为YUY2
    }
    /// <summary>
    /// 摄像头类型
    /// </summary>
    public enum CamareType
    {
        /// <summary>
        /// 实现抠图的摄像头
        /// </summary>
        CAPTURE_TYPE_OPENCV = 0x1030042
    }
    /// <summary>
    /// 采集出来的数据类型
    /// </summary>
    public enum VIDEO_FORMAT
    {
        /// <summary>
        /// 默认
        /// </summary>
        DEFAULT=0,
        /// <summary>
        /// NV12
        /// </summary>
        NV12 = 1,
        /// <summary>
        /// YUY2
        /// </summary>
        YUY2 = 2
    }
}
