using SignatureCore.Enum;

namespace SignatureCore.Model
{
    /// <summary>
    /// 签名人信息
    /// </summary>
    public class PersonInfo
    {
        /// <summary>
        /// 姓名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 证件类型
        /// </summary>
        public CertificateType CertificateType { get; set; }

        /// <summary>
        /// 证件号
        /// </summary>
        public string Id { get; set; }
    }
}
