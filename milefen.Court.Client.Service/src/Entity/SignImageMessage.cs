namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 签名图片消息
    /// </summary>
    public class SignImageMessage
    {
        /// <summary>
        /// 图片（Base64）
        /// </summary>
        public string ImageStream { get; set; }
    }
}
