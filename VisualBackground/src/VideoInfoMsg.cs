using System;

namespace VisualBackground
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MsgType
    {
        /// <summary>
        /// 默认
        /// </summary>
        DEFAULT = -1,
        /// <summary>
        /// rgb数据
        /// </summary>
        RGBData = 1,
        /// <summary>
        /// yuv数据
        /// </summary>
        YUVData = 2,
        /// <summary>
        /// 打开
        /// </summary>
        OPEN = 1000,
        /// <summary>
        ///  开启虚拟背景抠像
        /// </summary>
        ENABLE_VISUAL = 1001,
        /// <summary>
        /// 设置虚拟背景
        /// </summary>
        SET_BACKGROUND = 1002,
        /// <summary>
        /// 关闭采集
        /// </summary>
        CLOSE = 1100,

        /// <summary>
        /// Stops capture, then ends the whole process.
        /// </summary>
        EXIT = 1200,
      
        /// <summary>
        /// 打开出错
        /// </summary>
        OPEN_ERROR = 2001,
        /// <summary>
        /// 关闭出错
        /// </summary>
        CLOSE_ERROR = 2101
    }
    /// <summary>
    /// 消息基类
    /// </summary>
    public class VideoInfoMsg<T>
    {
        /// <summary>
        /// 代码
        /// </summary>
        public MsgType Code
        {
            // Json.NET writes the enum as its number, and incoming Code is read as an int.
            get;set;
        }
        /// <summary>
        /// 消息体
        /// </summary>
        public T Body
        {
            get;set;
        }
    }
    /// <summary>
    /// 视频信息
    /// </summary>
    public class VideoInfo
    {
        /// <summary>
        /// 采集地址
        /// </summary>
        public String CameraUrl
        {
            get;set;
        }
        /// <summary>
        /// 宽度 可以不用设置
        /// </summary>
        public int Width
        {
            // Also sizes the RGBA buffer, so leaving it at 0 yields empty RGB frames.
            get;set;
        }
        /// <summary>
        /// 高度 可以不用设置
        /// </summary>
        public int Height
        {
            get;set;
        }
        /// <summary>
        /// 采集出来的数据类型
        /// </summary>
        public VIDEO_FORMAT Format
        {
            get;set;
        }
        /// <summary>
        /// 背景图片
        /// </summary>
        public String BackImg
        {
            // Null or empty skips keying and background setup in start.
            get;set;
        }
        /// <summary>
        /// 摄像头线程数量
        /// </summary>
        public int ThreadSize
        {
            get;set;
        }
        /// <summary>
        /// 是否开启调试模式
        /// </summary>
        public Boolean IsDebug
        {
            get;set;
        }
        public VideoInfo()
        {
            // Kept unless the OPEN body supplies its own ThreadSize.
            ThreadSize = 2;

        }
    }
}
