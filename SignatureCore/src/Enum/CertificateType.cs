using System;

namespace SignatureCore.Enum
{
    /// <summary>
    /// 证件类型
    /// </summary>
    public enum CertificateType
    {
        /// <summary>
        /// 身份证
        /// </summary>
        Identity = 0,

        /// <summary>
        /// 驾驶证
        /// </summary>
        DriverLicense = 1
    }
}
