namespace SignatureCore.Model
{
    /// <summary>
    /// 签名
    /// </summary>
    public class SignDataModel
    {
        /// <summary>
        /// 图片 base64格式
        /// </summary>
        public string SignImage { get; set; }

        /// <summary>
        /// 签名数据，base64格式
        /// </summary>
        public string SignData { get; set; }
    }
}
