using Newtonsoft.Json;
using System;

namespace VisualCourt
{
    /// <summary>
    /// 摄像机参数
    /// </summary>
    public class VideoInfo
    {
        public VideoInfo()
        {
            // Defaults to 4 unless the caller sets another value.
            ThreadSize = 4;
        }

        /// <summary>
        /// 摄像机地址
        /// </summary>
        public String CameraUrl { get; set; }
        /// <summary>
        /// 摄像头宽度
        /// </summary>
        public int Width { set; get; }
        /// <summary>
        /// 像素帧高度
        /// </summary>
        public int Height { set; get; }
        /// <summary>
        /// 视频格式
        /// </summary>
        public VIDEO_FORMAT Format { set; get; }
        /// <summary>
        /// 背景图片路径
        /// </summary>
        public String BackImg { set; get; }
        /// <summary>
        /// 线程数量
        /// </summary>
        public int ThreadSize { set; get; }
        /// <summary>
        /// 是否是debug模式
        /// </summary>
        public bool IsDebug { set; get; }
    }
    /// <summary>
    /// 视频格式枚举
    /// </summary>
    public enum VIDEO_FORMAT
    {
        /// <summary>
        /// The numeric values are what is sent in the JSON, since no string enum converter is
        /// applied.
        /// </summary>
        DEFAULT=0,
        NV12 = 1,
        YUY2 = 2
    }
}
