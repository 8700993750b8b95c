namespace SignatureCore.Model
{
    /// <summary>
    /// 录制视频数据
    /// </summary>
    public class VideoDataModel
    {
        /// <summary>
        /// 视频
        /// </summary>
        public string Video { get; set; }
    }
}
