namespace SignatureCore.Model
{
    /// <summary>
    /// 拍照返回数据
    /// </summary>
    public class CaptureDataModel
    {
        /// <summary>
        /// 图片
        /// </summary>
        public string Picture { get; set; }
    }
}
